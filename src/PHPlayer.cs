using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Playing History specialized Player Agent
[AddComponentMenu("Agents/Playing History Player")]
public class PHPlayer : Player
{
	// Members
	public Texture2D gogglesStencil;
	protected GUIController.GUIBlock overlay;
	
	// Overrides
	protected override void Start()
	{
		base.Start();
		
		// Check for player dead routine
		StartCoroutine(CheckHealth());
	}
	
	protected override void Update()
	{
		base.Update();
	}
	
	/// <summary>
	/// The first loop waits until health is above zero, so a game that starts at zero health is not
	/// ended at once.
	/// </summary>
	protected IEnumerator CheckHealth()
	{
        // Wait for initial health to reach the trigger point
		while(GameInfo.get.health <= 0)
		{
			yield return 0;
		}
		
        // Monitor the health to see when it falls 
		while(GameInfo.get.health > 0)
		{
			// Health is polled every 0.1 s; game over fires once, the first time it reaches zero.
			yield return new WaitForSeconds(0.1f);
		}
		
		// Player is dead.
		InfoController.get.SetVariable("_Ending", 2f); // Game Over
		
		// Show notification
		GUIController.get.ShowNotification(Local.STR["DeadMessage"], Notification.OKButton(Local.STR["DeadMessageButton"], delegate{LevelLoader.get.Load("EndScene");}));
	}
	
	public override void Signal(string signal)
	{
		base.Signal(signal);
		
		// A use is spent only while the goggles are off and at least one use remains, so repeated
		// signals never stack.
		if(signal == "EnableGoggles" && !InfoController.get.IsVariableSet("_AnachronisticGogglesEnabled") && InfoController.get.GetVariable<float>("_AnachronisticUses") > 0)
		{
			InfoController.get.ModifyVariable("_AnachronisticUses", -1f);
			StartCoroutine(UseAnachronisticGoggles(GameInfo.get.anachronisticTime));
		}
	}
		
	/// <summary>
	/// The variable set here is what PHAnachronisticConversationAgent checks; it is cleared only
	/// after the full time, after the overlay starts fading.
	/// </summary>
	protected IEnumerator UseAnachronisticGoggles(float time)
	{
		float startTime = Time.time;
		
		// Create overlay
		overlay = GUIController.get.ShowBlock(DrawOverlay, GameInfo.get.gogglesFadeIn);
		overlay.depth = 2;
		
		// Add glow camera effect
		InfoController.get.SetVariable("_AnachronisticGogglesEnabled");
		GameController.get.SendSignal("s_AnachronisticGogglesEnabled");
		CameraController.get.AddEffect(new GlowCamera(GameInfo.get.anachronisticGlowTint), time);
		
		// Wait
		while(startTime + time > Time.time)
		{
			yield return 0;
		}
		
		// Remove overlay slowly
		GUIController.get.CloseBlock(overlay, GameInfo.get.gogglesFadeOut);
		overlay = null;
		
		// Remove glow camera effect
		InfoController.get.ClearVariable("_AnachronisticGogglesEnabled");
		GameController.get.SendSignal("s_AnachronisticGogglesDisabled");
	}
	
	// GUI draw goggle aiming symbol
	public void DrawOverlay(GUIController.GUIBlock block)
	{
		if(gogglesStencil != null)
		{
			Rect screen = CameraController.get.screenRect;
			
		    // Keeps the block's alpha so the fade in and out still apply, while tinting only the
		    // colour.
		    GUI.color = new Color(GameInfo.get.gogglesColorTint.r, GameInfo.get.gogglesColorTint.g, GameInfo.get.gogglesColorTint.b, GUI.color.a);
			GUI.DrawTexture(screen, gogglesStencil, ScaleMode.StretchToFill);
		}
	}
}
