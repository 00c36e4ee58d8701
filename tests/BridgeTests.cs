/*
 * Drives the Android-side bridges from the game's wrapper classes and checks what reaches the SDK
 * classes, which record each call in a list. The ad bridge and Google Play wrapper are used
 * directly after a fresh start, and the free-gold credit is sent the way the Android side would
 * send it, after a full round and a return to the menu.
 */
using System;
using Xunit;
using GooglePlaySdk = com.taltetix.google.TaltetixGooglePlay;

/// <summary>Jobs 21-22 and the free-gold credit: the bridges to the Android side.</summary>
public class BridgeTests {

    [Fact]
    public void AdBridgeReachesTheSdkAndReadsLanguageCountryAndDevice() {
        Play.Start();
        TaltetixAd ad = TaltetixAd.Instance;
        ad.CloseBannerAd();
        ad.CloseBannerAd( true );
        ad.DestroyAds();
        ad.StartAds();
        ad.StopAds();
        ad.ShowTaltetixContinueAds();
        ad.OnResume();
        ad.OnPause();
        ad.GetLangCode();
        ad.GetCountryCode();
        ad.GetUniqueIdentifier();
        // Starting the menu already logs ad calls, so only the last eleven entries are compared;
        // each call shows up once, in call order, and CloseBannerAd(true) is logged with its
        // argument.
        Assert.Equal( new[] { "CloseBannerAd", "CloseBannerAd true", "DestroyAds", "StartAds", "StopAds", "ShowTaltetixContinueAds", "OnResume", "OnPause",
            "GetLangCode", "GetCountryCode", "GetUniqueIdentifier" }, Play.Ad.GetRange( Play.Ad.Count - 11, 11 ) );
    }

    [Fact]
    public void GooglePlayCallbacksFireOnceAndCloudSlotsGiveBackWhatWasSaved() {
        Play.Start();
        TaltetixGooglePlay play = TaltetixGooglePlay.Instance;
        int ok = 0;
        string failed = null, loaded = null;
        // Before any sign-in, signOut goes to the failure callback with an error text and leaves
        // ok at 0.
        play.signOut( () => ok++, e => failed = e );
        Assert.StartsWith( "error", failed );
        play.signIn( () => ok++ );
        play.signIn( () => ok += 10 );
        // Each success callback runs exactly once: 1 from the first sign-in plus 10 from the
        // second gives 11.
        Assert.Equal( 11, ok );
        Assert.True( play.hasAuthorised() );
        play.signOut( () => ok += 100 );
        // The successful sign-out adds 100, so 111 shows that neither earlier callback ran again.
        Assert.Equal( 111, ok );

        failed = null;
        // A slot that was never saved gives an error to the failure callback and never calls the
        // data callback.
        play.loadFromCloud( 2, d => loaded = d, e => failed = e );
        Assert.Null( loaded );
        Assert.NotNull( failed );
        play.saveToCloud( 2, "coins=5" );
        play.loadFromCloud( 2, d => loaded = d );
        Assert.Equal( "coins=5", loaded );

        play.submitScore( "best", 42 );
        play.unlockAchievement( "a1" );
        play.showLeaderBoards( "best" );
        play.showAllLeaderBoards();
        play.showAchievements();
        // The alias names the SDK-side class, whose call log gets one entry per wrapper call with
        // its arguments.
        Assert.Equal( new[] { "submitScore best 42", "unlockAchievement a1", "showLeaderBoards best", "showAllLeaderBoards", "showAchievements" },
            GooglePlaySdk.calls.GetRange( GooglePlaySdk.calls.Count - 5, 5 ) );
    }

    [Fact]
    public void OfferWallGoldIsCreditedOnceAfterARound() {
        Play.Round();
        Play.Run( "key Escape", "click home", "wait 0.1" );
        // Escape pauses the round and home loads the menu; the credit is sent only once the menu
        // is up.
        Assert.Equal( "Menu", UnityEngine.Application.loadedLevelName );
        int gold = LocalDB.gold;
        // Sent as a message to the listener object, as the Android side would send it; the amount
        // arrives as text.
        com.unity3d.player.UnityPlayer.UnitySendMessage( "TaltetixListener", "OnGetFreeGoldSuccess", "50" );
        Assert.Equal( gold + 50, LocalDB.gold );
    }
}
