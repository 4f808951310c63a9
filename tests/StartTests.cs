using Xunit;

public class StartTests
{
    [Fact]
    public void NewPlayerGetsCactusTownUnderTheTutorialAndResumesFromTheSave()
    {
        using (var s = new Session())
        {
            string first = s.Do("show");
            Assert.Contains("== TutFocus ==", first);
            Assert.Contains("Bit City Basics", first);
            Assert.Contains("Cactus Town", first);
            Assert.Contains("coins 2,000", first);
            Assert.Contains("Buy Land!", first);
            Assert.Contains("Buying Lots", s.Do("click closeButton", "show"));
            s.Restart();
            Assert.Contains("Buying Lots", s.Do("show"));
            Assert.DoesNotContain("Exception", s.Log);
        }
    }
}
