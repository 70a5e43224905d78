using Xunit;

public class StartTests
{
    [Fact]
    public void LoginReachesTheTown()
    {
        using (GameRun run = GameRun.InTown())
        {
            Assert.Contains("label_Money: 1,000", run.Screen);
        }
    }
}
