/*
 * Builds a running track by chaining spline segments end to end, each new piece placed at the last
 * point of the previous one and turned to face along its final stretch. Endless play draws pooled
 * scene instances from five per-level lists and cycles level 1 to 5, lap 1 to 2 and set 1 to 2 to
 * decide which group feeds the next piece. Challenge-style modes instead instantiate fresh copies
 * of a given prefab array in order and attach a goal line chosen by game mode. LoadMaps must run
 * before Init, which resets counters and lists and seeds the queue with the origin. Callers then
 * consume segments through GetNextMap, which hides passed pieces after a delay.
 */
using UnityEngine;
using DG.Tweening;
using Dreamteck.Splines;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Single persistent instance that owns the segment queue and every generation path.
/// </summary>
public class StageManager : MonoSingleton<StageManager> {

	/// <summary>
	/// When set to TESTMAP, LoadMaps puts testMaps into all ten working groups.
	/// </summary>
	public DEVMODE devMode;
	/// <summary>
	/// In test mode GenerateMap draws from testMaps at random and places fresh copies instead of
	/// pooled ones, and Map.Init is skipped for them.
	/// </summary>
	public bool testMode = false;

	/// <summary>
	/// Starting segment and first anchor. Init puts it at the front of the queue, and
	/// SetOriginNormal or SetOriginAnimation decides which of the two objects below it refers to.
	/// </summary>
	public Dreamteck.Splines.SplineComputer origin = null;
	public Dreamteck.Splines.SplineComputer originNormal = null;
	public Dreamteck.Splines.SplineComputer originTest = null;

	public SplineComputer[] testMaps;

	/// <summary>
	/// Gate layout groups, split into two sets (gate1_*, gate2_*) of levels; only four levels exist
	/// for set 2.
	/// </summary>
	public SplineComputer[] endless_gate1_1;
	public SplineComputer[] endless_gate1_2;
	public SplineComputer[] endless_gate1_3;
	public SplineComputer[] endless_gate1_4;
	public SplineComputer[] endless_gate1_5;
	public SplineComputer[] endless_gate2_1;
	public SplineComputer[] endless_gate2_2;
	public SplineComputer[] endless_gate2_3;
	public SplineComputer[] endless_gate2_4;

	/// <summary>
	/// Coin layout has a single set, which LoadMaps uses for both sets.
	/// </summary>
	public SplineComputer[] endless_coin1_1;
	public SplineComputer[] endless_coin1_2;
	public SplineComputer[] endless_coin1_3;
	public SplineComputer[] endless_coin1_4;
	public SplineComputer[] endless_coin1_5;

	/// <summary>
	/// Working groups chosen by LoadMaps. After LoadMaps their elements are scene instances
	/// parented here, so they act as a reusable pool rather than prefabs.
	/// </summary>
	private SplineComputer[] endless_1_1;
	private SplineComputer[] endless_1_2;
	private SplineComputer[] endless_1_3;
	private SplineComputer[] endless_1_4;
	private SplineComputer[] endless_1_5;
	private SplineComputer[] endless_2_1;
	private SplineComputer[] endless_2_2;
	private SplineComputer[] endless_2_3;
	private SplineComputer[] endless_2_4;
	private SplineComputer[] endless_2_5;

	/// <summary>
	/// Anchor for placement: its last two spline points fix where the next segment starts and which
	/// way it faces.
	/// </summary>
	public Dreamteck.Splines.SplineComputer lastGenerateMap = null;

	/// <summary>
	/// Level 1 to 5, selecting mapList1 to mapList5 in GetPrefab. It is advanced after each endless
	/// placement, so the piece just placed used the previous value.
	/// </summary>
	private int generateLevel = 1;
	private int generateCount = 0;
	/// <summary>
	/// Set 1 or 2 selects set1 or set2 in RefillMaplist; lap counts passes through the five levels.
	/// </summary>
	private int curSet = 1;
	private int curLap = 1;
	/// <summary>
	/// Index into goalline for endless goal lines, stepping 0 to 3 once per five segments.
	/// </summary>
	private int curGoalLine = 0;

	/// <summary>
	/// Set to 2 by Init in endless mode when the stored ShowGuideArrow count is 3 or less.
	/// </summary>
	public int guideArrowCount = 0;
	public GameObject guideArrow;

	/// <summary>
	/// The challenge and stage-end paths index this at 1, 3 and 4, so those modes need at least
	/// five entries.
	/// </summary>
	public GameObject[] goalline;

	public StageInfo[] stageModeList;

