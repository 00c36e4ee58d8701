/*
 * Checks the moto page from the menu: buying a moto without enough gold shows the shortfall popup
 * and the free-coin offer, buying with enough gold charges once and keeps the moto across
 * restarts, and go passes through the loading popup into the round.
 */
using UnityEngine;
using Xunit;

/// <summary>Job 4: the moto page, its prices and shortfall, and the way into the round.</summary>
public class MotoPageTests {

    [Fact]
    public void ShortOfGoldShowsTheShortfallThenBuyingUnlocksAndKeepsTheMoto() {
        string dir = Play.Start();
        LocalDB.gold = 500;
        Play.Run( "click play", "click right", "click buy" );
        Assert.Equal( "Moto 2", Play.Label( "name" ) );
        Assert.True( Play.Active( "NotEnoughGoldDlg" ) );
        // The shortfall is the second moto's price minus the 500 held, shown as text.
        Assert.Equal( ( Global.CAR_PRICES[ 1 ] - 500 ).ToString(), Play.Label( "shortGold" ) );
        Play.Run( "click confirmBtn" );
        Assert.Contains( "ShowFreeCoin", Play.Ad );
        Assert.True( Play.Find<BoxCollider>( "buy" ).enabled );

        LocalDB.gold = Global.CAR_PRICES[ 1 ] + 7;
        Play.Run( "click buy" );
        // Price plus 7 leaves 7 after the purchase; a second buy on an owned moto charges nothing.
        Assert.Equal( 7, LocalDB.gold );
        Assert.False( Play.Active( "lock" ) );
        Play.Run( "click buy" );
        Assert.Equal( 7, LocalDB.gold );

        Play.Start( dir );
        // After a restart from the same folder the bought moto is still unlocked.
        Assert.Equal( 3, LocalDB.unlockCar );
        Play.Run( "click play", "click left", "click go" );
        Assert.Equal( "Menu", Application.loadedLevelName );
        Play.Run( "click left", "click go" );
        Assert.Equal( 1, LocalDB.selectCar );
        Assert.Equal( "Game", Application.loadedLevelName );
    }

    [Fact]
    public void GoShowsTheLoadingPopupThenTheRoundLoads() {
        Play.Start();
        Play.Run( "click play" );
        // Clicking directly runs no engine step, so the loading popup can be seen before the next
        // step loads the round.
        UICamera.Click( Play.Find<BoxCollider>( "go" ).gameObject );
        Assert.True( Play.Active( "Loading" ) );
        Engine.Step();
        Assert.Equal( "Game", Application.loadedLevelName );
    }
}
