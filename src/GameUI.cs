/*
 * Drives the in-game HUD. Start looks up the child widgets, sets the static instance and registers
 * a GameMediator, so it must run before any other member is used. Score, coins and the achievement
 * meter are stored as label text and parsed back. The score and combo multipliers are stored as
 * reversed sprite frames, and speed and nitrogen drive sliders. The achievement cue and the coin
 * pick-up are chains of tweens joined through onComplete callbacks.
 */
using UnityEngine;
using IceEngine.Patterns;
using IceEngine.Utils;
using NorleRio;
using System.Collections.Generic;

public class GameUI : MonoBehaviour {
    /// <summary>
    /// Null until Start has run.
    /// </summary>
    public static GameUI instance = null;

    /// <summary>
    /// Index into Global.MAX_CAR_SPEED; it is 0 until StartGame copies LocalDB.selectCar, and a
    /// negative value makes the speed setter ignore writes.
    /// </summary>
    private int selectCar;

	UISpriteAnimation _scoreTimes;

	UISpriteAnimation _combosTimesUnits;
	UISpriteAnimation _combosTimesTens;

	UILabel _coinNum;
    Transform _coinNumTrans;
    Camera uiCamera;
    UILabel _score;
    UILabel _time;
    UILabel _test;
    UILabel _highScoreLabel;
    UILabel _achievementSignLabel;
    Transform _achievementSign;
    Transform _achievementTag;
    Transform _achievementBG;
    Vector3 _achievementTagInitPos;
    Vector3 _achievementHintInitPos;
    UISlider acc;
    GameObject BLOOD_EFFECT;
    Transform pointer;
    UISprite magnet;
    UISprite god;
    UISlider nitrogenIconSlider;
    float _nitrogenPercent = 0;
    int _timeNum;
    float _speedNum = 0;
    Transform leftButton;
    Transform rightButton;
	public GameObject pause;

	public UIPanel scorePanel;
    // Use this for initialization
    void Start() {
        instance = this;
        Transform trans = this.transform;
        BLOOD_EFFECT = transform.Find( "BloodEffect" ).gameObject;
        _score = trans.Find( "ScoreTxt" ).GetComponent<UILabel>();
        _coinNumTrans = trans.Find( "CoinNumTxt" );
        _coinNum = _coinNumTrans.GetComponent<UILabel>();
        // Goes through the setter, so the label shows the saved gold.
        coinNum = LocalDB.gold;
        _achievementSignLabel = trans.Find( "AchievementCue/Hint/meter" ).GetComponent<UILabel>();
        _achievementSign = trans.Find( "AchievementCue" );
        _achievementTag = _achievementSign.Find( "tag" );
        _achievementBG = _achievementSign.Find( "Hint" );

        // Rest positions are taken here, before the cue is hidden; the show and hide tweens return
        // to them.
        _achievementHintInitPos = _achievementBG.localPosition;
        _achievementTagInitPos = _achievementTag.localPosition;

        _scoreTimes = trans.Find( "ScoreTimes" ).GetComponent<UISpriteAnimation>();
        _combosTimesUnits = trans.Find( "CombosTimesUnits" ).GetComponent<UISpriteAnimation>();
        _combosTimesTens = trans.Find( "CombosTimesTens" ).GetComponent<UISpriteAnimation>();
        acc = trans.Find( "Acc" ).GetComponent<UISlider>();
        nitrogenIconSlider = trans.Find( "NitrogenIconSlider" ).GetComponent<UISlider>();
        leftButton = trans.Find( "leftButton" );
        // The on-screen steering buttons appear only when gravity steering is off; StartGame and
        // ResumeGame check again in case the option changed.
        leftButton.gameObject.SetActiveRecursively( !LocalDB.isGravitySensor );
        rightButton = trans.Find( "rightButton" );
        rightButton.gameObject.SetActiveRecursively( !LocalDB.isGravitySensor );
        pause = trans.Find( "PauseLabel" ).gameObject;
        Facade.Instance.RegisterMediator( new GameMediator() );
        uiCamera = GameObject.FindGameObjectWithTag( "UICamera" ).GetComponent<Camera>();
        _achievementSign.gameObject.SetActiveRecursively( false );
    }

