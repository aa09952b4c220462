// The game's two scenes, Boot and Main, built in code as the Unity editor would have saved them,
// with blank placeholders for the art: segment prefabs are short straight splines with a Map, a
// PathGenerator and one coloured jump Platform each.
using System.Linq;
using Dreamteck.Splines;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Static state connects the two builders: levelJump is set in BuildBoot and read by every
    /// later Segment, including Main's, so Boot must be built first, as Program's load order does;
    /// segmentCount keeps counting across both scenes.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Platform colours cycle through these four, in the order segments are built.
        /// </summary>
        static readonly string[] colors = { "Red", "Green", "Yellow", "Purple" };
        /// <summary>
        /// Never reset, so every segment's colour and minimap id depend on how many segments were
        /// built before it.
        /// </summary>
        static int segmentCount;

        /// <summary>
        /// Set from the command line before Boot loads, then copied onto StageManager in BuildBoot.
        /// </summary>
        public static DEVMODE devMode;

        public static void Register()
        {
            // Each builder is stored under the name that SceneManager.LoadScene uses.
            Engine.RegisterScene("Boot", BuildBoot);
            Engine.RegisterScene("Main", BuildMain);
        }

        static GameObject Obj(string name, Transform parent = null, bool active = true, bool ui = false)
        {
            // The second argument is true when ui is asked for or the parent is a RectTransform,
            // so children of UI objects become UI objects too.
            GameObject go = new GameObject(name, ui || parent is RectTransform);
            go.transform.SetParent(parent, false);
            // Activity is set after parenting, so an inactive object never appears under its
            // parent in an active state.
            go.SetActive(active);
            return go;
        }

        static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Obj(name, parent).AddComponent<T>();
        }

        /// <summary>
        /// A straight segment 40 long along z, with its jump platform in the middle.
        /// </summary>
        static SplineComputer Segment(string name, int minimapId, bool asset = true)
        {
            // The colour is read before the count moves on: the first segment is Red, the fifth is
            // Red again.
            string color = colors[segmentCount++ % colors.Length];
            GameObject go = new GameObject(name);
            SplineComputer spline = go.AddComponent<SplineComputer>();
            // Three points along z at 0, 20 and 40 make a straight spline 40 long; the platform
            // below sits at its middle, z = 20.
            spline.points = new[] { Vector3.zero, new Vector3(0, 0, 20), new Vector3(0, 0, 40) };
            // Size grows with the minimap id, for example id 3 gives 1.3.
            go.AddComponent<PathGenerator>().size = 1f + minimapId * 0.1f;
            go.AddComponent<MeshRenderer>();
            Map map = go.AddComponent<Map>();
            map.minimapId = minimapId;
            // Even ids get width 3 and odd ids width 2.
            map.roadWidth = minimapId % 2 == 0 ? 3f : 2f;
            map.line = new Material(name + ".line");
            // levelJump is null until BuildBoot has set it.
            map.levelJumpPrefab = levelJump;
            map.city = Obj("city", go.transform);
            map.city.AddComponent<MeshRenderer>();
            // The platform's name and tag are both its colour.
            GameObject platform = Obj(color, go.transform);
            platform.tag = color;
            platform.transform.localPosition = new Vector3(0, 0, 20);
            platform.AddComponent<Collider>();
            platform.AddComponent<Platform>();
            // Scene-owned segments such as the origins pass asset = false; all others become
            // assets.
            return asset ? Engine.MakeAsset(spline) : spline;
        }

        static SplineComputer[] Segments(string name, int count)
        {
            // The id is taken before each Segment call moves the count on, so ids cycle from 1 to
            // 5: a count of 2 gives id 3, and the next segment gets id 4. Names run name_1 to
            // name_count.
            return Enumerable.Range(1, count).Select(i => Segment(name + "_" + i, (segmentCount % 5) + 1)).ToArray();
        }

        static GameObject levelJump;

        static GameObject Prefab(string name, bool goal)
        {
            GameObject go = new GameObject(name);
            go.AddComponent<SplinePositioner>();
            go.AddComponent<MeshRenderer>();
            if (goal)
                go.AddComponent<GoalLine>();
            return Engine.MakeAsset(go);
        }

        static void BuildBoot()
        {
            // Must run before the Segment calls below, since each copies levelJump.
            levelJump = Prefab("LevelJump", false);

            GameObject canvas = Obj("BootCanvas", null, true, true);
            canvas.AddComponent<Canvas>();
            // Passing the canvas as under makes the ReadyController's component placeholders
            // children of the canvas rather than of the ReadyController's own object.
            Placeholders.Fill(Add<ReadyController>("ReadyController", canvas.transform), canvas.transform);

            StageManager stage = Add<StageManager>("StageManager");
            stage.devMode = devMode;
            // The two origins are the first segments built, so they take Red and Green.
            stage.originNormal = Segment("OriginNormal", 1, false);
            stage.originTest = Segment("OriginTest", 1, false);
            stage.originNormal.transform.SetParent(stage.transform, false);
            stage.originTest.transform.SetParent(stage.transform, false);
            // The test origin starts hidden, and origin points to the normal one.
            stage.originTest.gameObject.SetActive(false);
            stage.origin = stage.originNormal;
            stage.minimaps = Obj("minimaps", stage.transform);
            // Five minimap splines, one for each minimap id 1 to 5 that Segments gives out.
            stage.minimapList = Enumerable.Range(1, 5).Select(i => Add<SplineComputer>("minimap" + i, stage.minimaps.transform)).ToArray();
            stage.guideArrow = Obj("guideArrow", stage.transform, false);
            // Five goal-line prefabs, GoalLine0 to GoalLine4, each carrying a GoalLine component.
            stage.goalline = Enumerable.Range(0, 5).Select(i => Prefab("GoalLine" + i, true)).ToArray();
            // Each of these fields gets two segment prefabs.
            stage.testMaps = Segments("TestMap", 2);
            stage.endless_gate1_1 = Segments("Gate1_1", 2);
            stage.endless_gate1_2 = Segments("Gate1_2", 2);
            stage.endless_gate1_3 = Segments("Gate1_3", 2);
            stage.endless_gate1_4 = Segments("Gate1_4", 2);
            stage.endless_gate1_5 = Segments("Gate1_5", 2);
            stage.endless_gate2_1 = Segments("Gate2_1", 2);
            stage.endless_gate2_2 = Segments("Gate2_2", 2);
            stage.endless_gate2_3 = Segments("Gate2_3", 2);
            stage.endless_gate2_4 = Segments("Gate2_4", 2);
            stage.endless_coin1_1 = Segments("Coin1_1", 2);
            stage.endless_coin1_2 = Segments("Coin1_2", 2);
            stage.endless_coin1_3 = Segments("Coin1_3", 2);
            stage.endless_coin1_4 = Segments("Coin1_4", 2);
            stage.endless_coin1_5 = Segments("Coin1_5", 2);

            SkinManager skins = Add<SkinManager>("SkinManager");
            skins.sprHidden = new Sprite("sprHidden");
            // 36 skins numbered 1 to 36; prefabs = true makes every GameObject reference a
            // separate asset instead of an inactive child.
            skins.skinList = Enumerable.Range(1, 36).Select(i =>
            {
                SkinInfo info = new GameObject("Skin" + i).AddComponent<SkinInfo>();
                info.skinNumber = i;
                info.skinName = "SKIN" + i;
                Placeholders.Fill(info, null, true);
                return Engine.MakeAsset(info);
            }).ToArray();

            RoadManager roads = Add<RoadManager>("RoadManager");
            // 15 road assets, filled in the same prefab style as the skins.
            roads.roadList = Enumerable.Range(1, 15).Select(i =>
            {
                RoadInfo info = new GameObject("Road" + i).AddComponent<RoadInfo>();
                Placeholders.Fill(info, null, true);
                return Engine.MakeAsset(info);
            }).ToArray();
        }

        static void BuildMain()
        {
            // GameInfo, GameLogic and SoundFx come first, and the GameController object last,
            // after the racers, managers and UI exist.
            Add<GameInfo>("GameInfo");
            Add<GameLogic>("GameLogic");
            Placeholders.Fill(Add<SoundFx>("SoundFx"));

            // The camera is tagged MainCamera, placed 8 up and 15 back, and given a GrayScale
            // component.
            Camera camera = Add<Camera>("Main Camera");
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 8, -15);
            camera.gameObject.AddComponent<GrayScale>();
            Add<EventSystem>("EventSystem");

            Player player = BuildRacer<Player>("Player");
            // tail is a placeholder made by Fill in BuildRacer and is kept hidden at the start.
            player.tail.SetActive(false);

            // The mode managers get three segments each, and the race gets four.
            Add<ClassicManager>("ClassicManager").maps = Segments("ClassicManager", 3);
            SpeedManager speed = Add<SpeedManager>("SpeedManager");
            speed.maps = Segments("SpeedManager", 3);
            speed.speed = 30f;
            Add<WordManager>("WordManager").maps = Segments("WordManager", 3);
            Add<TwoTrackManager>("TwoTrackManager").maps = Segments("TwoTrackManager", 3);
            RaceManager race = Add<RaceManager>("RaceManager");
            race.maps = Segments("Race", 4);
            // The AI racer is built like the player and then made an asset for RaceManager's
            // aiPrefab.
            race.aiPrefab = Engine.MakeAsset(BuildRacer<AI>("AI"));
            StageModeManager stageMode = Add<StageModeManager>("StageModeManager");
            stageMode.maps = Segments("StageMode", 3);
            stageMode.endMap = Segment("StageModeEnd", 1);

            BuildUI();

            // The controller and its three state components share one object.
            GameObject controller = Obj("GameController");
            controller.AddComponent<GameController>();
            controller.AddComponent<GameStateReady>();
            controller.AddComponent<GameStateInGame>();
            controller.AddComponent<GameStateEnd>();
        }

        /// <summary>
        /// A ball on a follower: its sphere carries the colour tag and the collider.
        /// </summary>
        static T BuildRacer<T>(string name) where T : Player
        {
            // spline and sphere are set before Fill, so Fill leaves them and only fills the
            // references that are still empty.
            GameObject go = Obj(name);
            T racer = go.AddComponent<T>();
            racer.spline = go.AddComponent<SplineFollower>();
            racer.sphere = Obj("sphere", go.transform);
            // Touch's ball collider is this sphere's, and its tag starts as Red.
            racer.sphere.tag = "Red";
            racer.sphere.AddComponent<Collider>();
            racer.sphere.AddComponent<MeshRenderer>();
            Placeholders.Fill(racer);
            return racer;
        }

        static T Screen<T>(string name, Transform canvas) where T : Component
        {
            // Screens start inactive, with their placeholders as children.
            T screen = Obj(name, canvas, false).AddComponent<T>();
            Placeholders.Fill(screen);
            return screen;
        }

        static void BuildUI()
        {
            GameObject root = Obj("UI", null, true, true);
            Canvas canvas = root.AddComponent<Canvas>();
            // Screens are children of this canvas, so the `screen` command prints each one that is
            // active.
            UI ui = root.AddComponent<UI>();
            Transform t = root.transform;

            UINotice notice = Screen<UINotice>("notice", t);
            ui.tutorial = Screen<UITutorial>("tutorial", t);
            ui.ingame = BuildInGame(t, canvas);
            ui.pause = Screen<UIPause>("pause", t);
            // notice is assigned before Fill so that the ready screen keeps the real notice screen
            // and gets no placeholder for it.
            ui.ready = Obj("ready", t, false).AddComponent<UIReady>();
            ui.ready.notice = notice;
            Placeholders.Fill(ui.ready);
            ui.end = Screen<UIEnd>("end", t);
            // Revive runs after Fill, so it moves the placeholders Fill made.
            Revive(ui.end.panelRevive, ui.end.textCurrentReviveLife, ui.end.buyReviveLife, ui.end.reviveByLife);
            ui.challengeFail = Screen<UIChallengeFail>("challengeFail", t);
            ui.challengeFail.textFail.text = "FAILED";
            Revive(ui.challengeFail.panelRevive, ui.challengeFail.textCurrentReviveLife, ui.challengeFail.buyReviveLife,
                ui.challengeFail.reviveByLife, ui.challengeFail.reviveTimer, ui.challengeFail.btnRevive, ui.challengeFail.reviveCoin);
            // The race rank labels start hidden.
            foreach (Text label in new[] { ui.challengeFail.textRaceRank, ui.challengeFail.textRaceRankTh, ui.challengeFail.textRaceSubject })
                label.gameObject.SetActive(false);
            ui.noticePopup = Screen<MsgBox>("noticePopup", t);
            ui.msgPopup = Screen<MsgBox>("msgPopup", t);
            ui.skin = Screen<UISkin>("skin", t);
            ui.challenge = Screen<UIChallenge>("challenge", t);
            // Three challenge list items, for CLASSIC, SPEED and WORD.
            ui.challenge.challengeList = new[] { GameMode.CLASSIC, GameMode.SPEED, GameMode.WORD }.Select(m => new UIChallengeListItem { mode = m }).ToArray();
            // After the first twelve stages, classic and speed in turn up to their 15th stages.
            GameMode[] stages = new[] {
                GameMode.CLASSIC, GameMode.SPEED, GameMode.WORD, GameMode.CLASSIC, GameMode.TWOTRACK, GameMode.SPEED,
                GameMode.WORD, GameMode.CLASSIC, GameMode.SPEED, GameMode.WORD, GameMode.CLASSIC, GameMode.TWOTRACK }
                .Concat(Enumerable.Range(0, 23).Select(i => i % 2 == 0 && i < 22 ? GameMode.CLASSIC : GameMode.SPEED)).ToArray();
            // stages has 35 entries. Of the 23 after the first twelve, i = 22 is even but not
            // below 22 and so gives SPEED, making 11 CLASSIC and 12 SPEED, for 15 of each in all.
            ui.challengeMap = BuildChallengeMap("challengeMap", t, stages, 0);
            // The race map has the same stages plus three race buttons; the plain map has none.
            ui.challengeMap_Race = BuildChallengeMap("challengeMap_Race", t, stages, 3);
            ui.challengeMapStartPopup = Screen<UIPopupChallengeStart>("challengeMapStartPopup", t);
            ui.challengeReady = Screen<UIChallengeReady>("challengeReady", t);
            ui.blockTouch = Obj("blockTouch", t, false);
            ui.fade = Screen<UIFade>("fade", t);
            // The fade image's colour is set to black.
            ui.fade.image.color = Color.black;

            // These popups are stored in no field; `call` and `tap` reach them through the scene
            // search.
            Screen<UIPopupBuyCoin>("popupBuyCoin", t);
            Screen<UIPopupBuyHeart>("popupBuyHeart", t);
            Screen<UIPopupTryChallenges>("popupTryChallenges", t);
            UIPopupDailyHiddenSkin daily = Screen<UIPopupDailyHiddenSkin>("popupDailyHiddenSkin", t);
            // Six skin images and six day labels; each skin image gets an inner Image, and the
            // days read "DAY 1" to "DAY 6".
            daily.skin = Enumerable.Range(1, 6).Select(i => Placeholders.Child<Image>(daily.gameObject, "skin" + i)).ToArray();
            daily.day = Enumerable.Range(1, 6).Select(i => Placeholders.Child<Text>(daily.gameObject, "day" + i)).ToArray();
            foreach (Image slot in daily.skin)
                Placeholders.Child<Image>(slot.gameObject, "Image");
            for (int i = 0; i < daily.day.Length; i++)
                daily.day[i].text = string.Format("DAY {0}", i + 1);
        }

        /// <summary>
        /// The revive offer's parts go inside its panel, which starts shown.
        /// </summary>
        static void Revive(GameObject panel, params Object[] parts)
        {
            // The panel is switched on, and each part, whether a GameObject or a component's
            // object, moves into it keeping its local placement.
            panel.SetActive(true);
            foreach (Object part in parts)
                (part as GameObject ?? ((Component)part).gameObject).transform.SetParent(panel.transform, false);
        }

        static UIInGame BuildInGame(Transform t, Canvas canvas)
        {
            // ingame starts inactive and gets the root canvas.
            UIInGame ingame = Obj("ingame", t, false).AddComponent<UIInGame>();
            ingame.canvas = canvas;
            // Four race numbers and three progress markers exist before Fill, so Fill leaves those
            // arrays alone.
            ingame.raceNumbers = Enumerable.Range(1, 4).Select(i => Placeholders.Child<Image>(ingame.gameObject, "raceNumber" + i)).ToArray();
            ingame.raceNewAIProgress = Enumerable.Range(1, 3).Select(i => Placeholders.Child<Image>(ingame.gameObject, "raceNewAIProgress" + i)).ToArray();
            Placeholders.Fill(ingame);
            // The three progress markers and raceCurrentPosNew each get a Canvas component of
            // their own.
            foreach (Image marker in ingame.raceNewAIProgress.Concat(new[] { ingame.raceCurrentPosNew }))
                marker.gameObject.AddComponent<Canvas>();
            // Both the old and new position markers go 200 to the right for To and 200 to the left
            // for From.
            ingame.raceCurrentPosTo.rectTransform.localPosition = ingame.raceCurrentPosToNew.rectTransform.localPosition = new Vector3(200, 0, 0);
            ingame.raceCurrentPosFrom.rectTransform.localPosition = ingame.raceCurrentPosFromNew.rectTransform.localPosition = new Vector3(-200, 0, 0);
            foreach (Component label in new Component[] { ingame.challengePoint, ingame.challengeTargetPoint, ingame.challengeSec, ingame.challengeTimer, ingame.textReviveTimer })
                label.gameObject.SetActive(false);
            // Made after Fill, inactive, with a "TAP TO START" label.
            ingame.panelTapToStart = Obj("panelTapToStart", ingame.transform, false);
            Placeholders.Child<Text>(ingame.panelTapToStart, "text").text = "TAP TO START";
            return ingame;
        }

        /// <summary>
        /// Stage buttons (stage1, stage2...) on a scroll view inside the map's sliding panel (its
        /// first child), each with a mode and the next stage number of that mode; then the race
        /// levels' buttons (race1...).
        /// </summary>
        static UIChallengeMap BuildChallengeMap(string name, Transform t, GameMode[] modes, int raceLevels)
        {
            UIChallengeMap map = Obj(name, t, false).AddComponent<UIChallengeMap>();
            // Made before Fill, so panel is the map's first child; Fill later puts the map's other
            // placeholders inside it.
            Transform panel = Obj("panel", map.transform).transform;
            map.scrollRect = Add<ScrollRect>("scroll", panel);
            map.scrollRect.viewport = (RectTransform)Obj("viewport", map.scrollRect.transform).transform;
            map.scrollRect.viewport.rect = new Rect(0, 0, 640, 1136);
            map.scrollRect.content = (RectTransform)Obj("content", map.scrollRect.viewport).transform;
            // Content is 150 tall per stage plus one screen of 1136, so 35 stages give 6386.
            map.scrollRect.content.rect = new Rect(0, 0, 640, 150 * modes.Length + 1136);
            map.content = map.scrollRect.content.gameObject;
            UIChallengeMapButton Button(string buttonName, GameMode mode, int stageNumber, int buttonNumber, int y)
            {
                UIChallengeMapButton button = Add<UIChallengeMapButton>(buttonName, map.content.transform);
                button.mode = mode;
                button.stageNumber = stageNumber;
                button.buttonNumber = buttonNumber;
                button.transform.localPosition = new Vector3(0, y, 0);
                Placeholders.Fill(button);
                return button;
            }
            // stageNumber counts this mode among the first i+1 stages; for example the fourth
            // stage is CLASSIC and gets 2. Stage n sits at y = -150(n-1) - 568, so stage1 is at
            // -568 and stage2 at -718.
            map.buttons = modes.Select((m, i) => Button("stage" + (i + 1), m, modes.Take(i + 1).Count(x => x == m), i + 1, -150 * i - 568)).ToArray();
            // Race buttons all sit at y = 0, with stage and button number both equal to their
            // level.
            map.raceButtons = Enumerable.Range(1, raceLevels).Select(i => Button("race" + i, GameMode.RACE, i, i, 0)).ToArray();
            // Passing panel as under puts the placeholders for the map's still-empty references
            // inside the sliding panel.
            Placeholders.Fill(map, panel);
            return map;
        }
    }
}