	public GameObject minimaps;
	/// <summary>
	/// Indexed by Map.minimapId - 1, so minimap ids are 1-based.
	/// </summary>
	public Dreamteck.Splines.SplineComputer[] minimapList;

	public int challengeLastStage = 0;
	public bool bChallengeClear = false;

	public Camera newMainUICamera;

	/// <summary>
	/// Kept across scene loads. The cohort check switches to the animated origin before Init reads
	/// origin.
	/// </summary>
	void Awake(){
		DontDestroyOnLoad(transform.gameObject);
		if(DalmevanSauce.GetPlayerCohort() == "CHANGE_UI_SKIN"){
			SetOriginAnimation();
		}
	}

	/// <summary>
	/// Only one origin object is active at a time, and origin points at it. Call before Init, which
	/// anchors the queue on origin.
	/// </summary>
	public void SetOriginNormal(){
		origin = originNormal;
		originNormal.gameObject.SetActive(true);
		originTest.gameObject.SetActive(false);
	}
	public void SetOriginAnimation(){
		origin = originTest;
		originNormal.gameObject.SetActive(false);
		originTest.gameObject.SetActive(true);
	}

	/// <summary>
	/// Chooses the ten working groups, then turns every element into a scene instance parented to
	/// this object.
	/// </summary>
	public void LoadMaps(){
		dcUtil.Log("StageManager::LoadMaps");
		if(devMode == DEVMODE.TESTMAP){
			endless_1_1 = testMaps;
			endless_1_2 = testMaps;
			endless_1_3 = testMaps;
			endless_1_4 = testMaps;
			endless_1_5 = testMaps;
			endless_2_1 = testMaps;
			endless_2_2 = testMaps;
			endless_2_3 = testMaps;
			endless_2_4 = testMaps;
			endless_2_5 = testMaps;
		}else if(DalmevanSauce.GetPlayerCohort() == "ADD_COLLECTABLE COINS(MOVEMENT)"
			|| DalmevanSauce.GetPlayerCohort() == "ADD_COLLECTABLE COINS(STOP)"){
			// Both sets get the same coin arrays, so set changes alter nothing in this cohort.
			endless_1_1 = endless_coin1_1;
			endless_1_2 = endless_coin1_2;
			endless_1_3 = endless_coin1_3;
			endless_1_4 = endless_coin1_4;
			endless_1_5 = endless_coin1_5;
			endless_2_1 = endless_coin1_1;
			endless_2_2 = endless_coin1_2;
			endless_2_3 = endless_coin1_3;
			endless_2_4 = endless_coin1_4;
			endless_2_5 = endless_coin1_5;
		}else{
			// No second-set level 5 gate group exists, so set 2 reuses the set 1 level 5 array.
			endless_1_1 = endless_gate1_1;
			endless_1_2 = endless_gate1_2;
			endless_1_3 = endless_gate1_3;
			endless_1_4 = endless_gate1_4;
			endless_1_5 = endless_gate1_5;
			endless_2_1 = endless_gate2_1;
			endless_2_2 = endless_gate2_2;
			endless_2_3 = endless_gate2_3;
			endless_2_4 = endless_gate2_4;
			endless_2_5 = endless_gate1_5;
		}

		// The set compares arrays by reference, so an array shared by several slots (all ten in
		// TESTMAP) is instantiated only once. Its elements are overwritten in place, so a second
		// pass over the same array would clone the clones.
		HashSet<SplineComputer[]> mapset = new HashSet<SplineComputer[]> ();
		mapset.Add (endless_1_1);
		mapset.Add (endless_1_2);
		mapset.Add (endless_1_3);
		mapset.Add (endless_1_4);
		mapset.Add (endless_1_5);
		mapset.Add (endless_2_1);
		mapset.Add (endless_2_2);
		mapset.Add (endless_2_3);
		mapset.Add (endless_2_4);
		// In every branch above endless_2_5 is the same array as endless_1_5, so this entry covers
		// both slots.
		mapset.Add (endless_1_5);
		foreach (SplineComputer[] maps_group in mapset) {
			for (int i = 0; i < maps_group.Length; i++) {
				// Instantiate under this transform with local placement kept, then write the clone
				// back into the array. The inspector-visible public array is that same object, so
				// it now holds instances too.
				var go = Instantiate(maps_group[i], transform, false);
				maps_group[i] = go;
				if(maps_group[i].GetComponent<Map>()){
					// Example: a Map with minimapId 3 gets minimapList[2].
					maps_group[i].GetComponent<Map>().minimap = minimapList[maps_group[i].GetComponent<Map>().minimapId - 1];
				}
			}
		}
	}

