/*
 * Builds each level's user interface as a tree of named objects. BuildMenuUi and BuildGameUi both
 * start from BuildRoot, add one object per view carrying its script component and hang under it
 * the children that those scripts and the console look up by name. Views that start hidden are
 * switched off only after all of them are built. BuildHand and BuildLoading make the two views
 * both levels share. In the menu, MainMenu is the only view left on; in the round, the HUD and the
 * Score panel are.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the UI of the two levels as their scene files would: a "UI Root" with the UI camera
/// and one object per view, with the children the scripts look up. Views that start hidden are
/// set inactive at the end. Positions are on the UI camera's plane: (0, 0) is the screen centre,
/// x within -240..240 and y within -427..427.
/// </summary>
public static class UiBuilder {

    /// <summary>
    /// The menu: main menu, help page, hand hint, moto page, popups, ranking and achievements
    /// pages, loading popup.
    /// </summary>
    public static GameObject BuildMenuUi() {
        GameObject root = BuildRoot();
        Transform r = root.transform;

        // Each of MainMenu's buttons sends OnClick to it, so the button names are what tell them
        // apart.
        MainMenu menu = Build.Add<MainMenu>( "MainMenu", r );
        Transform m = menu.transform;
        GameObject go = menu.gameObject;
        Build.Label( "title", m, "MotoGame", new Vector3( 0, 300, 0 ) );
        Build.Button( "play", m, go, "OnClick", new Vector3( 0, 120, 0 ) );
        Build.Button( "help", m, go, "OnClick", new Vector3( -150, -180, 0 ) );
        Build.Button( "more", m, go, "OnClick", new Vector3( -50, -180, 0 ) );
        Build.Button( "rank", m, go, "OnClick", new Vector3( 50, -180, 0 ) );
        Build.Button( "option", m, go, "OnClick", new Vector3( 150, -180, 0 ) );
        // The first-run hand hint points at (151, -242).
        Transform achievement = Build.Button( "achievement", m, go, "OnClick", new Vector3( 150, -300, 0 ) ).transform;
        // The "sign" badge sits 40 right and 20 up from the achievement button and carries the
        // count label "Number".
        Transform sign = Build.Sprite( "sign", achievement, new Vector3( 40, 20, 0 ) ).transform;
        Build.Label( "Number", sign, "0" );
        Build.Button( "freeCoin", m, go, "OnClick", new Vector3( -150, -300, 0 ) );

        HelpDlg help = Build.Add<HelpDlg>( "HelpDlg", r );
        go = help.gameObject;
        // Several views have a "backBtn"; the console's click command picks among same-named
        // buttons by whether they are active, so the one in the open view is taken.
        Build.Button( "backBtn", help.transform, go, "OnClick", new Vector3( -180, 380, 0 ) );
        Build.Button( "rate", help.transform, go, "OnClick", new Vector3( -100, -350, 0 ) );
        Build.Button( "Box", help.transform, go, "OnClick", new Vector3( 100, -350, 0 ) );

        SelectCarDlg selectCar = Build.Add<SelectCarDlg>( "SelectCarDlg", r );
        Transform s = selectCar.transform;
        go = selectCar.gameObject;
        // SelectCarDlg's labels start empty, except "lock".
        Build.Label( "name", s, "", new Vector3( 0, 200, 0 ) );
        Build.Label( "price", s, "", new Vector3( 0, 150, 0 ) );
        Build.Label( "lock", s, "locked", new Vector3( 0, 100, 0 ) );
        Build.Label( "gold", s, "", new Vector3( 150, 380, 0 ) );
        Build.Button( "left", s, go, "OnClick", new Vector3( -180, 0, 0 ) );
        Build.Button( "right", s, go, "OnClick", new Vector3( 180, 0, 0 ) );
        Build.Button( "buy", s, go, "OnClick", new Vector3( -80, -250, 0 ) );
        Build.Button( "go", s, go, "OnClick", new Vector3( 80, -250, 0 ) );
        Build.Button( "backBtn", s, go, "OnClick", new Vector3( -180, 380, 0 ) );

        NotEnoughGoldDlg notEnoughGold = Build.Popup<NotEnoughGoldDlg>( "NotEnoughGoldDlg", r );
        // shortGold goes under the Panel of the already hidden popup, which is why the popup is
        // switched off again at the end.
        Build.Label( "shortGold", notEnoughGold.transform.Find( "Panel" ), "0", new Vector3( 0, 40, 0 ) );

        OptionDlg option = Build.Popup<OptionDlg>( "OptionDlg", r );
        Transform panel = option.transform.Find( "Panel" );
        go = option.gameObject;
        // Each option button carries a child label named "Label"; Build.Button returns the button
        // object, whose transform becomes the label's parent.
        Build.Label( "Label", Build.Button( "sound", panel, go, "OnBtnClick", new Vector3( -80, 150, 0 ) ).transform );
        Build.Label( "Label", Build.Button( "control", panel, go, "OnBtnClick", new Vector3( 80, 150, 0 ) ).transform );
        // The three sliders start at the middle value 0.5.
        Build.Slider( "sensitivity", panel, 0.5f, new Vector3( 0, 80, 0 ) );
        Build.Slider( "musicVolume", panel, 0.5f, new Vector3( 0, 20, 0 ) );
        Build.Slider( "soundVolume", panel, 0.5f, new Vector3( 0, -40, 0 ) );

        Build.Popup<ExitDlg>( "ExitDlg", r );
        Build.Popup<RateDlg>( "RateDlg", r );
        Build.Popup<MessageDlg>( "MessageDlg", r );

        RankDlg rank = Build.Add<RankDlg>( "RankDlg", r );
        // ListRow copies row0 for further rows 40 units apart: row 3 lands at local y -120 in
        // List, which is y 180 on the page.
        Transform rankList = Build.Node( "List", rank.transform, new Vector3( 0, 300, 0 ) ).transform;
        Build.Label( "row0", rankList );
        Build.Button( "backBtn", rank.transform, rank.gameObject, "OnClick", new Vector3( -180, 380, 0 ) );

        AchievementDlg achievements = Build.Add<AchievementDlg>( "AchievementDlg", r );
        Transform a = achievements.transform;
        go = achievements.gameObject;
        // Same list layout and row spacing as the ranking page.
        Transform achievementList = Build.Node( "List", a, new Vector3( 0, 300, 0 ) ).transform;
        Build.Label( "row0", achievementList );
        Build.Label( "hint", a, "", new Vector3( 0, -300, 0 ) );
        Build.Button( "getReward", a, go, "OnClick", new Vector3( 0, -360, 0 ) );
        Build.Button( "backBtn", a, go, "OnClick", new Vector3( -180, 380, 0 ) );

        HandDlg hand = BuildHand( r );
        Loading loading = BuildLoading( r );

        // Build.Popup hid the popups, but these two gained children afterwards; ExitDlg, RateDlg
        // and MessageDlg gained none and are not repeated here.
        notEnoughGold.gameObject.SetActiveRecursively( false );
        option.gameObject.SetActiveRecursively( false );
        help.gameObject.SetActiveRecursively( false );
        selectCar.gameObject.SetActiveRecursively( false );
        rank.gameObject.SetActiveRecursively( false );
        achievements.gameObject.SetActiveRecursively( false );
        hand.gameObject.SetActiveRecursively( false );
        loading.gameObject.SetActiveRecursively( false );
        return root;
    }

    /// <summary>
    /// The round's UI: HUD, coin score, countdown, over page, pause popup, hand hint, loading
    /// popup.
    /// </summary>
    public static GameObject BuildGameUi() {
        GameObject root = BuildRoot();
        Transform r = root.transform;

        GameUI hud = Build.Add<GameUI>( "GameUI", r );
        Transform h = hud.transform;
        Transform blood = Build.Node( "BloodEffect", h ).transform;
        Build.Sprite( "left", blood, new Vector3( -200, 0, 0 ) );
        Build.Sprite( "right", blood, new Vector3( 200, 0, 0 ) );
        Build.Label( "ScoreTxt", h, "0", new Vector3( -150, 390, 0 ) );
        Build.Label( "CoinNumTxt", h, "0", new Vector3( 150, 390, 0 ) );
        Transform cue = Build.Node( "AchievementCue", h, new Vector3( 0, 250, 0 ) ).transform;
        Build.Sprite( "tag", cue, new Vector3( -150, 0, 0 ) );
        Transform cueHint = Build.Node( "Hint", cue ).transform;
        Build.Label( "meter", cueHint, "0" );
        Build.Add<UISpriteAnimation>( "ScoreTimes", h, new Vector3( -150, 340, 0 ) ).frames = 10;
        Build.Add<UISpriteAnimation>( "CombosTimesUnits", h, new Vector3( 170, 300, 0 ) ).frames = 10;
        // The combo's tens digit shows only from 10 on.
        Build.Add<UISpriteAnimation>( "CombosTimesTens", h, new Vector3( 140, 300, 0 ) ).gameObject.active = false;
        // Acc starts empty and NitrogenIconSlider full.
        Build.Slider( "Acc", h, 0, new Vector3( 0, -400, 0 ) );
        Build.Slider( "NitrogenIconSlider", h, 1, new Vector3( 0, -370, 0 ) );
        // Steering areas, read by position and collider size, not clicked: the lower left and
        // lower right of the screen.
        Build.Add<BoxCollider>( "leftButton", h, new Vector3( -160, -300, 0 ) ).size = new Vector3( 160, 250, 1 );
        // Mirroring leftButton, a 160-wide box at x 160 spans x 80..240 and y -425..-175, so the
        // two areas reach the sides and nearly the bottom edge, leaving the middle 160 units free.
        Build.Add<BoxCollider>( "rightButton", h, new Vector3( 160, -300, 0 ) ).size = new Vector3( 160, 250, 1 );
        // The pause button sends OnClick to the HUD object, not to PauseDlg.
        Build.Button( "PauseLabel", h, hud.gameObject, "OnClick", new Vector3( 200, 340, 0 ) );
        GameObject touchToGo = Build.Label( "TouchToGo", h, "Touch to go" ).gameObject;

        // Active at the start: Game.FirstStart finds it by name. Faded out until the first coin.
        UIPanel score = Build.Add<UIPanel>( "Score", r );
        score.alpha = 0;
        // Host.Show skips this label while the panel's alpha stays 0.
        Build.Label( "Number", score.transform, "0" );

        CountDownShow countDown = Build.Add<CountDownShow>( "CountDownShow", r );
        Build.Label( "Hint", countDown.transform, "Tap to start", new Vector3( 0, 100, 0 ) );
        // Labels are added from 3 down, so nums[0] shows "3" and nums[2] shows "1".
        countDown.nums = new List<GameObject>();
        for ( int i = 3; i > 0; i-- ) {
            countDown.nums.Add( Build.Label( "num" + i, countDown.transform, i.ToString() ).gameObject );
        }

        // The view is named "DlgOver", not after its class.
        OverDlg over = Build.Add<OverDlg>( "DlgOver", r );
        Transform o = over.transform;
        Build.Label( "score", o, "0", new Vector3( 0, 150, 0 ) );
        Build.Label( "distance", o, "0", new Vector3( 0, 100, 0 ) );
        Build.Label( "gold", o, "0", new Vector3( 0, 50, 0 ) );
        Build.Button( "restart", o, over.gameObject, "OnClick", new Vector3( -80, -150, 0 ) );
        Build.Button( "home", o, over.gameObject, "OnClick", new Vector3( 80, -150, 0 ) );

        // The popup's two buttons become "resume" and "home".
        PauseDlg pause = Build.Popup<PauseDlg>( "PauseDlg", r );
        // The paths reach the buttons Build.Popup made under Panel; after renaming, both still
        // send OnBtnClick to the popup.
        pause.transform.Find( "Panel/confirmBtn" ).name = "resume";
        pause.transform.Find( "Panel/cancelBtn" ).name = "home";

        HandDlg hand = BuildHand( r );
        Loading loading = BuildLoading( r );

        // Only TouchToGo is switched off in the HUD, leaving the rest on; PauseDlg was already
        // hidden by Build.Popup and only had buttons renamed.
        touchToGo.SetActiveRecursively( false );
        countDown.gameObject.SetActiveRecursively( false );
        over.gameObject.SetActiveRecursively( false );
        hand.gameObject.SetActiveRecursively( false );
        loading.gameObject.SetActiveRecursively( false );
        return root;
    }

    /// <summary>
    /// "UI Root" with the UI camera (tagged "UICamera") at the origin.
    /// </summary>
    static GameObject BuildRoot() {
        GameObject root = Build.Node( "UI Root" );
        // The default localPos puts the camera at the root's origin.
        Camera camera = Build.Add<Camera>( "Camera", root.transform );
        camera.gameObject.tag = "UICamera";
        // The UICamera component sits on the same object as the Camera.
        camera.gameObject.AddComponent<UICamera>();
        return root;
    }

    static HandDlg BuildHand( Transform parent ) {
        HandDlg hand = Build.Add<HandDlg>( "HandDlg", parent );
        // The pointer sprite sits inside its own container object, not directly under HandDlg.
        Transform pointerContainer = Build.Node( "pointerContainer", hand.transform ).transform;
        Build.Sprite( "pointer", pointerContainer );
        Build.Label( "content", hand.transform, "", new Vector3( 0, 60, 0 ) );
        return hand;
    }

    static Loading BuildLoading( Transform parent ) {
        Loading loading = Build.Add<Loading>( "Loading", parent );
        // The loading view's "Animation" is a slider starting at 0, 100 below the centre, with the
        // "Flower" sprite at the centre.
        Build.Slider( "Animation", loading.transform, 0, new Vector3( 0, -100, 0 ) );
        Build.Sprite( "Flower", loading.transform );
        return loading;
    }
}
