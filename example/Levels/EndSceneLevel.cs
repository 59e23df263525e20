/*
 * Sets up the end level: a camera and an EndGUI with three ending textures. It pairs award
 * textures with the inventory codes the adventure's pickups and notice set, and names the
 * 60-second clip AssetsAdventure registers as music.
 */
using UnityEngine;

[LevelBuilder("EndScene")]
public static class EndSceneLevel
{
	public static void Build(string level)
	{
		Make.Camera("Main Camera", new Vector3(0, 0, -10), Vector3.zero, true, 5);
		EndGUI end = Make.Object<EndGUI>("EndGUI", Vector3.zero);
		end.endingTexture = new[] { Make.Texture("Ending0"), Make.Texture("Ending1"), Make.Texture("Ending2") };
		end.specialItems = new[] {
			new EndGUI.TextureStringPair { texture = Make.Texture("Award_Goggles"), variable = "Inventory_Goggles" },
			new EndGUI.TextureStringPair { texture = Make.Texture("Award_Humanrights"), variable = "Inventory_Humanrights" },
			new EndGUI.TextureStringPair { texture = Make.Texture("Award_PlanBrooks"), variable = "Inventory_PlanBrooks" }
		};
		end.backgroundMusic = "Track_2_End_SoftPiano16bit";
	}
}