	/// <summary>
	/// Releases and hides every pooled segment and empties the queue, the five draw lists and the
	/// challenge cursor, so no segment or draw order carries into the next run.
	/// </summary>
	public void InitMaps(){
		SplineComputer[][] maps = new SplineComputer[][]{endless_1_1, endless_1_2, endless_1_3, endless_1_4,endless_1_5, endless_2_1, endless_2_2, endless_2_3, endless_2_4, endless_2_5};
		for (int maps_group_index = 0; maps_group_index < maps.Length; maps_group_index++) {
			for (int i = 0; i < maps[maps_group_index].Length; i++) {
				if(maps[maps_group_index][i].GetComponent<Map>()){
					maps[maps_group_index][i].GetComponent<Map>().ReleaseTemp();
				}
				maps[maps_group_index][i].gameObject.SetActive(false);
			}
		}
		list.Clear();

		mapList1.Clear();
		mapList2.Clear();
		mapList3.Clear();
		mapList4.Clear();
		mapList5.Clear();

		challengeMapList.Clear();
	}

	/// <summary>
	/// Resets for a new run: clears pools and counters, then seeds the queue with the origin and
	/// refills the draw lists from set 1.
	/// </summary>
	public void Init(){
		dcUtil.Log("StageManager::Start");

		// Stops any pending generation or delayed disable from the previous run so it cannot add
		// to or hide segments of the new one.
		StopAllCoroutines();
		InitMaps();

		generateLevel = 1;
		generateCount = 0;

		curSet = 1;
		curLap = 1;
		
		curGoalLine = 0;

		if(GameLogic.gameMode == GameMode.ENDLESS && PlayerPrefs.GetInt("ShowGuideArrow", 0) <= 3){
			guideArrowCount = 2;
		}

		// The first generated segment attaches to the origin's end.
		lastGenerateMap = origin;

		list.Clear();
		list.Add (origin);
		// The origin may have been hidden when a ball last passed it.
		ShowMapsList();
		origin.GetComponent<Map>().UpdateMaterial(false);

		// Each list is empty after clearing, so RefillMaplist fills all five from curSet, which is
		// 1 here.
		ClearMaplist();
		RefillMaplist();
	}

	/// <summary>
	/// The queue includes the segment in use, so generation only starts when at most two pieces are
	/// queued, capping the lookahead.
	/// </summary>
	public void Generate(int count, float delay = 0f){
		if(list.Count > 2)
			return;

		StartCoroutine(GenerateMap(count, delay));
	}

	IEnumerator GenerateMap(int count, float delay){
		// Only logged; placement below still reads lastGenerateMap, so it must be set (Init does
		// this).
		if(lastGenerateMap == null){
			dcUtil.Log("lastGenerateMap is null");
		}

		if(delay > 0){
			yield return new WaitForSeconds(delay);
		}
		for(int i = 0; i < count; i ++){
			dcUtil.Log("GenerateMap!");

			SplineComputer prefab = null;
			if(testMode){
				prefab = GetTestPrefab();
			}else{
				prefab = GetPrefab();
			}
			// A null entry is skipped without touching counters or the queue, so fewer than count
			// pieces may be added.
			if(prefab == null)
				continue;

			// Endless segments are placed with the gapped jump variant.
			GenerateMapEndlessTransitionJump(prefab);

			// Spreads the placement of several segments over separate frames.
			yield return new WaitForSeconds(0.001f);
		}

	}

