/*
 * Holds game-wide tuning values, loaded from a Resources asset and reached through get. Health,
 * score and the quest index live as InfoController variables, so the properties read and write
 * them through it and clamp them to the limits set here. Achievement and quest text come from
 * localized TextAssets whose first line is the title and whose remaining lines are the body.
 * Medals divide the score range into equal bands, and achievement navigation steps to the nearest
 * unlocked neighbour.
 */
using UnityEngine;
using System;

public class GameInfo : MonoBehaviour
{
	// Members

	public float playerStartHealth = 100;
	public float playerMaxHealth = 100;
	public float maxScore = 100;
	
	public Color healthBarFlashColor = Color.white;
	public float healthBarFlashSpeed = 1;
	
	public Color gogglesColorTint = Color.green;
	public Color anachronisticGlowTint = new Color(0, 1, 0, 0);
	public float anachronisticTime = 5;
	public int maxAnachronisticUses = 6;
	public float gogglesFadeIn = 1;
	public float gogglesFadeOut = 1;
	
	public float autoSaveInterval = 5;
	public int nrOfAutoSaves = 3;
	public string[] illegalSavegameChars = new string[0];
	
	public Achievement[] achievements = new Achievement[0];

    public Medal[] medals = new Medal[0];
    public TextAsset[] quest = new TextAsset[0];
    public Color archievementHighlightColor = Color.red;
    [Serializable]
    public class Achievement
    {
		public TextAsset achievementFile;
        public Texture2D texture;
        public Texture2D textureShadow;
		public string condition = string.Empty;
    	
		/// <summary>
		/// The title is the localized text before the first newline; it is empty when the asset is
		/// missing or has no newline.
		/// </summary>
		public string title
		{
			get
			{
				string text = string.Empty;
				TextAsset asset = LocalizationController.get[achievementFile];
				
				if(asset)
				{
					int index = asset.text.IndexOf("\n");
					if(index >= 0)
					{
						text = asset.text.Substring(0, index);
					}
				}
				
				return Utilities.Prune(text);
			}
		}
		
		public string text
		{
			get
			{
				string text = string.Empty;
				TextAsset asset = LocalizationController.get[achievementFile];
				
				if(asset)
				{
					int index = asset.text.IndexOf("\n");
					if(index >= 0)
					{
						// The body starts at the newline character itself and runs to the end, and
						// Prune is then applied.
						text = asset.text.Substring(index, asset.text.Length - index);
					}
				}
				
				return Utilities.Prune(text);
			}
		}

		public bool unlocked
		{
			get
			{
				// An empty condition means the achievement counts as unlocked from the start.
				return condition == string.Empty || InfoController.get.IsVariableSet(condition);
			}
		}
    }

    [Serializable]
    public class Medal
    {
        public string name = string.Empty;
        public string rank = string.Empty;
        public Texture2D small;
        public Texture2D smallShadow;
        public Texture2D large;
    }

	// Singleton
	private static GameInfo instance = null;
	public static GameInfo get
	{
		get
		{
			// The asset is loaded on first access, and later calls return the cached instance.
			if(instance == null)
			{
				instance = Resources.Load("PlayingHistory/EditMode/GameInfo", typeof(GameInfo)) as GameInfo;
			}
			
			return instance;
		}
	}
	
	// Methods
	public void Clear()
	{
	}

	//
	// Game state variables.
	//
	public float health
	{
		get
		{
			// The value is clamped on read too, so a stored value outside 0..playerMaxHealth still
			// reports in range.
			return Mathf.Clamp(InfoController.get.GetVariable<float>("Stat_Health"), 0, playerMaxHealth);
		}
		
		set
		{
			// The first time health drops, a pausing explanation is shown and a flag is set so it
			// never appears again; the comparison uses the already-clamped current health.
			if(!InfoController.get.IsVariableSet("_Health_Popup") && value < health)
			{
				GUIController.get.ShowNotification(Local.STR["HealthExplanation"], Notification.Pause(true));
				InfoController.get.SetVariable("_Health_Popup");
			}
			
			InfoController.get.SetVariable("Stat_Health", Mathf.Clamp(value, 0, playerMaxHealth));
		}
	}
	
