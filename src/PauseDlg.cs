using UnityEngine;
using IceEngine.Patterns;

/// <summary>
/// The pause popup over the HUD: "resume" goes on with the round, "home" loads the menu.
/// </summary>
public class PauseDlg : ConfirmDlg {

    public override void OnBtnClick() {
        Facade.Instance.SendNotification( "playSound", "click" );
        switch ( UICamera.lastHit.collider.gameObject.name ) {
            case "resume":
                Hide();
                Game.Instance.Resume();
                break;
            case "home":
                Hide();
                UIMediator.FindView<Loading>().Load( "Menu" );
                break;
        }
    }
}
