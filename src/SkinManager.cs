/*
 * Persistent singleton that owns the selected ball skin. Start reads the saved "SKINID" (default
 * 1), instantiates a child copy of skinList[skinId - 1] as curSkinInfo and initialises
 * ObjectManager. It then sets the "UNLOCKEDSKIN_{0}" format as every table entry's unlockname. For
 * one player cohort, Start also rewrites every mission to type 0 with value 0 and appends skins 31
 * to 36 to the table and AI pools. SetSkin swaps the instance, rebuilds maps and objects, marks
 * the skin UI changed and saves the choice.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinManager : MonoSingleton<SkinManager>
{
	/// <summary>
	/// Entries are SkinTable(key, mission type, required value), where the type indexes
	/// SkinTable.missionDesc; key 7 (type 2, value 20) reads "Play 20 games". Keys 25 to 30 use
	/// type 9 and match hiddenList.
	/// </summary>
	private static Dictionary<int, SkinTable> table = new Dictionary<int, SkinTable>
	{
		{
			1,
			new SkinTable(1, 0, 0)
		},
		{
			2,
			new SkinTable(2, 0, 0)
		},
		{
			3,
			new SkinTable(3, 1, 100)
		},
		{
			4,
			new SkinTable(4, 1, 200)
		},
		{
			5,
			new SkinTable(5, 1, 500)
		},
		{
			6,
			new SkinTable(6, 1, 1000)
		},
		{
			7,
			new SkinTable(7, 2, 20)
		},
		{
			8,
			new SkinTable(8, 2, 30)
		},
		{
			9,
			new SkinTable(9, 2, 40)
		},
		{
			10,
			new SkinTable(10, 2, 50)
		},
		{
			11,
			new SkinTable(11, 2, 80)
		},
		{
			12,
			new SkinTable(12, 5, 3)
		},
		{
			13,
			new SkinTable(13, 5, 5)
		},
		{
			14,
			new SkinTable(14, 5, 10)
		},
		{
			15,
			new SkinTable(15, 5, 15)
		},
		{
			16,
			new SkinTable(16, 7, 5)
		},
		{
			17,
			new SkinTable(17, 7, 10)
		},
		{
			18,
			new SkinTable(18, 7, 15)
		},
		{
			19,
			new SkinTable(19, 8, 3)
		},
		{
			20,
			new SkinTable(20, 8, 5)
		},
		{
			21,
			new SkinTable(21, 8, 10)
		},
		{
			22,
			new SkinTable(22, 8, 15)
		},
		{
			23,
			new SkinTable(23, 8, 20)
		},
		{
			24,
			new SkinTable(24, 8, 30)
		},
		{
			25,
			new SkinTable(25, 9, 1)
		},
		{
			26,
			new SkinTable(26, 9, 2)
		},
		{
			27,
			new SkinTable(27, 9, 3)
		},
		{
			28,
			new SkinTable(28, 9, 4)
		},
		{
			29,
			new SkinTable(29, 9, 5)
		},
		{
			30,
			new SkinTable(30, 9, 6)
		}
	};

	/// <summary>
	/// Three AI skin pools; each id from 1 to 30 appears in exactly one of them.
	/// </summary>
	public static List<List<int>> aiSkinTypeList = new List<List<int>>
	{
		new List<int>
		{
			1,
			7,
			8,
			9,
			11,
			13,
			15,
			16,
			17,
			18
		},
		new List<int>
		{
			2,
			3,
			4,
			12,
			19,
			20,
			25,
			26,
			29,
			30
		},
		new List<int>
		{
			5,
			6,
			10,
			14,
			21,
			22,
			23,
			24,
			27,
			28
		}
	};

	/// <summary>
	/// Maps each skin id to the pool that contains it; for example, 10 maps to aiSkinTypeList[2].
	/// The values are the same list objects, so an Add to a pool, as in Start, shows up through
	/// every id mapped to it.
	/// </summary>
	public static Dictionary<int, List<int>> aiSkinList = new Dictionary<int, List<int>>
	{
		{
			1,
			aiSkinTypeList[0]
		},
		{
			2,
			aiSkinTypeList[1]
		},
		{
			3,
			aiSkinTypeList[1]
		},
		{
			4,
			aiSkinTypeList[1]
		},
		{
			5,
			aiSkinTypeList[2]
		},
		{
			6,
			aiSkinTypeList[2]
		},
		{
			7,
			aiSkinTypeList[0]
		},
		{
			8,
			aiSkinTypeList[0]
		},
		{
			9,
			aiSkinTypeList[0]
		},
		{
			10,
			aiSkinTypeList[2]
		},
		{
			11,
			aiSkinTypeList[0]
		},
		{
			12,
			aiSkinTypeList[1]
		},
		{
			13,
			aiSkinTypeList[0]
		},
		{
			14,
			aiSkinTypeList[2]
		},
		{
			15,
			aiSkinTypeList[0]
		},
		{
			16,
			aiSkinTypeList[0]
		},
		{
			17,
			aiSkinTypeList[0]
		},
		{
			18,
			aiSkinTypeList[0]
		},
		{
			19,
			aiSkinTypeList[1]
		},
		{
			20,
			aiSkinTypeList[1]
		},
		{
			21,
			aiSkinTypeList[2]
		},
		{
			22,
			aiSkinTypeList[2]
		},
		{
			23,
			aiSkinTypeList[2]
		},
		{
			24,
			aiSkinTypeList[2]
		},
		{
			25,
			aiSkinTypeList[1]
		},
		{
			26,
			aiSkinTypeList[1]
		},
		{
			27,
			aiSkinTypeList[2]
		},
		{
			28,
			aiSkinTypeList[2]
		},
		{
			29,
			aiSkinTypeList[1]
		},
		{
			30,
			aiSkinTypeList[1]
		}
	};

	private const string NEW_UNLOCK_SKIN = "UNLOCKEDSKIN_{0}";

	public SkinInfo[] skinList;

	public int skinId;

	public SkinInfo curSkinInfo;

	/// <summary>
	/// UnlockHiddenSkin reads this as index day - 1: day 1 unlocks 25, day 6 unlocks 30.
	/// </summary>
	private int[] hiddenList = new int[6] { 25, 26, 27, 28, 29, 30 };

	public Sprite sprHidden;

	public int[] GetHiddenList()
	{
		return hiddenList;
	}

	private void Start()
	{
		Object.DontDestroyOnLoad(gameObject);
		skinId = PlayerPrefs.GetInt("SKINID", 1);
		Init();
		MonoSingleton<ObjectManager>.Instance.Init();
		foreach (KeyValuePair<int, SkinTable> item in table)
		{
			item.Value.unlockname = NEW_UNLOCK_SKIN;
			if (DalmevanSauce.GetPlayerCohort() == "NEW_SKINS(V3.7)")
			{
				item.Value.type = 0;
				item.Value.value = 0;
			}
		}
		// The table and both AI collections are static, and Dictionary.Add throws on an existing
		// key, so this block can run only once per process.
		if (DalmevanSauce.GetPlayerCohort() == "NEW_SKINS(V3.7)")
		{
			table.Add(31, new SkinTable(31, 0, 0));
			table.Add(32, new SkinTable(32, 0, 0));
			table.Add(33, new SkinTable(33, 0, 0));
			table.Add(34, new SkinTable(34, 0, 0));
			table.Add(35, new SkinTable(35, 0, 0));
			table.Add(36, new SkinTable(36, 0, 0));
			aiSkinTypeList[0].Add(31);
			aiSkinTypeList[1].Add(32);
			aiSkinTypeList[1].Add(33);
			aiSkinTypeList[1].Add(34);
			aiSkinTypeList[1].Add(35);
			aiSkinTypeList[1].Add(36);
			aiSkinList.Add(31, aiSkinTypeList[0]);
			aiSkinList.Add(32, aiSkinTypeList[1]);
			aiSkinList.Add(33, aiSkinTypeList[1]);
			aiSkinList.Add(34, aiSkinTypeList[1]);
			aiSkinList.Add(35, aiSkinTypeList[1]);
			aiSkinList.Add(36, aiSkinTypeList[1]);
		}
	}

	/// <summary>
	/// The previous copy is destroyed before a new one is made, so only one skin instance sits
	/// under this object. curSkinInfo is that copy, while GetSkinInfo hands out the skinList
	/// originals.
	/// </summary>
	private void Init()
	{
		if (curSkinInfo)
		{
			Object.Destroy(curSkinInfo.gameObject);
		}
		curSkinInfo = Object.Instantiate(skinList[skinId - 1], transform);
	}

	public void SetSkin(int id)
	{
		// Ids above skinList.Length are ignored.
		if (id > skinList.Length)
		{
			return;
		}
		skinId = id;
		Init();
		MonoSingleton<StageManager>.Instance.InitMaps();
		ObjectManager.usePreShow = true;
		MonoSingleton<ObjectManager>.Instance.Init();
		MonoSingleton<UI>.Instance.skin.hasChanged = true;
		PlayerPrefs.SetInt("SKINID", skinId);
		GameInfo.LogEventUseSkin();
	}

	public SkinInfo GetSkinInfo(int id)
	{
		// Valid ids run from 1 to skinList.Length; anything else returns null.
		if (id - 1 >= skinList.Length)
		{
			return null;
		}
		if (id - 1 < 0)
		{
			return null;
		}
		return skinList[id - 1];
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
			if (item.Value.IsNewUnlocked(NEW_UNLOCK_SKIN))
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
			if (item.Value.IsNewUnlocked(NEW_UNLOCK_SKIN))
			{
				item.Value.ConfirmUnlock(NEW_UNLOCK_SKIN);
			}
		}
	}

	public int GetNewUnlockSkinId()
	{
		foreach (KeyValuePair<int, SkinTable> item in table)
		{
			if (item.Value.IsNewUnlocked(NEW_UNLOCK_SKIN))
			{
				return item.Value.key;
			}
		}
		return 0;
	}

	/// <summary>
	/// The loop acts only when i equals day - 1, so a day outside 1 to 6 changes nothing; day 3
	/// confirms skin 27. ConfirmUnlock uses the entry's stored unlockname, so Start must already
	/// have set it.
	/// </summary>
	public void UnlockHiddenSkin(int day)
	{
		for (int i = 0; i < hiddenList.Length; i++)
		{
			if (i == day - 1)
			{
				int id = hiddenList[i];
				SkinTable table = GetTable(id);
				if (table != null)
				{
					// Sets the UNLOCKEDSKIN_{id} flag, which IsUnlocked accepts for hidden skins.
					table.ConfirmUnlock();
				}
				break;
			}
		}
	}
}
