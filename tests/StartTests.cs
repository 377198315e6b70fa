using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartAsksConsentOverTheMainMenu()
    {
        using var game = new Game();
        Assert.Contains("[MainMenu] lastLevelId: 0/99 | highscore: 0 | score: 0", game.Screen);
        Assert.Contains("[ConsentDialog] buttons: consentView/acceptButton consentView/denyButton", game.Screen);
        game.Click("ConsentDialog/consentView/acceptButton");
        Assert.DoesNotContain("ConsentDialog", game.Screen);
    }
}
