/*
 * Shows a loading screen while a level loads. Load shows the popup and starts two endless tweens:
 * a slider filling from start to end every 5 s, and a flower turning once per second. It then
 * starts loading the level in the background.
 */
using UnityEngine;
using IceEngine.Utils;
using IceEngine.Core;
using NorleRio;

public class Loading : BasePopupUI {
    const string MAX_PROGRESS = "100";
    UILabel num;
    UISlider animationSlider;
    Transform flower;
    void Awake() {
        //关闭脚本是为了不更新，更新所消耗的时间无法统计
        enabled = false;
    }
    public void Load( string level ) {
        Show();
        animationSlider = transform.Find( "Animation" ).GetComponent<UISlider>();
        flower = transform.Find( "Flower" );
        GoTweenConfig animationConstConfig = new GoTweenConfig();
        // The -1 iteration count with restart makes the fill repeat for as long as the screen is
        // up.
        animationConstConfig.setIterations( -1, GoLoopType.RestartFromBeginning );
        animationConstConfig.floatProp( "sliderValue", 1f );
        Go.to( animationSlider, 5f, animationConstConfig );
        GoTweenConfig loadingConstConfig = new GoTweenConfig();
        loadingConstConfig.setIterations( -1, GoLoopType.RestartFromBeginning );
        loadingConstConfig.vector3ZProp( "localEulerAngles", 360f );
        Go.to( flower, 1f, loadingConstConfig );
        IceEngineCore.InitBehaviour( this );
        // The script is enabled only after the animation setup, just before the load begins.
        enabled = true;
        AsyncUtil.AsyncLoadLevel( level );
    }

    // Update is called once per frame
    void Update() {
    }
}
