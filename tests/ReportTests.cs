/*
 * Checks what the game reports outside itself by capturing console text with Play.Printed.
 */
using System.Threading;
using Xunit;

public class ReportTests
{
    [Fact]
    public void AchievementsMetInPlayAreReportedAndPrinted()
    {
        Play.StartLevel();
        // Fighting through to day pushes the score to 10000 or more, which reaches score1.
        string printed = Play.Printed(Play.ToDay);
        Assert.True(Store.Get.Score >= 10000);
        Assert.Contains("GameCenter reportAchievement: score1 100%", printed);
        Assert.Contains("Awarded achievement score1", printed);
        Assert.True(TheGame.achievements[(int)TheGame.AchievementID.score1].awarded);
    }

    [Fact]
    public void KongregateCallsAreMadeToThePage()
    {
        // The capture also covers the start, since the init call is printed there.
        string printed = Play.Printed(() =>
        {
            Play.StartLevel();
            Play.Fight(900);
        });
        Assert.Contains("ExternalEval: if(typeof(kongregateUnitySupport) != 'undefined'){ kongregateUnitySupport.initAPI('TheGame',", printed);
        Assert.Contains("ExternalCall: kongregate.stats.submit(Reached night, 1)", printed);
        Assert.Contains("ExternalCall: kongregate.stats.submit(Highest score, 1000)", printed);
    }

    [Fact]
    public void RemoteSettingsAreFetchedAtStartAndOfflineTheDefaultsStay()
    {
        Play.Start();
        // Waits up to 500 frames, 20 ms apart, for the remote fetch to change the range text; the
        // defaults 2 and 4 stay.
        for (int i = 0; i < 500 && TheGame.adRandomRange == "2 4"; i++)
        {
            Play.Do("frames 1");
            Thread.Sleep(20);
        }
        Assert.Equal("", TheGame.adRandomRange);
        Assert.Equal(2, TheGame.adRangeMin);
        Assert.Equal(4, TheGame.adRangeMax);
        Assert.Equal("", TheGame.promoCode);
        Assert.Equal("", TheGame.lastPlayerID);
    }
}
