/*
 * Builds the level from a camera, the promotion plane and a close box that rides on the plane as
 * its child.
 */
using UnityEngine;

/// <summary>A plane showing the promotion, with its close button in front of its top right corner.</summary>
[LevelBuilder("CrossPromo")]
public static class CrossPromoLevel
{
	public static void Build(string level)
	{
		Make.Camera("Main Camera", new Vector3(0, 0, -10), Vector3.zero, true, 5);
		BoxCollider plane = Make.Box("CrossPromoPlane", Vector3.zero, new Vector3(14, 8, 0.1f));
		plane.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));
		Animation animation = plane.gameObject.AddComponent<Animation>();
		animation.clips = new[] { new AnimationClip("CrossPromoIn", 0.4f), new AnimationClip("CrossPromoOut", 0.4f) };
		// The first clip, "CrossPromoIn", is the default clip.
		animation.clip = animation.clips[0];
		plane.gameObject.AddComponent<CrossPromoPlane>();
		// The plane's corner is at (7, 4). The close box sits half a unit in from it and 0.5
		// toward the camera, which stands at z -10.
		BoxCollider close = Make.Box("CrossPromotionClose", new Vector3(6.5f, 3.5f, -0.5f), new Vector3(1, 1, 0.1f), false, plane.transform);
		close.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { mainTexture = Make.Texture("CrossPromoClose") };
		close.gameObject.AddComponent<CrossPromotionClose>();
	}
}
