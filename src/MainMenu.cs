/*
 * Runs the main menu. Start loads saved data and config, registers the UI mediator, caps the frame
 * rate at 60 and shows any ads the config asks for. It also subscribes the free-gold reward and
 * caches the buttons. Show slides the buttons in and pulses the play button. OnClick sends a
 * notification or ad call named by the clicked object. Until the achievement button has been
 * clicked once, a hand hint points at it, and each menu click hides it.
 */
using System.Collections.Generic;

using UnityEngine;
using IceEngine.Patterns;
using IceEngine.Interfaces;
using IceEngine.Extensions;

using NorleRio;

public class MainMenu : BaseUI {

    /// <summary>
    /// The axis a button enters along.
    /// </summary>
    public enum TWEEN_DIRECTION {
        VERTICAL,
        HORIZONTAL
    }

    List<Transform> btns;
    Transform playBtn;

    /// <summary>
    /// Each name must match a child of the menu, because showBtns reads the name of every found
    /// transform.
    /// </summary>
    string[] btnNames = new string[]{
        "play",
        "help",
        "more",
        "rank",
        "option",
        "achievement",
        "title"
    };
    void Start() {
        // LocalDB and TaltetixConf must be initialised before the ad flags and saved values are
        // read.
        LocalDB.Init();
        TaltetixConf.Init();
        Facade.Instance.RegisterMediator( new UIMediator() );
        Application.targetFrameRate = 60;
        if ( TaltetixConf.isShowStartAd ) {
            TaltetixAd.Instance.ShowFullScreenAd( "gamestart" );
        }
        if ( TaltetixConf.isShowBanner ) {
            ShowBanner();
        }
        // The menu starts again after every round, so the handler is taken off before it is added.
        TaltetixListener.GetFreeGoldSuccessEvent -= AddFreeGold;
        TaltetixListener.GetFreeGoldSuccessEvent += AddFreeGold;
        // Built only once, so a repeated Start keeps the same list.
        if ( btns == null ) {
            btns = new List<Transform>();
            foreach ( string btnName in btnNames ) {
                btns.Add( transform.Find( btnName ) );
            }
        }
        {
            playBtn = transform.Find( "play" );
        }
        Show();
        if ( !LocalDB.hasClickedAchievementDlg ) {
            // Set before "showHand", because HandDlg reads this slot when it shows; this topic
            // uses it as a local position.
            HandDlg.Positions[ HandDlg.OPEN_ACHIEVEMENT ] = new Vector3( 151.231f, -242.4297f, 0 );
            Facade.Instance.SendNotification( "showHand", HandDlg.OPEN_ACHIEVEMENT );
        }
    }

    static void AddFreeGold( int gold ) {
        // Adds the free-gold reward to the saved gold.
        LocalDB.gold += gold;
    }

    // Update is called once per frame
    void Update() {
        if ( Input.GetKeyDown( KeyCode.Escape ) || Input.GetKeyDown( KeyCode.Home ) ) {
            Facade.Instance.SendNotification( "showExit" );
        }
    }

    public void ShowBanner() {
        TaltetixAd.Instance.ShowBannerAd( 8 );
    }

    public void CallBack() {
        Facade.Instance.SendNotification( "showExit" );
    }

    public override void Show() {
        base.Show();
        // The play button pulses forever between scale 1 and 1.05; the pulse of an earlier Show
        // is ended first, so only one runs.
        Go.killAllTweensWithTarget( playBtn );
        playBtn.localScale = Vector3.one;
        showBtns();
        GoTweenConfig playBtnLoopTween = new GoTweenConfig();
        playBtnLoopTween.setIterations( -1, GoLoopType.PingPong );
        playBtnLoopTween.scale( 1.05f );
        Go.to( playBtn, 0.5f, playBtnLoopTween );
    }

