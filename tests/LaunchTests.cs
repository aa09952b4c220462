/*
 * Checks the boot path: maps load, Main loads at 0.1 seconds with a banner ad and the ready
 * screen, and ShowGuideArrow is saved. The ADD_NEW_LOADING_SCREEN cohort and dev mode UI change
 * that path.
 */
using Xunit;

public class LaunchTests
{
    [Fact]
    public void BootLoadsTheMapsThenMainShowsTheReadyScreen()
    {
        string prefs = Launch.Prefs();
        string output = Launch.Run("screen", "--prefs", prefs);

        Assert.Contains("StageManager::LoadMaps", output);
        Assert.Contains("[scene] Main loaded at 0.1", output);
        Assert.Contains("[ad] banner-unit shown", output);
        Assert.Contains("GameController::Start", output);
        // Booting alone records no play day.
        Assert.DoesNotContain("PLAYDAYS", output);
        Assert.Contains("[ready]", output.Screen());
        Assert.Contains("[status] scene=Main state=READY mode=ENDLESS", output.Screen());
        Assert.DoesNotContain("[exception]", output);
        Assert.Contains("ShowGuideArrow\ti\t1", System.IO.File.ReadAllText(prefs));
    }

    [Fact]
    public void TheNewLoadingScreenCohortWaitsFourSecondsAndDevModeUiSkipsTheMaps()
    {
        // This cohort delays the Main load to 4.0 seconds.
        Assert.Contains("[scene] Main loaded at 4.0", Launch.Run("", "--cohort", "ADD_NEW_LOADING_SCREEN"));

        // Dev mode UI reaches the ready screen without loading maps or starting the game
        // controller.
        string ui = Launch.Run("screen", "--devmode", "UI");
        Assert.DoesNotContain("StageManager::LoadMaps", ui);
        Assert.DoesNotContain("GameController::Start", ui);
        Assert.Contains("[ready]", ui.Screen());
    }
}