	public float score
	{
		get
		{
			return InfoController.get.GetVariable<float>("Stat_Score");
		}
		
		set
		{
			// Score is clamped only on write, to 0..maxScore.
			InfoController.get.SetVariable("Stat_Score", Mathf.Clamp(value, 0, maxScore));
		}
	}
	
	public void ResetGame()
	{
		GameController.get.ClearScene();
		LevelLoader.get.Load("Menu");
	}
	
	protected void OnValidate()
	{
		// Keeps max health from going negative in the inspector.
		playerMaxHealth = Mathf.Clamp(playerMaxHealth, 0, float.PositiveInfinity);
	}

    public Medal highestUnlockedMedal
    {
        get
        {
            return medals[highestUnlockedMedalIndex];
        }
    }

    public int highestUnlockedMedalIndex
    {
        get
        {
            // Score maps onto equal bands. With maxScore 100 and 4 medals each band is 25, so a
            // score of 60 gives 2.4, which truncates to 2. A score of 100 gives 4, which is
            // clamped to 3.
            return (int)Mathf.Clamp((GameInfo.get.score / (maxScore / medals.Length)), 0, medals.Length - 1);
        }
    }

    public Achievement GetNextAchievement(Achievement current)
    {
        // IndexOf compares references and returns -1 when current is not in the array, so any
        // unlocked entry then counts as later.
        int indexOfCurrent = Array.IndexOf(achievements, current);

        // Find returns the first unlocked entry after current. If none exists, current is
        // returned, so stepping past the end stays put.
        Achievement next = Array.Find(achievements,
            delegate(Achievement achievement)
            {
                return (achievement.condition == string.Empty || InfoController.get.IsVariableSet(achievement.condition)) && Array.IndexOf(achievements, achievement) > indexOfCurrent;
            }
        );

        return next != null ? next : current;
    }

    public Achievement GetPreviousAchievement(Achievement current)
    {
        int indexOfCurrent = Array.IndexOf(achievements, current);

        // FindLast returns the nearest unlocked entry before current, with the same fallback to
        // current.
        Achievement previous = Array.FindLast(achievements,
            delegate(Achievement achievement)
            {
                return (achievement.condition == string.Empty || InfoController.get.IsVariableSet(achievement.condition)) && Array.IndexOf(achievements, achievement) < indexOfCurrent;
            }
        );

        return previous != null ? previous : current;
    }

    public string GetQuestTitle()
    {
        // Stat_Quest is stored as a float and truncated to an int index.
        return GetQuestTitle((int) InfoController.get.GetVariable<float>("Stat_Quest"));
    }

    public string GetQuestTitle(int index)
    {
        string text = string.Empty;

        if (quest.Length > 0)
        {
            // The index is clamped, so an out-of-range quest shows the first or last one; with no
            // quests the result is empty.
            TextAsset asset = LocalizationController.get[quest[Mathf.Clamp(index, 0, quest.Length - 1)]];

            if (asset)
            {
                // The whole text is returned when there is no newline.
                text = asset.text.Split('\n')[0];
            }
        }

        return text;
    }

    public string GetQuestText()
    {
        return GetQuestText((int)InfoController.get.GetVariable<float>("Stat_Quest"));
    }

    public string GetQuestText(int index)
    {
        string text = string.Empty;

        if (quest.Length > 0)
        {
            TextAsset asset = LocalizationController.get[quest[Mathf.Clamp(index, 0, quest.Length - 1)]];

            if (asset)
            {
                int firstIndex = asset.text.IndexOf("\n");

                if (firstIndex >= 0)
                {
                    // As with achievements, the body starts at the first newline character.
                    text = asset.text.Substring(firstIndex, asset.text.Length - firstIndex);
                }
            }
        }

        return text;
    }
}
