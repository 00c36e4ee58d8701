/*
 * Routes the round's UI and game notifications: HandleNotification switches on the name and, for
 * each, calls Game.Instance or looks up the view with UIMediator.FindView at that moment. A view
 * not found is skipped without error. Registering the mediator runs the first start of the game,
 * and the countdown, touchToGo and hideTouchToGo cases share SetTouchToGo to switch the HUD label.
 */
using UnityEngine;
using IceEngine.Interfaces;
using IceEngine.Patterns;

/// <summary>
/// The round's notifications. Registered by GameUI.Start, which starts the round; each view is
/// looked up in the level loaded when its notification arrives.
/// </summary>
public class GameMediator : Mediator {

    public const string NAME = "GameMediator";

    public GameMediator() : base( NAME ) {
    }

    /// <summary>
    /// Only the names listed here reach HandleNotification, so a new case also needs its name added
    /// here.
    /// </summary>
    public override string[] ListNotificationInterests() {
        return new string[] {
            "countdown",
            "startGame",
            "pauseGame",
            "gameOver",
            "touchToGo",
            "hideTouchToGo"
        };
    }

    public override void OnRegister() {
        base.OnRegister();
        // Runs after the base registration, so the game's first start happens only once the
        // mediator is registered.
        Game.Instance.FirstStart();
    }

    public override void HandleNotification( INotification notification ) {
        switch ( notification.Name ) {
            case "countdown": {
                // InitGame has just shown the whole HUD; the label waits for touchToGo.
                SetTouchToGo( false );
                CountDownShow countDown = UIMediator.FindView<CountDownShow>();
                if ( countDown != null ) {
                    countDown.Show();
                }
                break;
            }
            case "startGame":
                Game.Instance.StartGame();
                break;
            // The game is paused before the popup opens; the popup is parented to the HUD's
            // object, or to null when no HUD is found.
            case "pauseGame": {
                Game.Instance.Pause();
                PauseDlg pauseDlg = UIMediator.FindView<PauseDlg>();
                GameUI hud = UIMediator.FindView<GameUI>();
                if ( pauseDlg != null ) {
                    pauseDlg.Show( hud != null ? hud.gameObject : null );
                }
                break;
            }
            case "gameOver": {
                OverDlg overDlg = UIMediator.FindView<OverDlg>();
                if ( overDlg != null ) {
                    overDlg.Show();
                }
                break;
            }
            case "touchToGo":
                SetTouchToGo( true );
                break;
            case "hideTouchToGo":
                SetTouchToGo( false );
                break;
        }
    }

    /// <summary>
    /// Shows or hides the HUD's "TouchToGo" label.
    /// </summary>
    static void SetTouchToGo( bool show ) {
        // With no HUD in the loaded level the call does nothing.
        GameUI hud = UIMediator.FindView<GameUI>();
        if ( hud == null ) {
            return;
        }
        Transform label = hud.transform.Find( "TouchToGo" );
        if ( label != null ) {
            label.gameObject.SetActiveRecursively( show );
        }
    }
}
