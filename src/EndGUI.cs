/*
 * Shows the end-of-game screen and reports the session's results. Init opens one GUI block drawn
 * by DrawFinal, then sends language, play time, score, health, ending, medal rank, unlocked
 * achievements and the agent talk sequence through WebLogger. DrawFinal splits the screen into a
 * left column with the title, score, medal and awards, and a right column with the ending picture
 * and buttons for the menu or the credits. ShowFinal and HideFinal keep finalBlock as the single
 * handle to the open block, so repeated calls neither stack blocks nor close one twice.
 */
using UnityEngine;

public class EndGUI : IngameGUI {
	protected GUIController.GUIBlock finalBlock;

	public Texture2D[] endingTexture = new Texture2D[3];

	public Texture2D specialItem1;
	public Texture2D specialItem2;
	public Texture2D specialItem3;

	[System.Serializable]
	public class TextureStringPair {
		public Texture2D texture;
		public string variable = "";
	}
	/// <summary>
	/// An award is drawn only when its texture is set and its variable is either empty or set in
	/// InfoController, so an empty variable means the award always shows.
	/// </summary>
	public TextureStringPair[] specialItems = new TextureStringPair[0];

	public string backgroundMusic = "";

	protected override void Init () {
		base.Init ();

		ShowFinal();

		float playTime = InfoController.get.GetVariable<float>("logging_PreviousPlayTime");
		// Total play time is the stored earlier time plus the seconds since logging_StartTime. For
		// example, 600 stored, a start at 100 and realtimeSinceStartup of 400 give 900.
		playTime += Time.realtimeSinceStartup - InfoController.get.GetVariable<float>("logging_StartTime");
		WebLogger.Log("Language", LocalizationController.currentLanguage);
		WebLogger.Log("PlayTime", playTime);
		WebLogger.Log("Score", (int)GameInfo.get.score);
		WebLogger.Log("MaxScore", GameInfo.get.maxScore);
		WebLogger.Log("Health", (int)GameInfo.get.health);
		WebLogger.Log("Ending", (int)InfoController.get.GetVariable<float>("_Ending"));
		WebLogger.Log("MedalRank", Local.STR["Medal"+GameInfo.get.highestUnlockedMedalIndex]);

		string ach = "";
		// Each unlocked title is followed by a comma, and the Replace below then drops any
		// "Achievements," entry from the joined list.
		foreach(GameInfo.Achievement achievement in GameInfo.get.achievements) {
			if(achievement.unlocked)
				ach += achievement.title + ",";
		}
		WebLogger.Log("Achievements", ach.Replace("Achievements,",""));
		WebLogger.Log("AgentsTalkedToSequence", InfoController.get.GetVariable<string>("AgentsTalkedToSequence"));
	}

	public void Start() {
		AudioController.get.PlaySound(backgroundMusic, AudioController.Loop(true));
	}

	public override void Clear() {
		base.Clear();
		
		HideFinal();
	}

	protected override void OnEnable() {
		base.OnEnable();
		// The handler is added on enable and removed in OnDisable, which skips the removal when
		// GUIController.exist is false.
		GUIController.get.processInput += new ProcessInput(ProcessInput);
	}

	protected override void OnDisable() {
		base.OnDisable();

		if(GUIController.exist) {
			GUIController.get.processInput -= new ProcessInput(ProcessInput);
		}
	}

	private static Callback bl;
	protected void ProcessInput() {
		
	}

	#region GUI Functions
	protected void ShowFinal() {
		// The null check keeps a second call from opening another block.
		if(finalBlock == null) {
			finalBlock = GUIController.get.ShowBlock(DrawFinal, 0.0f);
			finalBlock.depth = 20;
		}
	}
	
	protected void HideFinal() {
		if(finalBlock != null && GUIController.exist) {
			GUIController.get.CloseBlock(finalBlock, 0.0f);
			// Clearing the field lets a later ShowFinal open a fresh block.
			finalBlock = null;
		}
	}
	#endregion

	#region Draws Info
	protected void DrawFinal(GUIController.GUIBlock block) {
		Rect screen = CameraController.get.screenRect;

		GUI.BeginGroup(screen);

		// The left column takes three fifths of the width and the right column two fifths; on a
		// 1000-wide screen they span 0–600 and 600–1000 before each is passed through
		// Utilities.Shrink with 40.
		Rect leftRect = new Rect(0, 0, 3 * screen.width/5, screen.height);
		Rect rightRect = new Rect(3 * screen.width/5, 0, 2 * screen.width/5, screen.height);

		leftRect = Utilities.Shrink(leftRect, x: 40, y: 40);
		rightRect = Utilities.Shrink(rightRect, x: 40, y: 40);

		GUILayout.BeginArea(leftRect);
		DrawLeft(leftRect);
		GUILayout.EndArea();		

		GUILayout.BeginArea(rightRect);
		DrawRight(rightRect);
		GUILayout.EndArea();

		GUI.EndGroup();
	}

