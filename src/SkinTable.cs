/*
 * Holds one unlock rule for a skin or road: a key, a mission type and a target value. The type
 * selects both the missionDesc text and the GameInfo stat used for progress text, rate and
 * unlocking. A PlayerPrefs flag named by unlockname can also unlock type 0 and 9 entries. A second
 * flag, whose format the caller passes in, records that a new unlock has been acknowledged.
 */
using UnityEngine;

public class SkinTable
{
	public static string[] missionDesc = new string[10]
	{
		string.Empty,
		"Reach {0} point",
		"Play {0} games",
		"Clear {0} classic challenges",
		"Play {0} days",
		"Use {0} revive chances",
		"Unlock {0} skins",
		"Clear {0} speed challenges",
		"Clear race track {0}",
		"Hidden skin"
	};

	public int key;

	public int type;

	public int value;

	public string unlockname = string.Empty;

	public SkinTable(int _key, int _type, int _value)
	{
		key = _key;
		type = _type;
		value = _value;
	}

	public string GetDesc()
	{
		// Types of 10 or more give empty text, and type 0 also yields an empty string because its
		// format is empty.
		if (missionDesc.Length > type)
		{
			return string.Format(missionDesc[type], value);
		}
		return string.Empty;
	}

	public int GetAchieveCount()
	{
		return MonoSingleton<GameInfo>.Instance.GetAchieveGameStat(type);
	}

	public string GetAchieveString()
	{
		int achieveGameStat = MonoSingleton<GameInfo>.Instance.GetAchieveGameStat(type);
		return string.Format("{0}/{1}", achieveGameStat, value);
	}

	public float GetAchieveRate()
	{
		// Progress over the target, capped at 1: 15 of 20 gives 0.75, and 30 of 20 clamps to 1.
		float rate = (float)MonoSingleton<GameInfo>.Instance.GetAchieveGameStat(type) / value;
		if (rate > 1f)
		{
			rate = 1f;
		}
		return rate;
	}

	public bool IsUnlocked()
	{
		// The stored flag counts only for type 0 or 9 (a hidden skin) with a positive value;
		// otherwise the game stat for the type must reach value.
		if ((type == 0 || type == 9) && value > 0 && unlockname.Length > 0 && PlayerPrefs.GetInt(string.Format(unlockname, key), 0) == 1)
		{
			return true;
		}
		return MonoSingleton<GameInfo>.Instance.GetAchieveGameStat(type) >= value;
	}

	public bool IsNewUnlocked(string name)
	{
		// Entries with value 0 never count as new. Both managers pass the same format they stored
		// as unlockname, so confirming a new unlock writes the same key that IsUnlocked reads for
		// type 0 and 9.
		if (IsUnlocked() && value != 0)
		{
			return PlayerPrefs.GetInt(string.Format(name, key), 0) != 1;
		}
		return false;
	}

	public void ConfirmUnlock(string name)
	{
		PlayerPrefs.SetInt(string.Format(name, key), 1);
	}

	public void ConfirmUnlock()
	{
		PlayerPrefs.SetInt(string.Format(unlockname, key), 1);
	}
}