	/// <summary>
	/// Places a segment flush with the previous end and adds a goal line from the rotating goalline
	/// index.
	/// </summary>
	void GenerateMapEndless(SplineComputer prefab){
		SplineComputer map = null;
		if(testMode){
			map = Instantiate(prefab);
		}else{
			map = prefab;
		}
		map.gameObject.SetActive(true);

		// Needs at least two points. Example: last points (0,0,8) and (0,0,10) give direction
		// (0,0,1), so the segment starts at (0,0,10) facing +Z.
		SplinePoint endpoint = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 1, SplineComputer.Space.World);
		SplinePoint endpoint2 = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 2, SplineComputer.Space.World);
		map.transform.position = endpoint.position;
		Vector3 direction = (endpoint.position - endpoint2.position).normalized;
		map.transform.rotation = Quaternion.LookRotation(direction);

		Map currentMap = map.GetComponent<Map>();
		if(currentMap != null){
			if(!testMode){
				currentMap.Init();
			}

			// 골라인 생성
			if( generateCount > 0 ){

				// The first generated piece gets no goal line because generateCount is still 0.
				GameObject goal = Instantiate(goalline[curGoalLine], map.transform);
				if(goal) {
					currentMap.goalLine = goal;
					// The world position is (0,0,100) until the delayed SetPercent(0) moves it to
					// the start of this segment's spline.
					goal.transform.position          = Vector3.back * -100;
					goal.GetComponent<SplinePositioner>().computer = map;
					goal.GetComponent<GoalLine>().SetMaterial(currentMap.line);
					// Applied one second later through a DOTween sequence; the immediate methods
					// instead rebuild the spline first and set the percent at once.
					DOTween.Sequence().AppendInterval(1).AppendCallback(()=>{
						goal.GetComponent<SplinePositioner>().SetPercent(0);
					});
				}
			}
		}

		// Example: after the 5th piece level wraps to 1 and lap becomes 2. After the 10th, lap
		// wraps, set flips to 2 and the lists are cleared so the next refill comes from set 2. The
		// goal line index advances every 5 pieces, wrapping after 3.
		generateLevel ++;
		if (generateLevel > 5) {
			generateLevel = 1;
			curLap++;
			if (curLap > 2) {
				curLap = 1;
				curSet++;
				if (curSet > 2) {
					curSet = 1;
				}
				ClearMaplist();
			}
			curGoalLine++;
			if (curGoalLine > 3) {
				curGoalLine = 0;
			}
		}
		generateCount++;

		list.Add (map);
		lastGenerateMap = map;
	}

	/// <summary>
	/// Like GenerateMapEndless, but leaves a gap for a jump and puts the map's own jump object at
	/// the end of the segment.
	/// </summary>
	void GenerateMapEndlessTransitionJump(SplineComputer prefab){
		SplineComputer map = null;
		if(testMode){
			map = Instantiate(prefab);
		}else{
			map = prefab;
		}
		map.gameObject.SetActive(true);

		SplinePoint endpoint = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 1, SplineComputer.Space.World);
		SplinePoint endpoint2 = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 2, SplineComputer.Space.World);
		map.transform.position = endpoint.position;
		Vector3 direction = (endpoint.position - endpoint2.position).normalized;
		map.transform.rotation = Quaternion.LookRotation(direction);
		// Every piece but the first is pushed 100 units ahead and 10 down. Example: end (0,0,10)
		// facing +Z places the start at (0,-10,110).
		if(generateCount > 0){
			map.transform.position += direction * 100;
			map.transform.position += Vector3.down * 10;
		}

		// Init and the jump object come half a second later, while counters and the queue update
		// now, so the piece is queued before its Map is initialised.
		DOTween.Sequence().AppendInterval(0.5f).AppendCallback(()=>{
			Map currentMap = map.GetComponent<Map>();
			if(currentMap != null){
				if(!testMode){
					currentMap.Init();
				}

				// SetPercent(1) puts the jump at the segment's far end. Roads 2.5 or wider get it
				// stretched 1.3 times on X.
				if(currentMap.levelJumpPrefab != null){
					GameObject goal = Instantiate(currentMap.levelJumpPrefab, map.transform);
					if(goal) {
						currentMap.goalLine = goal;
						if(currentMap.roadWidth >= 2.5f){
							goal.transform.localScale = new Vector3(1.3f, 1f, 1f);
						}
						goal.GetComponent<SplinePositioner>().computer = map;
						goal.GetComponent<SplinePositioner>().SetPercent(1);
					}
				}
			}
		});

		// Same level, lap, set and goal-line cycle as GenerateMapEndless.
		generateLevel ++;
		if (generateLevel > 5) {
			generateLevel = 1;
			curLap++;
			if (curLap > 2) {
				curLap = 1;
				curSet++;
				if (curSet > 2) {
					curSet = 1;
				}
				ClearMaplist();
			}
			curGoalLine++;
			if (curGoalLine > 3) {
				curGoalLine = 0;
			}
		}
		generateCount++;

		list.Add (map);
		lastGenerateMap = map;
	}

	/// <summary>
	/// Always places a fresh copy, initialises its Map and uses the first goal line, without
	/// touching the level cycle.
	/// </summary>
	public void GenerateChallengeMap(Dreamteck.Splines.SplineComputer prefab){
		SplineComputer map = Instantiate(prefab);
		map.gameObject.SetActive(true);
		dcUtil.Log(lastGenerateMap.name);

		SplinePoint endpoint = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 1, SplineComputer.Space.World);
		SplinePoint endpoint2 = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 2, SplineComputer.Space.World);
		map.transform.position = endpoint.position;
		Vector3 direction = (endpoint.position - endpoint2.position).normalized;
		map.transform.rotation = Quaternion.LookRotation(direction);
		Map currentMap = map.GetComponent<Map>();

		if(currentMap != null){
			currentMap.Init();

			// 골라인 생성
			if( generateCount > 0 ){

				GameObject goal = Instantiate(goalline[0], map.transform);
				if(goal) {
					currentMap.goalLine = goal;
					goal.transform.position          = Vector3.back * -100;
					goal.GetComponent<SplinePositioner>().computer = map;
					goal.GetComponent<GoalLine>().SetMaterial(currentMap.line);
					DOTween.Sequence().AppendInterval(1).AppendCallback(()=>{
						goal.GetComponent<SplinePositioner>().SetPercent(0);
					});
				}
			}
		}

		generateCount ++;
		list.Add (map);
		lastGenerateMap = map;
	}

	/// <summary>
	/// Starts the coroutine; the callback runs once all count pieces are placed.
	/// </summary>
	public void GenerateChallengeMap( SplineComputer[] prefabs, int count, System.Action callback){
		dcUtil.Log(string.Format("GenerateChallengeMap - prefabs:{0}, count:{1}", prefabs.Length, count));
		StartCoroutine(GenerateChallengeMapRoutine(prefabs, count, callback));
	}

	/// <summary>
	/// challengeMapList works as a queue over prefabs, refilled with the whole array when empty.
	/// Example: 3 prefabs and count 5 give 0,1,2,0,1, and the next call resumes at 2 until InitMaps
	/// clears the queue.
	/// </summary>
	IEnumerator GenerateChallengeMapRoutine( SplineComputer[] prefabs, int count, System.Action callback){
		dcUtil.Log(string.Format("GenerateChallengeMapRoutine"));
		for (int i = 0; i < count; i++) {
			SplineComputer map = null;
			if (challengeMapList.Count == 0) {
				for (int prefab_count = 0; prefab_count < prefabs.Length; prefab_count++) {
					challengeMapList.Add(prefabs[prefab_count]);
				}
			}
			var prefab = challengeMapList[0];
			challengeMapList.RemoveAt(0);
			map = Instantiate(prefab);
			map.gameObject.SetActive(true);
			dcUtil.Log(lastGenerateMap.name);

			SplinePoint endpoint = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 1, SplineComputer.Space.World);
			SplinePoint endpoint2 = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 2, SplineComputer.Space.World);
			map.transform.position = endpoint.position;
			Vector3 direction = (endpoint.position - endpoint2.position).normalized;
			map.transform.rotation = Quaternion.LookRotation(direction);
			Map currentMap = map.GetComponent<Map>();

			if (currentMap != null) {
				currentMap.Init();

				// 골라인 생성
				if (generateCount > 0) {
					
					// Default goal is index 3. SPEED uses 4 when generateCount reaches the speed
					// target, RACE and TWOTRACK use 4 only at their final count and none
					// otherwise, and WORD always uses 1. Later checks override earlier ones.
					int indexGoalLine = 3;
					if (GameLogic.gameMode == GameMode.SPEED && MonoSingleton<SpeedManager>.Instance.curInfo.value == generateCount) {
						indexGoalLine = 4;
					}
					
					if(GameLogic.gameMode == GameMode.RACE){
						if(MonoSingleton<RaceManager>.Instance.GetStageListLength() == generateCount){
							indexGoalLine = 4;
						}else{
							indexGoalLine = -1;
						}
					}
					
					if(GameLogic.gameMode == GameMode.TWOTRACK){
						if(prefabs.Length == generateCount)
							indexGoalLine = 4;
						else indexGoalLine = -1;
					}

					if(GameLogic.gameMode == GameMode.WORD){
						indexGoalLine = 1;
					}

					if(indexGoalLine >= 0){
						GameObject goal = Instantiate(goalline[indexGoalLine], map.transform);
						if(goal) {
							currentMap.goalLine = goal;
							goal.transform.position          = Vector3.back * -100;
							if(GameLogic.gameMode == GameMode.RACE){
								// Race goal lines are enlarged 1.5 times in every axis.
								goal.transform.localScale = Vector3.one * 1.5f;
							}
							goal.GetComponent<SplinePositioner>().computer = map;
							goal.GetComponent<GoalLine>().SetMaterial(currentMap.line);
							DOTween.Sequence().AppendInterval(1).AppendCallback(()=>{
								goal.GetComponent<SplinePositioner>().SetPercent(0);
							});
						}
					}
				}
			}

			generateCount++;
			list.Add(map);
			lastGenerateMap = map;
			// One piece per physics step.
			yield return new WaitForFixedUpdate();
		}

		if(null != callback)
			callback();
	}

	/// <summary>
	/// Same selection as the routine but all in one call, and STAGEMODE is treated like TWOTRACK.
	/// </summary>
	public void GenerateChallengeMapImmediately( SplineComputer[] prefabs, int count){
		dcUtil.Log(string.Format("GenerateChallengeMapImmediately"));
		for (int i = 0; i < count; i++) {
			SplineComputer map = null;
			if (challengeMapList.Count == 0) {
				for (int prefab_count = 0; prefab_count < prefabs.Length; prefab_count++) {
					challengeMapList.Add(prefabs[prefab_count]);
				}
			}
			var prefab = challengeMapList[0];
			challengeMapList.RemoveAt(0);
			map = Instantiate(prefab);

			map.gameObject.SetActive(true);
			dcUtil.Log(lastGenerateMap.name);

			SplinePoint endpoint = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 1, SplineComputer.Space.World);
			SplinePoint endpoint2 = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 2, SplineComputer.Space.World);
			map.transform.position = endpoint.position;
			Vector3 direction = (endpoint.position - endpoint2.position).normalized;
			map.transform.rotation = Quaternion.LookRotation(direction);

			// Rebuilding now makes the spline usable immediately, so the goal line below can be
			// placed without the delayed callback.
			map.RebuildImmediate();

			Map currentMap = map.GetComponent<Map>();

			if (currentMap != null) {
				currentMap.Init();

				// 골라인 생성
				if (generateCount > 0) {
					
					int indexGoalLine = 3;
					if (GameLogic.gameMode == GameMode.SPEED && MonoSingleton<SpeedManager>.Instance.curInfo.value == generateCount) {
						indexGoalLine = 4;
					}
					
					if(GameLogic.gameMode == GameMode.RACE){
						if(MonoSingleton<RaceManager>.Instance.GetStageListLength() == generateCount){
							indexGoalLine = 4;
						}else{
							indexGoalLine = -1;
						}
					}
					
					if(GameLogic.gameMode == GameMode.TWOTRACK || GameLogic.gameMode == GameMode.STAGEMODE){
						if(prefabs.Length == generateCount)
							indexGoalLine = 4;
						else indexGoalLine = -1;
					}

					if(GameLogic.gameMode == GameMode.WORD){
						indexGoalLine = 1;
					}

					if(indexGoalLine >= 0){
						GameObject goal = Instantiate(goalline[indexGoalLine], map.transform);
						if(goal) {
							currentMap.goalLine = goal;
							goal.transform.position          = Vector3.back * -100;
							if(GameLogic.gameMode == GameMode.RACE){
								goal.transform.localScale = Vector3.one * 1.5f;
							}
							goal.GetComponent<SplinePositioner>().computer = map;
							goal.GetComponent<GoalLine>().SetMaterial(currentMap.line);
							goal.GetComponent<SplinePositioner>().SetPercent(0);                        
						}
					}
				}
			}
            
            generateCount++;
			list.Add(map);
			lastGenerateMap = map;
		}
	}

	/// <summary>
	/// Appends one closing segment. RACE, TWOTRACK and STAGEMODE get goal index 4 here without any
	/// count check.
	/// </summary>
	public void GenerateStageEndImmediately( SplineComputer prefab){
		dcUtil.Log(string.Format("GenerateMapImmediately"));
		SplineComputer map = Instantiate(prefab);
		map.gameObject.SetActive(true);
		dcUtil.Log(lastGenerateMap.name);

		SplinePoint endpoint = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 1, SplineComputer.Space.World);
		SplinePoint endpoint2 = lastGenerateMap.GetPoint(lastGenerateMap.pointCount - 2, SplineComputer.Space.World);
		map.transform.position = endpoint.position;
		Vector3 direction = (endpoint.position - endpoint2.position).normalized;
		map.transform.rotation = Quaternion.LookRotation(direction);

		map.RebuildImmediate();

		Map currentMap = map.GetComponent<Map>();
		if(currentMap != null){
			currentMap.Init();

			// 골라인 생성
			if( generateCount > 0 ){
				
				int indexGoalLine = 3;
				if (GameLogic.gameMode == GameMode.SPEED && MonoSingleton<SpeedManager>.Instance.curInfo.value == generateCount) {
					indexGoalLine = 4;
				}
				
				if(GameLogic.gameMode == GameMode.RACE){
					indexGoalLine = 4;
				}
				
				if(GameLogic.gameMode == GameMode.TWOTRACK || GameLogic.gameMode == GameMode.STAGEMODE){
					indexGoalLine = 4;
				}
				
				if(GameLogic.gameMode == GameMode.WORD){
					indexGoalLine = 1;
				}
				
				
				if(indexGoalLine >= 0){
					GameObject goal = Instantiate(goalline[indexGoalLine], map.transform);
					if(goal) {
						currentMap.goalLine = goal;
						goal.transform.position          = Vector3.back * -100;
						if(GameLogic.gameMode == GameMode.RACE){
							goal.transform.localScale = Vector3.one * 1.5f;
						}
						goal.GetComponent<SplinePositioner>().computer = map;
						goal.GetComponent<GoalLine>().SetMaterial(currentMap.line);
						goal.GetComponent<SplinePositioner>().SetPercent(0);
					}
				}
			}
		}
	
		generateCount++;
		list.Add (map);
		lastGenerateMap = map;
	}

	/// <summary>
	/// While the origin is at the queue front, list[1] is the first generated segment, whose
	/// PathGenerator size the origin takes on.
	/// </summary>
	public void ChangeOriginSize(){
		if (list.Count < 2)
			return;

		if (origin != null && list [1] != null &&
			origin.GetComponent<PathGenerator> () != null && list [1].GetComponent<PathGenerator> () != null) {
			origin.GetComponent<PathGenerator> ().size = list [1].GetComponent<PathGenerator> ().size;
		}
	}

	/// <summary>
	/// Queue of placed segments in track order; index 0 is the one currently in use, and
	/// DisablePassedMap removes it.
	/// </summary>
	List<SplineComputer> list = new List<SplineComputer> ();

	/// <summary>
	/// Per-level draw pools of instances not yet used in the current cycle.
	/// </summary>
	List<SplineComputer> mapList1 = new List<SplineComputer> ();
	List<SplineComputer> mapList2 = new List<SplineComputer> ();
	List<SplineComputer> mapList3 = new List<SplineComputer> ();
	List<SplineComputer> mapList4 = new List<SplineComputer> ();
	List<SplineComputer> mapList5 = new List<SplineComputer> ();

	List<SplineComputer> testMapList = new List<SplineComputer> ();
	/// <summary>
	/// Resumable queue over the last challenge prefab array.
	/// </summary>
	List<SplineComputer> challengeMapList = new List<SplineComputer> ();

	/// <summary>
	/// Random pick without replacement, refilled from testMaps when empty.
	/// </summary>
	SplineComputer GetTestPrefab(){
		List<SplineComputer> prefabList = testMapList;
		if (testMapList.Count == 0) {
			for (int i = 0; i < testMaps.Length; i++) {
				testMapList.Add(testMaps[i]);
			}
		}
		
		int index = UnityEngine.Random.Range (0, prefabList.Count);
		var prefab = prefabList [index];
		prefabList.RemoveAt (index);
		return prefab;
	}
	
	/// <summary>
	/// Picks at random without replacement from the current level's list, so each segment of a
	/// group appears once before any repeats.
	/// </summary>
	SplineComputer GetPrefab(){
		
		List<SplineComputer> prefabList;
		switch (generateLevel) {
		case 1:
		default:
			prefabList = mapList1;
			break;
		case 2:
			prefabList = mapList2;
			break;
		case 3:
			prefabList = mapList3;
			break;
		case 4:
			prefabList = mapList4;
			break;
		case 5:
			prefabList = mapList5;
			break;
		}
		
		// Refills any list that has run empty from the current set before drawing.
		RefillMaplist ();
		
		// Range excludes the maximum; if the group array is empty the list stays empty and
		// indexing it throws.
		int index = UnityEngine.Random.Range (0, prefabList.Count);
		var prefab = prefabList [index];
		prefabList.RemoveAt (index);
		
		return prefab;
	}

	void ClearMaplist(){
		mapList1.Clear();
		mapList2.Clear();
		mapList3.Clear();
		mapList4.Clear();
		mapList5.Clear();
	}

	/// <summary>
	/// Only empty lists are refilled, so partly used lists keep their remaining entries; that is
	/// why the set change clears them all first.
	/// </summary>
	void RefillMaplist(){
		SplineComputer[][] set1 = new SplineComputer[][]{endless_1_1, endless_1_2, endless_1_3, endless_1_4, endless_1_5};
		SplineComputer[][] set2 = new SplineComputer[][]{endless_2_1, endless_2_2, endless_2_3, endless_2_4, endless_2_5};
		
		List<SplineComputer>[] prefabList = new List<SplineComputer>[]{mapList1, mapList2, mapList3, mapList4, mapList5};
		SplineComputer[][] mapList = set1;
		// Any curSet other than 2 falls back to set 1.
		switch (curSet) {
		case 1:
			mapList = set1;
			break;
		case 2:
			mapList = set2;
			break;
		}
		
		for (int i = 0; i < 5; i++) {
			if(prefabList[i].Count == 0){
				for (int j = 0; j < mapList[i].Length; j++) {
					prefabList[i].Add ( mapList[i][j] );
				}
			}
		}
	}
	
	/// <summary>
	/// Drops the passed front segment and returns the new front, so the queue must hold at least
	/// two entries.
	/// </summary>
	public SplineComputer GetNextMap(){
		DisablePassedMap();
		return list [0];
	}

	/// <summary>
	/// Peeks at a queued segment without removing it; returns null when the queue is too short.
	/// </summary>
	public SplineComputer GetNextMap(int level){
		if(IsExistNextMap(level) == false)
			return null;
		return list [level];
	}

	public bool IsExistNextMap(int index){
		return (list.Count > index);
	}
	
	public void DisablePassedMap(){
		var map = list [0];
		list.RemoveAt (0);

		StartCoroutine(OnDisablePassedMap(map));
	}

	IEnumerator OnDisablePassedMap(SplineComputer map){
		
		// The passed segment stays visible for one second before its Map is released and it is
		// hidden.
		yield return new WaitForSeconds(1.0f);

		var currentMap = map.GetComponent<Map>();
		if(currentMap != null){
			currentMap.ReleaseTemp();
		}
		
		map.gameObject.SetActive (false);
	}

	/// <summary>
	/// Refreshes the origin and only the pooled endless segments that are active; copies made by
	/// the challenge methods are not in these arrays.
	/// </summary>
	public void ApplyRoadMaterial(){
		if (origin && origin.GetComponent<Map> ()) {
			origin.GetComponent<Map> ().UpdateMaterial (false);
		}
		SplineComputer[][] maps = new SplineComputer[][]{endless_1_1, endless_1_2, endless_1_3, endless_1_4,endless_1_5, endless_2_1, endless_2_2, endless_2_3, endless_2_4, endless_2_5};
		for (int maps_group_index = 0; maps_group_index < maps.Length; maps_group_index++) {
			for (int i = 0; i < maps[maps_group_index].Length; i++) {
				if(maps[maps_group_index][i].gameObject.activeSelf && maps[maps_group_index][i].GetComponent<Map>()){
					maps[maps_group_index][i].GetComponent<Map>().UpdateMaterial(false);
				}
			}
		}
	}
	/// <summary>
	/// Uses the segment after the front, so nothing happens with fewer than two queued.
	/// </summary>
	public void InitMinimap(){
		if(list.Count < 2)
			return;
		list[1].GetComponent<Map> ().SetMiniMap ();
	}

	public void PushMinimap(GameObject minimap){
		minimap.transform.SetParent (minimaps.transform);
	}

	/// <summary>
	/// Every queued segment needs a Map component. Yellow maps to city_mat3 and Green to city_mat2,
	/// and any other name leaves the material unchanged.
	/// </summary>
	public void ChangeCityColor(string colorName){
		foreach (SplineComputer spl in list) {
			if(spl.GetComponent<Map>().city == null){
				continue;
			}
			MeshRenderer mr = spl.GetComponent<Map>().city.GetComponent<MeshRenderer>();
			switch(colorName){
			case "Red":
				mr.material = MonoSingleton<SkinManager>.Instance.curSkinInfo.city_mat1;
				break;
			case "Yellow":
				mr.material = MonoSingleton<SkinManager>.Instance.curSkinInfo.city_mat3;
				break;
			case "Green":
				mr.material = MonoSingleton<SkinManager>.Instance.curSkinInfo.city_mat2;
				break;
			case "Purple":
				mr.material = MonoSingleton<SkinManager>.Instance.curSkinInfo.city_mat4;
				break;
			}
		}
	}

	/// <summary>
	/// Used by Init so an origin hidden after a pass shows again.
	/// </summary>
	public void ShowMapsList(){
		for (int i = 0; i < list.Count; i++) {
			list [i].gameObject.SetActive (true);
		}
	}

	public void HideMapsList(){
		for (int i = 0; i < list.Count; i++) {
			list [i].gameObject.SetActive (false);
		}
	}
}
