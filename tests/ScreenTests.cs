/*
 * Drives the game with Play's scripted clicks, slides and waits, then checks LocalDB state, UI
 * labels and the logged "[sound]" lines for the ranking, achievement, option and sound screens.
 * Play.Start returns a directory string; passing it back to Play.Start or Play.Round reopens the
 * same saved data. That is why LocalDB.save comes before a restart whenever a test checks that
 * something persists.
 */
using IceEngine.Patterns;
using UnityEngine;
using Xunit;

/// <summary>Jobs 12-14 and 23: ranking, achievements, options and sounds.</summary>
public class ScreenTests {

    [Fact]
    public void RankingPageListsTheBestTwentyAndTheHudShowsRankZero() {
        string dir = Play.Start();
        // The loop adds 25 scores from 0 to 240 in steps of 10. Only the best twenty survive, so
        // p24 (240) heads the list, p5 (50) ends it, and p0 to p4 are dropped.
        for ( int i = 0; i < 25; i++ ) {
            LocalDB.addScore( "p" + i, i * 10 );
        }
        Assert.Equal( 20, LocalDB.rankList.Count );
        Play.Run( "click rank" );
        Assert.Equal( "1. p24  240", Play.Label( "row0" ) );
        Assert.Equal( "20. p5  50", Play.Label( "row19" ) );
        Play.Run( "click backBtn" );
        Assert.True( Play.Active( "MainMenu" ) );
        LocalDB.save();
        // A round on the saved data should show the top ranked score, 240, as the HUD high score.
        Play.Round( dir );
        Assert.Equal( 240, GameUI.instance.highScore );
    }

    [Fact]
    public void AtStartTheListComesFromTheServerWhenOnlineElseFromSavedData() {
        string dir = Play.Start();
        LocalDB.addScore( "saved", 300 );
        LocalDB.save();
        // The saved data holds 300 and the server holds 500, so the top score shows which source
        // each start used.
        TaltetixRank.Upload( "Scores", new TaltetixRankItem { data = "server", score = 500 }, -1, null, null );
        foreach ( bool online in new[] { false, true } ) {
            Play.Start( dir );
            // The answer is set before the wait so the start-up lookup sees it.
            IceEngine.Utils.NetUtil.answer = online;
            Play.Run( "wait 0.1" );
            Assert.Equal( online ? 500 : 300, LocalDB.rankList[ 0 ].score );
        }
    }

    [Fact]
    public void AchievementsPageTakesTheGoldOfUnlockedOnesAndTheBadgeFalls() {
        Play.Start();
        Play.Run( "click achievement", "click getReward" );
        Assert.Equal( "No reward to take yet.", Play.Label( "hint" ) );
        Assert.Equal( 0, LocalDB.gold );
        // Status 1 marks an achievement as unlocked but unclaimed. The badge then counts two of
        // them.
        LocalDB.saveAchievement( 0, 1 );
        LocalDB.saveAchievement( 4, 1 );
        int reward = LocalDB.achievementsStatusList[ 0 ].gold + LocalDB.achievementsStatusList[ 1 ].gold;
        Play.Run( "click backBtn" );
        Assert.Equal( "2", Play.Label( "Number" ) );
        Play.Run( "click achievement" );
        UILabel row = Play.Find<AchievementDlg>().transform.Find( "List/row0" ).GetComponent<UILabel>();
        Assert.EndsWith( "unlocked", row.text );
        // Claiming moves status from 1 to 2 ("rewarded") and adds the gold.
        Play.Run( "click getReward" );
        Assert.Equal( reward, LocalDB.gold );
        Assert.Equal( 2, LocalDB.getAchievementStatus( 4 ) );
        Assert.True( LocalDB.hasGotAchievement );
        Assert.EndsWith( "rewarded", row.text );
        Play.Run( "click backBtn" );
        // With nothing left to claim, the badge sign is hidden.
        Assert.False( Play.Active( "sign" ) );
    }

    [Fact]
    public void OptionsAreSavedOnConfirmOnlyKeptAcrossStartsAndUsed() {
        string dir = Play.Start();
        // Cancel discards every change, so sound stays on and the gravity sensor stays selected.
        Play.Run( "click option", "click sound", "click control", "slide sensitivity 0.9", "click cancelBtn" );
        Assert.False( LocalDB.soundOff );
        Assert.True( LocalDB.isGravitySensor );
        Play.Run( "click option", "click sound", "click control", "slide sensitivity 0.9", "slide musicVolume 0.2",
            "slide soundVolume 0.3", "click confirmBtn" );
        Play.Start( dir );
        Assert.True( LocalDB.soundOff );
        Assert.False( LocalDB.isGravitySensor );
        Assert.Equal( 0.9f, LocalDB.gravitySensor );
        Assert.Equal( 0.2f, LocalDB.musicVolume );
        Assert.Equal( 0.3f, LocalDB.soundVolume );
        // Sound is now off, so clicking help logs no sound line.
        Assert.DoesNotContain( "[sound]", Play.Run( "click help" ) );
        Play.Round( dir );
        // With the gravity sensor off, the round shows on-screen buttons.
        Assert.True( Play.Active( "leftButton" ) );
    }

    [Fact]
    public void SoundsPlayAtTheSetVolumeLoopUntilStoppedAndNotWhenOff() {
        Play.Start();
        LocalDB.soundVolume = 0.3f;
        LocalDB.musicVolume = 0.7f;
        Facade.Instance.SendNotification( "playSound", "click" );
        Facade.Instance.SendNotification( "playSoundLoop", "run" );
        Facade.Instance.SendNotification( "playBgMusic" );
        string output = Play.Run( "wait 1" );
        Assert.Contains( "[sound] play click at volume 0.3", output );
        Assert.Contains( "[sound] play run (loop) at volume 0.3", output );
        Assert.Contains( "[sound] play bg_music (loop) at volume 0.7", output );
        // The run source is found by clip name so its playing state can be checked directly.
        AudioSource run = System.Array.Find( Resources.FindObjectsOfTypeAll<AudioSource>(), a => a.clip != null && a.clip.name == "run" );
        Assert.True( run.isPlaying );
        Facade.Instance.SendNotification( "stopSound", "run" );
        Assert.Contains( "[sound] stop run", Play.Run() );
        Assert.False( run.isPlaying );
        // With soundOff set, neither play request produces output.
        LocalDB.soundOff = true;
        Facade.Instance.SendNotification( "playSound", "click" );
        Facade.Instance.SendNotification( "playSoundLoop", "run" );
        Assert.DoesNotContain( "play", Play.Run() );
    }
}