    /// <summary>
    /// The tag jumps to x = 0, then slides back to its rest position while fading in over 0.6 s.
    /// The background then grows its x scale from 0 to 1, and HideAchievementCue follows.
    /// </summary>
    public void ShowAchievementCue() {
        _achievementTag.gameObject.SetActiveRecursively( true );
        _achievementTag.localPosition = new Vector3( 0, _achievementTag.localPosition.y, 0 );
        Go.to( _achievementTag, 0.6f, new GoTweenConfig().localPosition( _achievementTagInitPos ) );
        UISprite uiSprite = _achievementTag.GetComponent<UISprite>();
        uiSprite.alpha = 0;
        Go.to( uiSprite, 0.6f, new GoTweenConfig().floatProp( "alpha", 1f ).onComplete(
                c => {
                    _achievementBG.gameObject.SetActiveRecursively( true );
                    _achievementBG.localScale = new Vector3( 0, 1, 1 );
                    Go.to( _achievementBG, 0.6f, new GoTweenConfig().vector3XProp( "localScale", 1f ).onComplete(
                        d => {
                            HideAchievementCue();
                        }
                    ) );
                }

        ) );
    }

    /// <summary>
    /// After a 2 s hold, the background shrinks and is deactivated. The tag then slides back to x =
    /// 0 while fading out and is deactivated at the end.
    /// </summary>
    public void HideAchievementCue() {
        Go.to( _achievementBG, 0.6f, new GoTweenConfig().vector3XProp( "localScale", 0 ).setDelay( 2f ).onComplete(
                d => {
                    _achievementBG.gameObject.SetActiveRecursively( false );
                    Go.to( _achievementTag, 0.6f, new GoTweenConfig().localPosition( new Vector3( 0, _achievementTag.localPosition.y, 0 ) ) );
                    UISprite uiSprite = _achievementTag.GetComponent<UISprite>();
                    Go.to( uiSprite, 0.6f, new GoTweenConfig().floatProp( "alpha", 0f ).onComplete(
                        c => {
                            _achievementTag.gameObject.SetActiveRecursively( false );

                        }
                    ) );
                }
        ) );
    }

    public Vector3 ScreenPointToUICamera( Vector3 screenPosition ) {
        // Z is forced to 0 before the conversion.
        return uiCamera.ScreenToWorldPoint( new Vector3( screenPosition.x, screenPosition.y, 0 ) );
    }

    /// <summary>
    /// The effect starts 300 units above the hit point and scales from 0 to 1 in 0.4 s. After a
    /// further 0.2 s it rises to 500 above while its panel fades out. At the end it is hidden,
    /// CoinCap is added to both gold totals, and the coin label shakes.
    /// </summary>
    public void PlayAddCoinAnimation( Transform scoreAniTrans, Vector3 screenPosition ) {
        Vector3 uiPosition = uiCamera.ScreenToWorldPoint( new Vector3( screenPosition.x, screenPosition.y, screenPosition.z ) );
        uiPosition.z = 0;
		// The panel is cached from the first transform passed in, or set in the inspector, and is
		// reused on later calls.
		if(scorePanel == null)
		{
			scorePanel = scoreAniTrans.GetComponent<UIPanel>();
		}
        scorePanel.alpha = 1;
        scoreAniTrans.position = uiPosition + new Vector3( 0, 300f, 0 );
        scoreAniTrans.localScale = Vector3.zero;
        GoTweenConfig popInConfig = new GoTweenConfig();
        popInConfig.vector3Prop( "localScale", Vector3.one );
        popInConfig.setEaseType( GoEaseType.Linear );
        popInConfig.onComplete(
            c => {
                GoTweenConfig leaveConfig = new GoTweenConfig();
                leaveConfig.position( uiPosition + new Vector3( 0, 500f, 0 ) );
                leaveConfig.setEaseType( GoEaseType.Linear );
                leaveConfig.setDelay( 0.2f );
                leaveConfig.onComplete( d => {
                    scoreAniTrans.gameObject.SetActiveRecursively( false );
					LocalDB.gold += Game.Instance.CoinCap;
					LocalDB.goldNoConsume += Game.Instance.CoinCap;
					Go.to( _coinNumTrans, 1f, new GoTweenConfig().shake( new Vector3( 5f, 5f, 5f ), GoShakeType.Scale, 1 ) );
                } );
                Go.to( scoreAniTrans, Global.PLAY_ADDCOIN_ANIMATION_TIME, leaveConfig );
                Go.to( scorePanel, Global.PLAY_ADDCOIN_ANIMATION_TIME, new GoTweenConfig().setDelay( 0.2f ).floatProp( "alpha", 0f ) );
            }
        );
        Go.to( scoreAniTrans, 0.4f, popInConfig );
    }

