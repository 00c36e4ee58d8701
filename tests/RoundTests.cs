/*
 * Plays rounds through console commands and direct changes to game state: the countdown and start,
 * steering, nitro and the score multiplier, items and props on the road, throws at NPC motos,
 * combos, restarts, pause, the over page and pooled effects. Most tests begin with Play.Round,
 * which leaves a running round on a cleared road, then use Place, AimAtMoto and Ride to set up one
 * event at a time and read back the statics of Game, Global and LocalDB.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>Jobs 5-11 and 18: the round, from the countdown to the over page.</summary>
public class RoundTests {

    /// <summary>
    /// Read anew at each use; a value stored in a local is a snapshot.
    /// </summary>
    static Vector3 Rider { get { return Game.mycar_transform.position; } }

    /// <summary>A prop in the hand and an NPC moto ahead (30 by default) in the rider's line.</summary>
    static NpcCar AimAtMoto( int prop, float ahead = 30 ) {
        // The prop is placed in the rider's path so the pick-up fills the hand.
        Play.Place( prop );
        // 0.2 s picks up the prop and gives the spawner time to put an NPC moto on the road.
        Play.Run( "wait 0.2" );
        NpcCar npc = Array.Find( Resources.FindObjectsOfTypeAll<NpcCar>(), c => c.gameObject.active );
        // Moves the first active NPC into the rider's lane, keeping its height.
        npc.transform.position = new Vector3( Rider.x, npc.transform.position.y, Rider.z + ahead );
        // One short step lets the game see the moto in line and enter the sighting state.
        Play.Run( "wait 0.05" );
        return npc;
    }

    [Fact]
    public void RoundStartsWithTheCountdownAndATapStartsTheRunAndTheMusic() {
        Play.Start();
        Play.Run( "click play", "click go", "wait 0.1" );
        // The countdown does not start by itself: the score is 0 and the nitro slider full.
        Assert.Equal( Game.ST_COUNTDOWN, Game.Instance.state );
        Assert.Equal( "0", Play.Label( "ScoreTxt" ) );
        Assert.Equal( 1, Play.Find<UISlider>( "NitrogenIconSlider" ).sliderValue );
        float z = Rider.z;
        Play.Run( "tap", "wait 2" );
        Assert.Equal( Game.ST_DEMO, Game.Instance.state );
        // After one tap and two seconds the demo run is moving but the countdown display is still
        // up; only a second tap starts the run and the looping music.
        Assert.True( Rider.z > z );
        Assert.True( Play.Active( "CountDownShow" ) );
        string output = Play.Run( "tap" );
        Assert.Equal( Game.ST_RUN, Game.Instance.state );
        Assert.Contains( "play bg_music (loop)", output );
        Assert.False( Play.Active( "CountDownShow" ) );
    }

    [Fact]
    public void TiltSteersBloodGrowsNearTheEdgeAndPastItTheRiderCrashes() {
        Play.Round();
        Play.Run( "tilt 0.4", "wait 0.25" );
        float x = Rider.x;
        // Tilt 0.4 for 0.25 s is expected to move the rider between 0.5 and 3.5 to the side.
        Assert.True( x > 0.5f && x < 3.5f );
        Assert.False( Play.Active( "BloodEffect" ) );
        // Steps in 0.02 s increments until the rider passes x 4, where the blood effect appears.
        while ( Rider.x < 4 ) {
            Play.Run( "wait 0.02" );
        }
        Assert.True( Play.Active( "BloodEffect" ) );
        // The edge effect fades in with distance from the edge at 5.5: at x 4.5 the alpha is 1.2 -
        // 1/2 = 0.7.
        Assert.Equal( 1.2f - ( 5.5f - Rider.x ) / 2, Play.Find<UISprite>( "left" ).alpha, 3 );
        Play.Run( "wait 0.5" );
        // Holding the tilt carries the rider past the edge into the crash state, and 0.6 s later
        // into the over state.
        Assert.Equal( Game.ST_AFTER_COLLIDE, Game.Instance.state );
        Play.Run( "wait 0.6" );
        Assert.Equal( Game.ST_OVER, Game.Instance.state );
    }

    [Fact]
    public void SteeringButtonsMoveTheRiderWhenTiltIsOff() {
        Play.Start();
        // Set before entering the round, so the round starts with steering buttons instead of
        // tilt.
        LocalDB.isGravitySensor = false;
        Play.Run( "click play", "click go", "wait 2", "tap", "wait 0.05" );
        Play.ClearRoad();
        Assert.True( Play.Active( "leftButton" ) );
        Play.Run( "steer left", "wait 0.3", "release" );
        Assert.True( Rider.x < -0.5f );
    }

    [Fact]
    public void NitroSpeedsUpBurnsGasSetsTheMultiplierAndReleasingSlowsBack() {
        Game game = Play.Round();
        float cap = game.NitrogenTimeCap;
        // Holding nitro starts the looping run sound, and Run's returned output shows it.
        Assert.Contains( "[sound] play run (loop)", Play.Run( "hold" ) );
        Play.Ride( 2 );
        Assert.True( Game.moveSpeed.z > 45, "speed " + Game.moveSpeed.z );
        // Two seconds of nitro burns more than 1.5 s of the tank, and the slider shows the
        // remaining fraction.
        Assert.True( game.nitrogenTime < cap - 1.5f );
        Assert.True( Play.Active( "SpeedLine" ) && Play.Active( "gas1" ) );
        Assert.Equal( game.nitrogenTime / cap, Play.Find<UISlider>( "NitrogenIconSlider" ).sliderValue, 2 );
        // One multiplier step per SCORE_MULTI_STEP of speed above the start speed, truncated: 2.5
        // steps above gives 2.
        int factor = (int)( ( Game.moveSpeed.z - Global.START_CAR_SPEED.z ) / Global.SCORE_MULTI_STEP[ 0 ] );
        Assert.Equal( factor, Global.m_scoreMultiFactor );
        // The ScoreTimes frames run backwards, so a factor of 2 shows frame 8.
        Assert.Equal( 10 - factor, Play.Find<UISpriteAnimation>( "ScoreTimes" ).currentFrame );
        Assert.Equal( factor, GameUI.instance.scoreTimes );
        Assert.Contains( "[sound] stop run", Play.Run( "release" ) );
        // 2.5 s after release the speed is back at the start value and the nitro visuals are off.
        Play.Ride( 2.5f );
        Assert.Equal( Global.START_CAR_SPEED.z, Game.moveSpeed.z );
        Assert.False( Play.Active( "SpeedLine" ) || Play.Active( "gas1" ) );
    }

    [Fact]
    public void ObstaclesKillHeadOnKnockAsideOtherwiseAndCliffsKill() {
        Play.Round();
        // An obstacle 1.2 to the side is a glancing hit: the round goes on, the obstacle gets a
        // Rigidbody and the rider is pushed backwards.
        Item glancing = Play.Place( Item.OBSTACLE, 1.2f );
        Play.Run( "wait 0.05" );
        Assert.Equal( Game.ST_RUN, Game.Instance.state );
        Assert.NotNull( glancing.GetComponent<Rigidbody>() );
        Assert.True( Game.mycar_transform.GetComponent<Rigidbody>().velocity.z < 0 );

        // Straight ahead the same obstacle ends the run.
        Play.Place( Item.OBSTACLE );
        Play.Run( "wait 0.05" );
        Assert.Equal( Game.ST_AFTER_COLLIDE, Game.Instance.state );

        Play.Round();
        // A cliff kills even 1 unit to the side.
        Play.Place( Item.OBSTACLE_CLIFF, 1 );
        Play.Run( "wait 0.05" );
        Assert.Equal( Game.ST_AFTER_COLLIDE, Game.Instance.state );
    }

    [Fact]
    public void NitroRefillsSixTenthsOfTheCapClampedAndPropsGoInTheHand() {
        Game game = Play.Round();
        float cap = game.NitrogenTimeCap;
        // Starting below zero shows that a refill adds 0.6 of the cap to 0, not to -0.5.
        game.nitrogenTime = -0.5f;
        Play.Place( Item.NITRO );
        Play.Run( "wait 0.05" );
        Assert.Equal( cap * 0.6f, game.nitrogenTime, 2 );
        // A second refill would reach 1.2 of the cap and is clamped to the cap.
        Play.Place( Item.NITRO );
        Play.Run( "wait 0.05" );
        Assert.Equal( cap, game.nitrogenTime );

        Play.Place( Item.KNIFE );
        Play.Run( "wait 0.05" );
        Assert.Equal( Item.KNIFE, Global.propsType );
        Assert.Equal( Game.RACER_STATE.HADPROPS, game.racerStateInRun );
        Assert.True( Play.Active( "Knife" ) );
        // Picking up a second prop replaces the first in the hand.
        Play.Place( Item.BOTTLE );
        Play.Run( "wait 0.05" );
        Assert.Equal( Item.BOTTLE, Global.propsType );
        Assert.True( Play.Active( "Bottle" ) && !Play.Active( "Knife" ) );
    }

    [Fact]
    public void CoinsFlyToTheHudAndAddGoldOrTurnIntoWhatIsThenPickedUp() {
        Game game = Play.Round();
        bool sawCoin = false, sawChange = false;
        // A coin may turn into another item when picked up, so the test places coins up to 30
        // times until both outcomes have been seen.
        for ( int i = 0; i < 30 && !( sawCoin && sawChange ); i++ ) {
            // Empties the hand and the tank before each try so a change into nitro or a prop can
            // be detected.
            Global.propsType = -1;
            game.racerStateInRun = Game.RACER_STATE.NOPROPS;
            game.nitrogenTime = 0;
            int gold = LocalDB.gold, cap = game.CoinCap;
            Item coin = Play.Place( Item.COIN );
            Play.Run( "wait 0.02" );
            // Type is read after pick-up: a coin that stayed a coin hides at once and adds CoinCap
            // gold after its 1.2 s flight to the HUD.
            if ( coin.Type == Item.COIN ) {
                sawCoin = true;
                Assert.False( coin.gameObject.active );
                Play.Run( "wait 1.2" );
                Assert.Equal( gold + cap, LocalDB.gold );
            } else {
                sawChange = true;
                // A coin that changed stays on the road as its new item and is picked up on the
                // next step.
                Assert.Contains( coin, GameScene.Instance.list_items );
                Play.Run( "wait 0.02" );
                Assert.False( coin.gameObject.active );
                Assert.True( coin.Type == Item.NITRO ? game.nitrogenTime > 0 : Global.propsType == coin.Type );
            }
            Play.ClearRoad();
        }
        Assert.True( sawCoin && sawChange );
    }

    [Fact]
    public void APropThrownAtAMotoInLineSinksAndDarkensItAndCountsTheKill() {
        Game game = Play.Round();
        NpcCar npc = AimAtMoto( Item.KNIFE );
        // In line with a knife in hand the rider enters sighting, the sight follows the NPC and
        // the throw hint shows.
        Assert.Equal( Game.RACER_STATE.SIGHTING, game.racerStateInRun );
        Assert.Same( npc.transform, Game.sight.MoveTarget );
        Assert.Equal( "Throw to the NPCMoto in a line", Play.Label( "content" ) );
        Assert.True( Play.Active( "HandDlg" ) );
        float y = npc.transform.position.y, score = Global.m_score;
        int scoreCap = game.ScoreCap;
        // A tap throws; after two seconds the hand is empty and the kill is counted.
        Play.Run( "tap" );
        Assert.Equal( Game.RACER_STATE.ATTACKING, game.racerStateInRun );
        Assert.False( Play.Active( "HandDlg" ) );
        Play.Run( "wait 2" );
        Assert.Equal( Game.RACER_STATE.NOPROPS, game.racerStateInRun );
        Assert.Equal( 1, LocalDB.destroyMotoNum );
        Assert.True( npc.IsCollider );
        // The hit moto sinks 6 units and its own material switches to the alpha-blend shader.
        Assert.Equal( y - 6, npc.transform.position.y, 1 );
        Assert.Equal( "iPhone/AlphaBlend_Color", npc.renderer.materials[ 0 ].shader.name );
        // The kill scores at least ScoreCap on top of the running score and unlocks achievement 0,
        // and the round goes on.
        Assert.True( Global.m_score >= score + scoreCap );
        Assert.Equal( 1, LocalDB.getAchievementStatus( 0 ) );
        Assert.Equal( Game.ST_RUN, game.state );
    }

    [Fact]
    public void AThrowAtACloseMotoEndsAndScoresThoughTheSinkingMotoFallsBehind() {
        Game game = Play.Round();
        // At 10 ahead the moto falls behind the rider while sinking; the throw still ends, scores
        // and deactivates it.
        NpcCar npc = AimAtMoto( Item.KNIFE, 10 );
        float score = Global.m_score;
        Play.Run( "tap", "wait 2" );
        Assert.Equal( Game.RACER_STATE.NOPROPS, game.racerStateInRun );
        Assert.True( Global.m_score >= score + game.ScoreCap );
        Assert.False( npc.gameObject.active );
    }

    [Fact]
    public void AMotoAheadKillsOnContactAndMoreRideAheadWithDistance() {
        Play.Round();
        Play.Run( "wait 0.2" );
        // At 3500 distance the limit on NPC motos is expected to rise to 7.
        Global.m_distance = 3500;
        Play.Run( "wait 0.5" );
        Assert.Equal( 7, Global.maxNpcCarNum );
        NpcCar npc = Array.Find( Resources.FindObjectsOfTypeAll<NpcCar>(), c => c.gameObject.active );
        // An NPC 1.5 ahead in the rider's lane is hit on the next step and ends the run.
        npc.transform.position = Rider + new Vector3( 0, 0, 1.5f );
        Play.Run( "wait 0.05" );
        Assert.Equal( Game.ST_AFTER_COLLIDE, Game.Instance.state );
    }

    [Fact]
    public void HudComboDigitsShowAndReadBackTheCountSet() {
        Play.Round();
        GameUI ui = GameUI.instance;
        ui.combosTimes = 1;
        ui.combosTimes = 9;
        Assert.Equal( 1, Play.Find<UISpriteAnimation>( "CombosTimesUnits" ).currentFrame );
        // 23 shows the tens digit and reads back as 23; 7 hides the tens digit again.
        ui.combosTimes = 23;
        Assert.Equal( 23, ui.combosTimes );
        Assert.True( Play.Active( "CombosTimesTens" ) );
        ui.combosTimes = 7;
        Assert.Equal( 7, ui.combosTimes );
        Assert.False( Play.Active( "CombosTimesTens" ) );
    }

    [Fact]
    public void ComboCountResetsAfterTheWindowAndAKillInsideItRaisesIt() {
        Game game = Play.Round();
        // Riding past the combo window without a kill brings the count back to 1; a kill right
        // after raises it to 2.
        Play.Ride( Global.COMBOS_TIME + 0.1f );
        Assert.Equal( 1, game.CombosTimes );
        Play.ClearRoad();
        AimAtMoto( Item.STICK );
        Play.Run( "tap" );
        Assert.Equal( 2, game.CombosTimes );
    }

    [Fact]
    public void ARestartWhileABombPlaysGivesEveryBombBack() {
        Game game = Play.Round();
        int bombs = game.bombList.Count;
        AimAtMoto( Item.BOTTLE );
        // 0.65 s after the bottle throw one bomb is out of the list.
        Play.Run( "tap", "wait 0.65" );
        Assert.Equal( bombs - 1, game.bombList.Count );
        // A restart mid-explosion gives the bomb back active; a second restart leaves the count
        // unchanged.
        game.RestartGame();
        Assert.Equal( bombs, game.bombList.Count );
        Assert.All( game.bombList, b => Assert.True( b.active ) );
        game.RestartGame();
        Assert.Equal( bombs, game.bombList.Count );
    }

    [Fact]
    public void ARestartStartsTheScoreMultiplierAndTheTiltAfresh() {
        Play.Round();
        Play.Run( "hold" );
        Play.Ride( 2 );
        // Nitro and a full tilt push the multiplier above 1 before the restart.
        Play.Run( "tilt 1", "wait 1.5" );
        Assert.True( Global.m_scoreMultiFactor > 1 );
        // Tilt goes to 0 before the restart so the check can show the rider back at x 0 with the
        // multiplier at 1.
        Play.Run( "release", "tilt 0", "click restart", "wait 2", "tap", "wait 0.05" );
        Assert.Equal( 1, Global.m_scoreMultiFactor );
        Assert.Equal( 0, Rider.x, 2 );
    }

    [Fact]
    public void ScoreAndDistanceGrowAndAThresholdUnlocksItsAchievementOnce() {
        Play.Round();
        Play.Ride( 1 );
        Assert.True( Global.m_score > 0 && Global.m_distance > 0 && LocalDB.runDistance > 0 );
        Assert.Equal( ( (int)Global.m_score ).ToString(), Play.Label( "ScoreTxt" ) );
        // Jumps the distance past 5000 so the next ride crosses the threshold for achievement 4.
        Global.m_distance = 5001;
        Play.Ride( 0.6f );
        Assert.Equal( 1, LocalDB.getAchievementStatus( 4 ) );
        Assert.True( Play.Active( "tag" ) );
        // Once set to 2 by hand, further riding keeps status 2.
        LocalDB.saveAchievement( 4, 2 );
        Play.Run( "wait 0.6" );
        Assert.Equal( 2, LocalDB.getAchievementStatus( 4 ) );
    }

    [Fact]
    public void PauseStopsTheRoundResumeGoesOnAndHomeLoadsTheMenu() {
        Play.Round();
        Play.Run( "click PauseLabel" );
        Assert.True( Global.m_gamePause && Play.Active( "PauseDlg" ) );
        float z = Rider.z;
        // While paused a second of waiting leaves the rider in place.
        Play.Run( "wait 1" );
        Assert.Equal( z, Rider.z );
        Play.Run( "click resume", "wait 0.2" );
        Assert.False( Global.m_gamePause );
        Assert.True( Rider.z > z );
        // Escape pauses a running round, and home from pause loads the menu.
        Play.Run( "key Escape" );
        Assert.True( Global.m_gamePause );
        Play.Run( "click home", "wait 0.1" );
        Assert.Equal( "Menu", Application.loadedLevelName );
    }

    [Fact]
    public void CrashLeadsToTheOverPageWhichRecordsTheScoreRestartsAndGoesHome() {
        string dir = Play.Start();
        // A full tilt held for 1.5 s runs the rider off the road and into the over page.
        Play.Run( "click play", "click go", "wait 2", "tap", "wait 0.5", "tilt 1", "wait 1.5" );
        Assert.Equal( Game.ST_OVER, Game.Instance.state );
        int score = (int)Global.m_score;
        Assert.True( Play.Active( "DlgOver" ) );
        Assert.Equal( score.ToString(), Play.Label( "score" ) );
        // The over page records the score under the player name.
        Assert.Contains( LocalDB.rankList, r => r.score == score && r.data == OverDlg.PLAYER_NAME );
        Play.Run( "wait 0.1" );
        // The ranks file keeps the score as a float, so 120 is written as 120.0.
        Assert.Contains( "\"score\":" + score + ".0", System.IO.File.ReadAllText( System.IO.Path.Combine( dir, "rank_Scores.json" ) ) );

        OverDlg over = Play.Find<OverDlg>();
        PauseDlg popup = Play.Find<PauseDlg>();
        // A popup over the over page disables restart; hiding both turns it back on and adds no
        // second rank entry.
        popup.Show( over.gameObject );
        Assert.False( Play.Find<BoxCollider>( "restart" ).enabled );
        over.Hide();
        popup.Hide();
        Assert.True( Play.Active( "DlgOver" ) && Play.Find<BoxCollider>( "restart" ).enabled );
        Assert.Single( LocalDB.rankList );

        // Restart goes back to the demo with the score at 0; a second crash and home adds a second
        // entry.
        Play.Run( "tilt 0", "click restart", "wait 2" );
        Assert.False( Play.Active( "DlgOver" ) );
        Assert.Equal( Game.ST_DEMO, Game.Instance.state );
        Assert.Equal( 0, Global.m_score );
        Play.Run( "tap", "tilt -1", "wait 1.5", "click home", "wait 0.1" );
        Assert.Equal( "Menu", Application.loadedLevelName );
        Assert.Equal( 2, LocalDB.rankList.Count );
    }

    [Fact]
    public void CoinEffectRisesAndGoesBackToThePool() {
        Play.Round();
        Effects.Show( Effects.E_COIN, new Vector3( 1, 2, 3 ) );
        GameObject effect = Play.Find<Transform>( "E_COIN(Clone)" ).gameObject;
        Assert.True( effect.active );
        Play.Run( "wait 0.6" );
        Assert.False( effect.active );
        // After 0.6 s the effect has risen from (1, 2, 3) to (1, 5, 4) and been turned off.
        Assert.Equal( new Vector3( 1, 5, 4 ), effect.transform.position );
        // The pool hands back the same object for the next coin effect.
        Assert.Same( effect, Effects.GetEffect( Effects.E_COIN ) );
    }
}
