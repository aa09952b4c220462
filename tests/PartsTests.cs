/*
 * Each test adds one component with `add`, optionally setting fields as name=value, and reads the
 * object tree that screen prints after timed waits. It may instead call StageManager's
 * track-building methods and probe the result. Inactive objects are marked (inactive) in screen
 * output.
 */
using Xunit;

/// <summary>
/// The parts that are used on their own, dropped on an object with `add`, and the
/// track builder.
/// </summary>
public class PartsTests
{
    [Fact]
    public void AnObjectPoolHandsOutItsItemsAndTakesThemBackHidden()
    {
        // A pool of 2 Coins places both at x = -1000. Three pops each return Coin, the coin pushed
        // back is inactive, and after HideAll a coin is still inactive.
        string output = Launch.Run("add ObjectPool poolCount=2 poolItemName=Coin; call ObjectPool.Initialize ObjectPool; wait 0.2; screen; " +
            "call ObjectPool.PopFromPool; call ObjectPool.PopFromPool; call ObjectPool.PopFromPool; call ObjectPool.PushToPool Coin; screen; call ObjectPool.HideAll; screen");

        Assert.Equal(2, output.Screen(0).Split("[added] Coin pos=(-1000, 0, 0)").Length - 1);
        Assert.Equal(3, output.Split("=> Coin").Length - 1);
        Assert.Contains("Coin (inactive)", output.Screen(1));
        Assert.Contains("Coin (inactive)", output.Screen(2));
    }

    [Fact]
    public void WithPreShowNewPoolItemsAreHiddenAfterATenthOfASecond()
    {
        // After SetSkin 2 a new coin is visible at 0.05 seconds and inactive by 0.15 seconds.
        string output = Launch.Run("call SkinManager.SetSkin 2; add ObjectPool poolCount=1 poolItemName=Coin; call ObjectPool.Initialize ObjectPool; " +
            "wait 0.05; screen; wait 0.1; screen");

        Assert.Contains("[added] Coin pos", output.Screen(0));
        Assert.Contains("[added] Coin (inactive)", output.Screen(1));
    }

    [Fact]
    public void AnObstacleReplacesItsBallOffsetByItsWidthAndSweepsAcross()
    {
        // With widthPosition 1 and MoveWidth 2 the spawned prefab starts at x = 2, is at -2 a
        // second later and back at 2 after another. No ball object remains.
        string output = Launch.Run("add ObstacleLR widthPosition=1 MoveWidth=2; wait 0.02; screen; wait 1; screen; wait 1; screen");

        Assert.Contains("[added] prefab(Clone) pos=(2, 0, 0)", output.Screen(0));
        Assert.Contains("[added] prefab(Clone) pos=(-2, 0, 0)", output.Screen(1));
        Assert.Contains("[added] prefab(Clone) pos=(2, 0, 0)", output.Screen(2));
        Assert.DoesNotContain("[added] ball", output.Screen(0));
    }

    [Fact]
    public void SequencesMovesTurnsAndScalesItsTargetOverFourYoyoLoops()
    {
        // Checkpoints at 1.02, 2.02, 3.02 and 8.02 seconds: (2, 2, 0) turned 135 degrees, then (4,
        // 2, 0) with y scaled to 0.2, then back. After the loops the target is at the origin with
        // no rotation.
        string output = Launch.Run("add Sequences; wait 1.02; screen; wait 1; screen; wait 1; screen; wait 5; screen");

        Assert.Contains("target pos=(2, 2, 0) rot=(0, 135, 0) scale=(1, 1, 1)", output.Screen(0));
        Assert.Contains("target pos=(4, 2, 0) rot=(0, 135, 0) scale=(1, 0.2, 1)", output.Screen(1));
        Assert.Contains("target pos=(2, 2, 0) rot=(0, 135, 0) scale=(1, 1, 1)", output.Screen(2));
        Assert.Contains("target pos=(0, 0, 0) rot=(0, 0, 0) scale=(1, 1, 1)", output.Screen(3));
    }

    [Fact]
    public void CombineSubMeshMakesOneMeshWithOneSubMeshPerInput()
    {
        // The combined mesh has 6 vertices and 2 sub-meshes, one per input mesh.
        string output = Launch.Run("add CombineSubMesh MeshFilter; call CombineSubMesh.Combine; screen");

        Assert.Contains("[added] CombineSubMesh pos=(0, 0, 0) rot=(0, 0, 0) scale=(1, 1, 1) mesh=Mesh (6 vertices, 2 sub-meshes)", output.Screen());
    }

    [Fact]
    public void TheUmengExampleStartsAnalyticsWithItsKeyAndDebugLogging()
    {
        // Within 0.1 seconds the component starts analytics with the app key and channel shown and
        // turns logging on.
        string output = Launch.Run("add UmengGameExample; wait 0.1");

        Assert.Contains("[Umeng] started with app key YOUR_UMENG_APP_KEY on channel umeng", output);
        Assert.Contains("[Umeng] log enabled: True", output);
    }

    [Fact]
    public void TheTrackBuilderChainsSegmentsAndKeepsItsLists()
    {
        // Map 1 has a next map and map 2 has none; GetNextMap 1 returns a Gate1_1_ name and
        // GetNextMap 0 returns OriginNormal. PushMinimap moves OriginTest under minimaps, and
        // SetOriginNormal leaves OriginNormal active.
        string output = Launch.Run("call StageManager.IsExistNextMap 1; call StageManager.IsExistNextMap 2; call StageManager.GetNextMap 1; " +
            "call StageManager.HideMapsList; call StageManager.InitMinimap; call StageManager.ShowMapsList; call StageManager.PushMinimap OriginTest; " +
            "call StageManager.SetOriginAnimation; call StageManager.GetNextMap 0; call StageManager.SetOriginNormal", false,
            new[] { "OriginTest/Transform.parent", "OriginNormal/GameObject.activeSelf" });

        Assert.Contains("IsExistNextMap 1\n=> True\n> call StageManager.IsExistNextMap 2\n=> False", output);
        Assert.Contains("GetNextMap 1\n=> Gate1_1_", output);
        Assert.Contains("GetNextMap 0\n=> OriginNormal", output);
        Assert.Contains("[probe] OriginTest/Transform.parent = minimaps", output);
        Assert.Contains("[probe] OriginNormal/GameObject.activeSelf = True", output);
        Assert.DoesNotContain("[exception]", output);
    }

    [Fact]
    public void TheAnimatedOriginIsTheTrackStartInTheUiSkinCohort()
    {
        // In CHANGE_UI_SKIN the track starts at OriginTest and OriginNormal is inactive.
        string output = Launch.Run("call StageManager.GetNextMap 0", false, new[] { "OriginNormal/GameObject.activeSelf" }, "--cohort", "CHANGE_UI_SKIN");

        Assert.Contains("=> OriginTest", output);
        Assert.Contains("[probe] OriginNormal/GameObject.activeSelf = False", output);
    }
}
