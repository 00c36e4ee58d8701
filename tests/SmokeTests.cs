using Xunit;

public class SmokeTests {
    [Fact]
    public void MenuStarts() {
        Play.Start();
        Assert.Contains( "play", Play.Run( "click play", "show" ) );
        Play.Start();
        Assert.Contains( "play", Play.Run( "click play", "show" ) );
    }
}
