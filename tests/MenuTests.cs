/*
 * Walks the menu scene through console commands: the start-up ads and button slide-in, each
 * button's page, the help and rate pages, the exit popup, the play button's pulse, the popup
 * animation and the hand hint. Most checks restart from fresh statics so that a page left open by
 * one click cannot hide the button needed for the next.
 */
using UnityEngine;
using Xunit;

/// <summary>Jobs 1-3, 15-17: the menu, the help page, the popups and the hand hint.</summary>
public class MenuTests {

    [Fact]
    public void MenuStartShowsAdsSlidesButtonsInAndPointsAtAchievementsOnFirstRun() {
        string dir = Play.Start();
        Assert.Contains( "ShowAd gamestart", Play.Ad );
        // The banner call is logged with its argument 8.
        Assert.Contains( "ShowBannerAd 8", Play.Ad );
        Transform play = Play.Find<Transform>( "play" );
        // The play button starts off screen to the right and reaches x 0 within 0.6 s, already
        // scaled above 1 by its pulse.
        Assert.True( play.localPosition.x > 1000 );
        Play.Run( "wait 0.6" );
        Assert.Equal( 0, play.localPosition.x, 1 );
        Assert.True( play.localScale.x > 1 );
        Assert.True( Play.Active( "HandDlg" ) );
        Assert.StartsWith( "See all the achievements", Play.Label( "content" ) );
        // With no unlocked achievements the sign badge stays hidden.
        Assert.False( Play.Active( "sign" ) );

        LocalDB.saveAchievement( 4, 1 );
        LocalDB.hasClickedAchievementDlg = true;
        LocalDB.save();
        // Same data folder, so the saved achievement and the click on the hint are read back at
        // start.
        Play.Start( dir );
        Assert.False( Play.Active( "HandDlg" ) );
        Assert.True( Play.Active( "sign" ) );
        // The badge shows the count of status-1 achievements, here 1.
        Assert.Equal( "1", Play.Label( "Number" ) );
    }

    [Fact]
    public void MenuButtonsOpenTheirPages() {
        Play.Start();
        Play.Run( "click more", "click freeCoin", "click help" );
        Assert.Contains( "ShowMoreGame", Play.Ad );
        Assert.Contains( "ShowFreeCoin", Play.Ad );
        Assert.True( Play.Active( "HelpDlg" ) );
        Assert.False( Play.Active( "MainMenu" ) );

        Play.Start();
        Play.Run( "click rank" );
        Assert.True( Play.Active( "RankDlg" ) );
        Play.Start();
        Play.Run( "click play" );
        Assert.True( Play.Active( "SelectCarDlg" ) );

        Play.Start();
        Play.Run( "click option" );
        // Options opens over the menu rather than replacing it and turns off the play button's
        // collider.
        Assert.True( Play.Active( "OptionDlg" ) && Play.Active( "MainMenu" ) );
        Assert.False( Play.Find<BoxCollider>( "play" ).enabled );

        Play.Start();
        Play.Run( "click achievement" );
        Assert.True( Play.Active( "AchievementDlg" ) );
        Assert.False( Play.Active( "HandDlg" ) );
        // Clicking achievement hides the hint and records the click.
        Assert.True( LocalDB.hasClickedAchievementDlg );

        // Both keys open the exit popup from a fresh menu.
        foreach ( string key in new[] { "Escape", "Home" } ) {
            Play.Start();
            Play.Run( "key " + key );
            Assert.True( Play.Active( "ExitDlg" ) );
        }
    }

    [Fact]
    public void HelpPageGoesBackRatesAndShowsMoreGames() {
        Play.Start();
        Play.Run( "click help", "click Box", "click rate" );
        Assert.Contains( "ShowMoreGame", Play.Ad );
        Assert.True( Play.Active( "RateDlg" ) );
        // The rate popup disables the back button behind it; the cancel click gives the button
        // back before back is clicked.
        Assert.False( Play.Find<BoxCollider>( "backBtn" ).enabled );
        Play.Run( "click cancelBtn", "click backBtn" );
        Assert.False( Play.Active( "RateDlg" ) || Play.Active( "HelpDlg" ) );
        Assert.True( Play.Active( "MainMenu" ) );
    }