    public void SetActiveRecursively( bool status ) {
        gameObject.SetActiveRecursively( status );
        if ( status ) {
            // Reactivating the whole HUD would show the achievement cue too, so it is turned off
            // again.
            _achievementSign.gameObject.SetActiveRecursively( false );
        }
    }

    /// <summary>
    /// Refills nitrogen, sets the multiplier to 1 and hides the blood effect; the score is cleared
    /// only when resetAll is true.
    /// </summary>
    public void Reset( bool resetAll = true ) {
        UpdateNitrogen( 1f );
        scoreTimes = 1;
        ShowBlood( 0f );
        if ( resetAll ) {
            score = 0;
        }
        // Speed drops to 0 and then tweens up to START_CAR_SPEED.z over 2 s. The tween writes
        // through the property, so the slider follows each frame.
        speed = 0f;
        Go.to( this, 2f, new GoTweenConfig().floatProp( "speed", Global.START_CAR_SPEED.z ) );
    }

    public void StartGame() {
        selectCar = LocalDB.selectCar;
        leftButton.gameObject.SetActiveRecursively( !LocalDB.isGravitySensor );
        rightButton.gameObject.SetActiveRecursively( !LocalDB.isGravitySensor );
        Go.to( this, 2f, new GoTweenConfig().floatProp( "speed", Global.START_CAR_SPEED.z ) );
    }

    public void ResumeGame() {
        leftButton.gameObject.SetActiveRecursively( !LocalDB.isGravitySensor );
        rightButton.gameObject.SetActiveRecursively( !LocalDB.isGravitySensor );
		// Re-shows the pause label that OnClick hid.
		pause.active = true;
    }

    /// <summary>
    /// A positive alpha activates the effect and sets that alpha on every child sprite; zero or
    /// less deactivates it.
    /// </summary>
    public void ShowBlood( float alpha = 1 ) {
        if ( BLOOD_EFFECT == null ) {
            return;
        }
        if ( alpha > 0 ) {
            if ( !BLOOD_EFFECT.active ) {
                BLOOD_EFFECT.SetActiveRecursively( true );
            }
            UISprite[] sprites = BLOOD_EFFECT.GetComponentsInChildren<UISprite>();
            foreach ( UISprite s in sprites ) {
                s.alpha = alpha;
            }
        } else if ( BLOOD_EFFECT.active ) {
            BLOOD_EFFECT.SetActiveRecursively( false );
        }
    }

    public int score {
        get {
            // int.Parse throws if the label holds anything but an integer.
            return int.Parse( _score.text );
        }

        set {
            _score.text = value.ToString();
        }

    }

    public int coinNum {
        get {
            return int.Parse( _coinNum.text );
        }

        set {
            _coinNum.text = value.ToString();
        }

    }