	protected void DrawLeft(Rect area) {
		// Flexible spaces on both sides center the column horizontally.
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		DrawLeftTop(area);
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
	}

	protected void DrawLeftTop(Rect area) {
		// The skin styles are copied so that setting the light grey text colour leaves the shared
		// skin styles unchanged.
		GUIStyle geo_big = new GUIStyle(GUI.skin.GetStyle("BigTitle"));
		geo_big.normal.textColor = Utilities.HSV2Color(0,0,0.9f);
		GUIStyle geo_reg = new GUIStyle(GUI.skin.GetStyle("ConversationText"));
		geo_reg.normal.textColor = Utilities.HSV2Color(0,0,0.9f);

		GUILayout.BeginHorizontal();
		GUILayout.Label(Local.STR["THE END"], geo_big, GUILayout.ExpandWidth(true));
		GUILayout.EndHorizontal();
		GUILayout.Space(50);

		GUILayout.BeginHorizontal();
		GUILayout.Label(Local.STR["Score"] + ":", geo_reg);
		GUILayout.FlexibleSpace();
		GUILayout.Label ("" + GameInfo.get.score + "/" + GameInfo.get.maxScore, geo_reg);
		GUILayout.EndHorizontal();
		GUILayout.Space(20);

		GameInfo.Medal medal = GameInfo.get.highestUnlockedMedal;

		GUILayout.BeginHorizontal();
		
		GUILayout.BeginVertical();
		GUIContent medalTextContent = new GUIContent(Local.STR["MedalRank"] + ":");
		float height = geo_reg.CalcSize(medalTextContent).y;
		// Equal padding above and below the label centers it against the medal. A 64-pixel medal
		// and 24-pixel text give 20 pixels on each side.
		GUILayout.Space((medal.small.height-height)/2.0f);
		GUILayout.Label(medalTextContent, geo_reg);
		GUILayout.Space((medal.small.height-height)/2.0f);
		GUILayout.EndVertical();

		GUILayout.FlexibleSpace();

		Rect medalRect = GUILayoutUtility.GetRect(medal.small.width, medal.small.height, Styles.get.none);
		GUI.DrawTexture(medalRect, medal.small);

		GUILayout.FlexibleSpace();

		GUILayout.BeginVertical();
		GUIContent medalContent = new GUIContent(Local.STR["Medal" + GameInfo.get.highestUnlockedMedalIndex]);
		height = geo_reg.CalcSize(medalContent).y;
		GUILayout.Space((medal.small.height-height)/2.0f);
		GUILayout.Label(medalContent, geo_reg);
		GUILayout.Space((medal.small.height-height)/2.0f);
		GUILayout.EndVertical();

		GUILayout.EndHorizontal();

		GUILayout.FlexibleSpace();

		GUILayout.Label(Local.STR["EndAwards"] + ":", geo_big);
		GUILayout.Space(20);
		GUILayout.BeginHorizontal();
		foreach(TextureStringPair pair in specialItems) {
			if(pair.texture != null && (pair.variable == "" || InfoController.get.IsVariableSet(pair.variable))) {
				Rect textureRect = GUILayoutUtility.GetRect(128, 128);
				GUI.DrawTexture(textureRect, pair.texture, ScaleMode.ScaleToFit);
			}
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
	}

	protected void DrawRight(Rect area) {
		// _Ending is stored as a float and truncated to pick the picture; a value at or past the
		// array length draws no picture.
		if(InfoController.get.GetVariable<float>("_Ending") < endingTexture.Length) {
			Texture2D texture = endingTexture[(int)InfoController.get.GetVariable<float>("_Ending")];
			if(texture) {
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				Rect rect = GUILayoutUtility.GetRect(texture.width, texture.height);
				GUI.DrawTexture(rect, texture);
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
			}
		}
		GUILayout.Space(20);

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		if(GUILayout.Button(Local.STR["QuitButton"], GUILayout.ExpandWidth(true))) {
			// Only YES clears the scene and loads Menu; the NO button carries no action.
			GUIController.get.ShowNotification(Local.STR["ConfirmRestart"],
			                                   Notification.Button(Local.STR["YES"], delegate {
				GameController.get.ClearScene();
				LevelLoader.get.Load("Menu");
			}),
			                                   Notification.Button(Local.STR["NO"]));
		}
		if(GUILayout.Button(Local.STR["Credits"], GUILayout.ExpandWidth(true))) {
			// The block is hidden before the Credits level loads.
			HideFinal();
			LevelLoader.get.Load("Credits");
		}
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
	}
	#endregion
}
