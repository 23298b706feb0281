using Xunit;

public class StartTests
{
    [Fact]
    public void NewSaveShowsTheMainMenuAtLevelOneWithNoStars()
    {
        Session.Start();

        string screen = Session.Screen();
        Assert.Contains("LEVEL 1", screen);
        Assert.Contains("[LUCKY WHEEL 0/3] (locked)", screen);
        Assert.Contains("TAP TO PLAY", screen);
    }
}