    private void OnClick() {
        IFacade facade = IceEngine.Patterns.Facade.Instance;
        facade.SendNotification( "playSound", "click" );
        GameObject obj = UICamera.lastHit.collider.gameObject;

        switch ( obj.name ) {
            case "play":
                if ( !LocalDB.hasClickedAchievementDlg ) {
                    Facade.Instance.SendNotification( "hideHand" );
                }
                facade.SendNotification( "showSelectCar" );
                Hide();
                break;
            case "help":
                if ( !LocalDB.hasClickedAchievementDlg ) {
                    Facade.Instance.SendNotification( "hideHand" );
                }
                facade.SendNotification( "showHelp" );
                Hide();
                break;
            case "more":
                if ( !LocalDB.hasClickedAchievementDlg ) {
                    Facade.Instance.SendNotification( "hideHand" );
                }
                TaltetixAd.Instance.ShowMoreGame();
                break;
            case "rank":
                if ( !LocalDB.hasClickedAchievementDlg ) {
                    Facade.Instance.SendNotification( "hideHand" );
                }
                facade.SendNotification( "showRank" );
                Hide();
                break;
            // Reachable only by name; this button is not in btnNames, so it does not slide in.
            case "freeCoin":
                if ( !LocalDB.hasClickedAchievementDlg ) {
                    Facade.Instance.SendNotification( "hideHand" );
                }
                TaltetixAd.Instance.ShowFreeCoin();
                break;
            case "option":
                if ( !LocalDB.hasClickedAchievementDlg ) {
                    Facade.Instance.SendNotification( "hideHand" );
                }
                // The menu stays up under the option dialog, so only the play pulse is stopped;
                // the next Show restarts it.
                Go.killAllTweensWithTarget( playBtn );
                facade.SendNotification( "showOption", gameObject );
                break;
            case "achievement":
                if ( !LocalDB.hasClickedAchievementDlg ) {
                    // The only place that sets the flag, so the hand hint stops appearing on later
                    // menu starts.
                    LocalDB.hasClickedAchievementDlg = true;
                    Facade.Instance.SendNotification( "hideHand" );
                }
                facade.SendNotification( "showAchievement", gameObject );
                Hide();
                break;

        }
    }

    /// <summary>
    /// The button's current local position is the target. For example, a button at (0, -200) moving
    /// vertically starts at (0, -1500) and eases back up in 0.5 s.
    /// </summary>
    private void showBtns( TWEEN_DIRECTION model, Transform trans ) {
        Vector3 pos = new Vector3();
        pos = trans.localPosition;
        Vector3 p = pos;
        if ( model == TWEEN_DIRECTION.HORIZONTAL ) {
            p.x = 1500f;
            trans.localPosition = p;
        } else {
            p.y = -1500;
            trans.localPosition = p;
        }
        Go.to( trans, 0.5f, new GoTweenConfig().localPosition( pos ).setEaseType( GoEaseType.CubicIn ) );
    }

    /// <summary>
    /// Play and title enter from the right and the others from below. The achievement button first
    /// shows a badge with the new-achievement count, or hides the badge when the count is 0.
    /// </summary>
    private void showBtns() {
        foreach ( Transform btn in btns ) {
            if ( btn.name == "play" ) {
                showBtns( TWEEN_DIRECTION.HORIZONTAL, btn );
            } else if ( btn.name == "help" || btn.name == "more" || btn.name == "rank" || btn.name == "option" ) {
                showBtns( TWEEN_DIRECTION.VERTICAL, btn );
            } else if ( btn.name == "achievement" ) {
				if(LocalDB.hasNewAchievements > 0)
				{
	                btn.Find( "sign" ).gameObject.SetActiveRecursively( true );
	                btn.Find( "sign/Number" ).GetComponent<UILabel>().text = LocalDB.hasNewAchievements.ToString();
	
				}	else
				{
					btn.Find( "sign" ).gameObject.SetActiveRecursively( false );
				}
                showBtns( TWEEN_DIRECTION.VERTICAL, btn );
            } else if ( btn.name == "title" ) {
                showBtns( TWEEN_DIRECTION.HORIZONTAL, btn );
            }
        }
    }
}
