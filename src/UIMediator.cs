using UnityEngine;
using IceEngine.Interfaces;
using IceEngine.Patterns;

/// <summary>
/// The menu's screens, the hand hint and the sounds. Registered by MainMenu.Start and kept while
/// the round runs; each view is looked up in the level loaded when its notification arrives.
/// </summary>
public class UIMediator : Mediator {

    public const string NAME = "UIMediator";

    public UIMediator() : base( NAME ) {
    }

    public override string[] ListNotificationInterests() {
        return new string[] {
            "showMain",
            "showHelp",
            "showSelectCar",
            "showHand",
            "hideHand",
            "showRank",
            "showAchievement",
            "showOption",
            "showExit",
            "showRate",
            "playSound",
            "playSoundLoop",
            "stopSound",
            "playBgMusic"
        };
    }

    public override void HandleNotification( INotification notification ) {
        switch ( notification.Name ) {
            case "showMain":
                Show<MainMenu>();
                break;
            case "showHelp":
                Show<HelpDlg>();
                break;
            case "showSelectCar":
                Show<SelectCarDlg>();
                break;
            case "showRank":
                Show<RankDlg>();
                break;
            case "showAchievement":
                // The menu hides itself behind the page, so the page needs no parent.
                Show<AchievementDlg>();
                break;
            case "showHand": {
                HandDlg hand = FindView<HandDlg>();
                if ( hand != null ) {
                    hand.Show( (int)notification.Body );
                }
                break;
            }
            case "hideHand": {
                HandDlg hand = FindView<HandDlg>();
                if ( hand != null ) {
                    hand.Hide();
                }
                break;
            }
            case "showOption":
                ShowPopup<OptionDlg>( notification.Body as GameObject );
                break;
            case "showExit": {
                // Sent by the menu without a body: the menu is the parent.
                MainMenu menu = FindView<MainMenu>();
                ShowPopup<ExitDlg>( menu != null ? menu.gameObject : null );
                break;
            }
            case "showRate":
                ShowPopup<RateDlg>( notification.Body as GameObject );
                break;
            case "playSound":
                SoundPlayer.Instance.PlaySound( (string)notification.Body );
                break;
            case "playSoundLoop":
                SoundPlayer.Instance.PlaySoundLoop( (string)notification.Body );
                break;
            case "stopSound":
                SoundPlayer.Instance.StopSound( (string)notification.Body );
                break;
            case "playBgMusic":
                SoundPlayer.Instance.PlayBgMusic();
                break;
        }
    }

    /// <summary>
    /// The view of type T in the loaded level, active or not; null (and an error) when the level
    /// has none.
    /// </summary>
    public static T FindView<T>() where T : Object {
        T[] views = Resources.FindObjectsOfTypeAll<T>();
        if ( views.Length == 0 ) {
            Debug.LogError( "no " + typeof( T ).Name + " in level " + Application.loadedLevelName );
            return null;
        }
        return views[ 0 ];
    }

    static void Show<T>() where T : BaseUI {
        T view = FindView<T>();
        if ( view != null ) {
            view.Show();
        }
    }

    static void ShowPopup<T>( GameObject parent ) where T : ConfirmDlg {
        T popup = FindView<T>();
        if ( popup != null ) {
            popup.Show( parent );
        }
    }
}
