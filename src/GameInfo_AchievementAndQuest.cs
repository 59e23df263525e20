/*
 * Declares a plain class that has no members.
 */
using UnityEngine;

public class GameInfo_AchievementAndQuest
{
}
