/*
 * Persistent singleton for the selected road, a 1-based id saved under the "ROADID" PlayerPrefs
 * key and resolved to roadList[roadId - 1], so the inspector array order must follow the ids. A
 * static table holds one unlock rule per road id. The count and new-unlock queries walk that table
 * and delegate to SkinTable with the "UNLOCKEDROAD_{0}" format, which Awake also stores as each
 * entry's unlockname.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadManager : MonoSingleton<RoadManager>
{
	/// <summary>
	/// Entries are SkinTable(key, mission type, required value), with keys 1 to 15 lining up with
	/// roadList positions.
	/// </summary>
	private static Dictionary<int, SkinTable> table = new Dictionary<int, SkinTable>
	{
		{
			1,
			new SkinTable(1, 0, 0)
		},
		{
			2,
			new SkinTable(2, 3, 1)
		},
		{
			3,
			new SkinTable(3, 3, 5)
		},
		{
			4,
			new SkinTable(4, 3, 8)
		},
		{
			5,
			new SkinTable(5, 3, 12)
		},
		{
			6,
			new SkinTable(6, 3, 15)
		},
		{
			7,
			new SkinTable(7, 4, 2)
		},
		{
			8,
			new SkinTable(8, 4, 3)
		},
		{
			9,
			new SkinTable(9, 4, 5)
		},
		{
			10,
			new SkinTable(10, 4, 7)
		},
		{
			11,
			new SkinTable(11, 4, 14)
		},
		{
			12,
			new SkinTable(12, 4, 21)
		},
		{
			13,
			new SkinTable(13, 2, 100)
		},
		{
			14,
			new SkinTable(14, 2, 120)
		},
		{
			15,
			new SkinTable(15, 2, 150)
		}
	};

	private const string NEW_UNLOCK_ROAD = "UNLOCKEDROAD_{0}";

	public RoadInfo[] roadList;

	public int roadId;

	public RoadInfo curRoadInfo;

	private void Awake()
	{
		Object.DontDestroyOnLoad(gameObject);
		roadId = PlayerPrefs.GetInt("ROADID", 1);
		Init();
		foreach (KeyValuePair<int, SkinTable> item in table)
		{
			item.Value.unlockname = NEW_UNLOCK_ROAD;
		}
	}

	private void Init()
	{
		curRoadInfo = roadList[roadId - 1];
	}

	public void SetSkin(int id)
	{
		// Ids above the roadList length are ignored; otherwise the choice is applied to the
		// stage's road material and saved.
		if (id > roadList.Length)
		{
			return;
		}
		roadId = id;
		Init();
		MonoSingleton<StageManager>.Instance.ApplyRoadMaterial();
		PlayerPrefs.SetInt("ROADID", roadId);
	}

	public RoadInfo GetInfo(int id)
	{
		if (id > roadList.Length)
		{
			return null;
		}
		if (id < 1)
		{
			return null;
		}
		return roadList[id - 1];
	}

	public SkinTable GetTable(int id)
	{
		if (!table.ContainsKey(id))
		{
			return null;
		}
		return table[id];
	}

	public int GetMaxCount()
	{
		return table.Count;
	}

	public int GetUnlockedCount()
	{
		int count = 0;
		foreach (KeyValuePair<int, SkinTable> item in table)
		{
			if (item.Value.IsUnlocked())
			{
				count++;
			}
		}
		return count;
	}

	public int HasNewUnlockSkin()
	{
		int count = 0;
		foreach (KeyValuePair<int, SkinTable> item in table)
		{
			if (item.Value.IsNewUnlocked(NEW_UNLOCK_ROAD))
			{
				count++;
			}
		}
		return count;
	}

	public void ConfirmNewUnlockSkin()
	{
		foreach (KeyValuePair<int, SkinTable> item in table)
		{
			if (item.Value.IsNewUnlocked(NEW_UNLOCK_ROAD))
			{
				item.Value.ConfirmUnlock(NEW_UNLOCK_ROAD);
			}
		}
	}

	/// <summary>
	/// Returns the first newly unlocked id in dictionary enumeration order, or 0 when none is
	/// pending.
	/// </summary>
	public int GetNewUnlockSkinId()
	{
		foreach (KeyValuePair<int, SkinTable> item in table)
		{
			if (item.Value.IsNewUnlocked(NEW_UNLOCK_ROAD))
			{
				return item.Value.key;
			}
		}
		return 0;
	}

	public void SetNextRoad()
	{
		// Cycles through ids 1 to table.Count: with 15 entries, 15 % 15 + 1 = 1 wraps to the
		// start, and 3 becomes 4. The bound is the table size, not roadList.Length.
		roadId = roadId % table.Count + 1;
		Init();
		PlayerPrefs.SetInt("ROADID", roadId);
	}
}
