// Stand-in for the Steam achievements service (the scene's SteamAchievements component). No
// Steam here: UnlockAchievement records the achievement's id in Unlocked (each id once, in order)
// and logs "Steam achievement unlocked: <id>". The parameter is AchievementManager.Achievement,
// a struct of the game (src/), which this assembly cannot name, so the method takes it as an
// object and reads its public "id" field.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class SteamAchievements : MonoBehaviour
{
	public static readonly List<string> Unlocked = new List<string>();

	public void UnlockAchievement(object achievement)
	{
		if (achievement == null)
		{
			return;
		}
		FieldInfo idField = achievement.GetType().GetField("id", BindingFlags.Public | BindingFlags.Instance);
		string id = idField == null ? null : idField.GetValue(achievement) as string;
		if (string.IsNullOrEmpty(id))
		{
			return;
		}
		lock (Unlocked)
		{
			if (Unlocked.Contains(id))
			{
				return;
			}
			Unlocked.Add(id);
		}
		Debug.Log("Steam achievement unlocked: " + id);
	}
}
