/*
 * Edits the options on working copies: Show loads the toggle states from LocalDB into fields and
 * the slider values into the sliders. Toggle clicks flip the copies and relabel the buttons.
 * OnConfirm writes every value back, saves LocalDB and has SoundPlayer apply the settings, so
 * nothing reaches LocalDB until confirm.
 */
using UnityEngine;
using IceEngine.Patterns;

/// <summary>
/// The options popup: "sound" (on/off) and "control" (tilt/buttons) toggle, the sliders
/// "sensitivity", "musicVolume" and "soundVolume"; confirm saves them, cancel drops them.
/// </summary>
public class OptionDlg : ConfirmDlg {

    /// <summary>
    /// Working copies of the two toggles; LocalDB keeps the old values until OnConfirm.
    /// </summary>
    bool soundOff;
    bool isGravitySensor;

    public override void Show( GameObject parent ) {
        base.Show( parent );
        soundOff = LocalDB.soundOff;
        isGravitySensor = LocalDB.isGravitySensor;
        Slider( "sensitivity" ).sliderValue = LocalDB.gravitySensor;
        Slider( "musicVolume" ).sliderValue = LocalDB.musicVolume;
        Slider( "soundVolume" ).sliderValue = LocalDB.soundVolume;
        ShowToggles();
    }

    public override void OnBtnClick() {
        // The button is chosen by the name of the object the UI camera last hit.
        switch ( UICamera.lastHit.collider.gameObject.name ) {
            case "sound":
                Facade.Instance.SendNotification( "playSound", "click" );
                soundOff = !soundOff;
                ShowToggles();
                break;
            case "control":
                Facade.Instance.SendNotification( "playSound", "click" );
                isGravitySensor = !isGravitySensor;
                ShowToggles();
                break;
            // Any other button is left to ConfirmDlg.OnBtnClick.
            default:
                base.OnBtnClick();
                break;
        }
    }

    protected override void OnConfirm() {
        LocalDB.soundOff = soundOff;
        LocalDB.isGravitySensor = isGravitySensor;
        LocalDB.gravitySensor = Slider( "sensitivity" ).sliderValue;
        LocalDB.musicVolume = Slider( "musicVolume" ).sliderValue;
        LocalDB.soundVolume = Slider( "soundVolume" ).sliderValue;
        // The values are saved to LocalDB before SoundPlayer applies the settings.
        LocalDB.save();
        SoundPlayer.Instance.ApplySettings();
        Hide();
    }

    /// <summary>
    /// Each toggle button shows its state in its child label "Label".
    /// </summary>
    void ShowToggles() {
        transform.Find( "Panel/sound/Label" ).GetComponent<UILabel>().text = soundOff ? "sound off" : "sound on";
        transform.Find( "Panel/control/Label" ).GetComponent<UILabel>().text = isGravitySensor ? "tilt" : "buttons";
    }

    /// <summary>
    /// The name is taken under "Panel"; a missing child makes Find return null and GetComponent
    /// throw.
    /// </summary>
    UISlider Slider( string name ) {
        return transform.Find( "Panel/" + name ).GetComponent<UISlider>();
    }
}
