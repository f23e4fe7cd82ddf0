using Xunit;

public class SmokeTests
{
    [Fact]
    public void StartsIntoTheBattle()
    {
        Play.ToMain();
        Assert.Equal("20/20", Play.Text("Main/Hud/MonsterHP"));
        Play.NoErrors();
    }
}
