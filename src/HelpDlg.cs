/*
 * Plays a click sound, then acts on the clicked collider's name. Back sends "showMain" and hides
 * the screen, "rate" sends "showRate" with this object, and "Box" opens the more-games page.
 */
using UnityEngine;
using IceEngine.Interfaces;

public class HelpDlg : BaseUI {

    private void OnClick() {
        IFacade facade = IceEngine.Patterns.Facade.Instance;
        facade.SendNotification( "playSound", "click" );
        GameObject obj = UICamera.lastHit.collider.gameObject;
        if ( obj.name.Equals( "backBtn" ) ) {
            facade.SendNotification( "showMain" );
            Hide();
        }
        if ( obj.name.Equals( "rate" ) ) {
            facade.SendNotification( "showRate", gameObject );
        }
        if ( obj.name.Equals( "Box" ) ) {
            TaltetixAd.Instance.ShowMoreGame();
        }
    }
}
