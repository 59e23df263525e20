/*
 * Shows a scrolling credits screen. It draws an optional background, then centres each line of the
 * credits text inside a scroll view. Update pushes the view up a little every frame, so the text
 * rolls upward on its own. A mouse click or one of several keys returns to the previous level and
 * disables this component.
 */
using UnityEngine;
using System;

public class CreditsScreen : MonoBehaviour
{
	public TextAsset credits;
	public Font font;
	public Texture2D background;
	/// <summary>
	/// Units of vertical scroll added per second in Update; at 20 and 60 frames per second, each
	/// frame adds about 0.33.
	/// </summary>
	public float speed = 20;
	
	private Vector2 creditsScroll = Vector2.zero;
	
	private void OnGUI()
	{
		if(background)
		{   
			GUI.DrawTexture(CameraController.get.screenRect, background, ScaleMode.ScaleToFit);
		}
		
		GUIStyle style = new GUIStyle(GUI.skin.label);
		
		if(font)
		{
			style.font = font;
		}
		
		// The text is split again on every OnGUI call, and each line becomes its own centred
		// label.
		string[] lines = credits.text.Split('\n');

		GUI.BeginGroup(CameraController.get.screenRect);
		
		GUILayout.BeginArea(CameraController.get.normalizedScreenRect);
		
		GUIUtilities.ApplyMouseScroll(ref creditsScroll);
		
		creditsScroll = GUILayout.BeginScrollView(creditsScroll, Styles.get.noHorizontalScroll, Styles.get.noVerticalScroll);
		
		// A blank gap one screen tall puts the first line just below the visible area, so the
		// credits scroll in from the bottom.
		GUILayout.Space(CameraController.get.screenRect.height);
		
		foreach(string line in lines)
		{
			GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.Label(line, style);
				GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}

		// The trailing gap lets the last line scroll fully off the top.
		GUILayout.Space(CameraController.get.screenRect.height);
		
		GUILayout.EndScrollView();
		
		GUILayout.EndArea();

        GUI.EndGroup();
	}
	
	private void Awake()
	{
		creditsScroll = Vector2.zero;
	}
	
	private void Update()
	{
		if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetKeyDown("escape") || Input.GetKeyDown("space") || Input.GetKeyDown("return") || Input.GetKeyDown("enter"))
		{
			// Disabling the component stops its Update and OnGUI calls, so the exit runs only
			// once.
			LevelLoader.get.LoadPreviously();
		    enabled = false;
		}
		
		creditsScroll.y += Time.deltaTime * speed;
	}
}
