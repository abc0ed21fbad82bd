using Xunit;

public class StartTests
{
    [Fact]
    public void Boot_PlaysLogoThenLoadsTitleAndOpening()
    {
        using var game = new TestGame();
        game.Run("wait 5");
        Assert.Contains("scenes: Boot", game.Screen);
        Assert.Contains("[Screen] video", game.Screen);

        game.Run("wait 900");
        Assert.Contains("[scene] loaded Title (Single)", game.Log.ToString());
        Assert.Contains("[scene] loaded Opening (Additive)", game.Log.ToString());
    }
}