    [Fact]
    public void PlayButtonKeepsItsFullPulseAfterReturnsToTheMenu() {
        Play.Start();
        // Going to help and to the moto page and back twice must not leave the pulse shortened.
        Play.Run( "wait 0.3", "click help", "click backBtn", "wait 0.2", "click play", "click backBtn" );
        Transform play = Play.Find<Transform>( "play" );
        float min = 2, max = 0;
        // 70 samples 0.02 s apart cover 1.4 s, enough for the scale to pass its low of 1 and its
        // high of 1.05.
        for ( int i = 0; i < 70; ++i ) {
            Play.Run( "wait 0.02" );
            min = Mathf.Min( min, play.localScale.x );
            max = Mathf.Max( max, play.localScale.x );
        }
        Assert.Equal( 1, min, 2 );
        Assert.Equal( 1.05f, max, 2 );
    }

    [Fact]
    public void ExitQuitsAndSavesRateOpensTheStoreCancelCloses() {
        string dir = Play.Start();
        Play.Run( "key Escape", "click cancelBtn" );
        Assert.Contains( "ShowTaltetixExitAds", Play.Ad );
        // Cancel closes the exit popup without quitting and turns the play collider back on.
        Assert.False( Engine.quitRequested || Play.Active( "ExitDlg" ) );
        Assert.True( Play.Find<BoxCollider>( "play" ).enabled );
        Play.Run( "key Escape", "click confirmBtn" );
        Assert.True( Engine.quitRequested );
        // Confirming quits and saves, and the save shows up as prefs.json in the data folder.
        Assert.True( System.IO.File.Exists( System.IO.Path.Combine( dir, "prefs.json" ) ) );

        Play.Start();
        // Run returns everything printed since the previous Run, so the store link shows up in
        // this call's output.
        Assert.Contains( "[app] open url market://", Play.Run( "click help", "click rate", "click confirmBtn" ) );
    }

    [Fact]
    public void PopupOpensAnimatedAndGivesTheScreenBehindBack() {
        Play.Start();
        MessageDlg message = Play.Find<MessageDlg>();
        GameObject menu = Play.Find<MainMenu>().gameObject;
        // Showing the popup over the menu disables the menu's colliders at once.
        message.Show( menu );
        UIPanel panel = message.transform.Find( "Panel" ).GetComponent<UIPanel>();
        Transform up = message.transform.Find( "Bounds/Up" );
        Assert.Equal( 0, panel.alpha );
        // The popup starts fully transparent with Up at y 0; after 0.7 s it is opaque and Up has
        // moved to 150.
        Assert.Equal( 0, up.localPosition.y, 1 );
        Assert.False( Play.Find<BoxCollider>( "help" ).enabled );
        Play.Run( "wait 0.7" );
        Assert.Equal( 1, panel.alpha, 2 );
        Assert.Equal( 150, up.localPosition.y, 1 );
        Play.Run( "click confirmBtn" );
        Assert.False( Play.Active( "MessageDlg" ) );
        // Confirm hides the popup and re-enables the menu's help button.
        Assert.True( Play.Find<BoxCollider>( "help" ).enabled );
    }

    [Fact]
    public void HandHintTextAndPositionPerIdClampedAndMirroredForUpgrade() {
        Play.Start();
        HandDlg hand = Play.Find<HandDlg>();
        Transform pointer = hand.transform.Find( "pointerContainer" );
        // Positions is a static table, so the test can set where a hint id lands before showing
        // it.
        HandDlg.Positions[ HandDlg.UPGRADE_MOTO ] = new Vector3( 10, 20, 0 );
        hand.Show( HandDlg.UPGRADE_MOTO );
        Assert.Equal( "Upgrade the moto", Play.Label( "content" ) );
        // The upgrade hint turns the pointer 180 degrees around y and places the dialog by its
        // local position.
        Assert.Equal( 180, pointer.eulerAngles.y );
        Assert.Equal( new Vector3( 10, 20, 0 ), hand.transform.localPosition );
        // Ids 9 and -3 are expected to show the last and first hint texts, and id 9 turns the
        // pointer back to 0.
        hand.Show( 9 );
        Assert.Equal( "Buy this better moto", Play.Label( "content" ) );
        Assert.Equal( 0, pointer.eulerAngles.y );
        hand.Show( -3 );
        Assert.StartsWith( "See all", Play.Label( "content" ) );
        HandDlg.Positions[ HandDlg.ATTACKING_MOTO ] = new Vector3( 5, 6, 0 );
        hand.Show( HandDlg.ATTACKING_MOTO );
        // The attacking-moto hint is placed by world position rather than local position.
        Assert.Equal( new Vector3( 5, 6, 0 ), hand.transform.position );
    }
}
