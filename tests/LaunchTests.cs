using Xunit;

public class LaunchTests
{
    [Fact]
    public void BootLoadsTheMapsThenMainShowsTheReadyScreen()
    {
        string output = Launch.Run("screen");

        Assert.Contains("StageManager::LoadMaps", output);
        Assert.Contains("[ad] banner-unit shown", output);
        string screen = output.After("> screen");
        Assert.Contains("[ready]", screen);
        Assert.Contains("[status] scene=Main state=READY mode=ENDLESS", screen);
        Assert.DoesNotContain("[exception]", output);
    }
}