    public int scoreTimes {
        get {
            // Frames run in reverse: the setter goes to frames - value. For example, with 5 frames
            // a value of 1 gives frame 4, which reads back as 1.
            return _scoreTimes.frames - _scoreTimes.currentFrame;
        }
        set {
            // The sprite list is rebuilt before jumping to the reversed frame.
            _scoreTimes.RebuildSpriteList();
            _scoreTimes.gotoAndStop( _scoreTimes.frames - value );
        }
    }

    public int combosTimes {
        get {
            // Reads the reversed frames back as the setter writes them; a hidden tens digit is 0.
            return _combosTimesUnits.frames - _combosTimesUnits.currentFrame
                + ( _combosTimesTens.gameObject.active ? ( _combosTimesUnits.frames - _combosTimesTens.currentFrame ) * 10 : 0 );
        }
        set {
            // Unchanged values are skipped, and the comparison uses the getter's readback.
            if ( value == combosTimes ) {
                return;
            }
            // For example, with 10 frames a value of 23 puts the tens digit on frame 8 and the
            // units digit on frame 7. The getter reads that back as 3 + 2 × 10. Both digits use
            // the units animation's frame count.
            if ( value >= 10 ) {
                _combosTimesTens.RebuildSpriteList();
                _combosTimesTens.gameObject.SetActiveRecursively( true );
                _combosTimesTens.gotoAndStop( _combosTimesUnits.frames - value / 10 );
            } else if ( _combosTimesTens.gameObject.active ) {
                _combosTimesTens.gameObject.SetActiveRecursively( false );
            }
            _combosTimesUnits.RebuildSpriteList();
            _combosTimesUnits.gotoAndStop( _combosTimesUnits.frames - value % 10 );
        }
    }

    public int highScore {
        get {
            List<TaltetixRankItem> ranks = LocalDB.rankList;
            // An empty rank list reads as 0; otherwise the first entry's score is used, cast to
            // int.
            if ( ranks.Count == 0 ) {
                return 0;
            }
            return (int)ranks[ 0 ].score;
        }
    }

    public int achievementSignMeter {
        get {
            return int.Parse( _achievementSignLabel.text );
        }

        set {
            _achievementSignLabel.text = value.ToString();
        }

    }

    public float speed {
        get { return _speedNum; }
        set {
            // Writes of the same value are ignored, as are writes while selectCar is negative.
            if ( _speedNum == value || selectCar < 0 ) {
                return;
            }
            float maxSpeed = Global.MAX_CAR_SPEED[ selectCar ];
            // Only the top is clamped. With a maximum of 200, a write of 250 stores 200 and the
            // slider shows 1, while 50 shows 0.25.
            _speedNum = value > maxSpeed ? maxSpeed : value;
            value = _speedNum / maxSpeed;
            acc.sliderValue = value;
        }
    }

    public float nitrogenPercent {
        get {
            return _nitrogenPercent;
        }
        set {
            // Only changes reach the slider, and no clamping is done here.
            if ( _nitrogenPercent == value ) {
                return;
            }
            _nitrogenPercent = value;
            nitrogenIconSlider.sliderValue = value;
        }
    }

    void OnClick() {
        GameObject obj = UICamera.lastHit.collider.gameObject;
        switch ( obj.name ) {
            // Clicking the brake does nothing here.
            case "BtnBrake":
                break;
            case "PauseLabel":
                // Pausing works only while Game.Instance.state is 1; the label is hidden until
                // ResumeGame shows it.
                if ( Game.Instance.state != 1 ) {
                    return;
                }
				pause.active = false;
                Facade.Instance.SendNotification( "pauseGame" );
                break;
        }
    }

    public void UpdateNitrogen( float percent ) {
        nitrogenPercent = percent;
    }

    /// <summary>
    /// Adds a delta to the current level, so 0.8 with -0.3 gives 0.5.
    /// </summary>
    public void changeNitrogen( float percent ) {
        UpdateNitrogen( nitrogenPercent + percent );
    }

}
