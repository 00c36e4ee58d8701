using UnityEngine;

/// <summary>
/// The exit popup, with the exit ad; confirm saves and quits.
/// </summary>
public class ExitDlg : ConfirmDlg {

    public override void Show( GameObject parent ) {
        base.Show( parent );
        TaltetixAd.Instance.ShowTaltetixExitAds();
    }

    protected override void OnConfirm() {
        LocalDB.save();
        Application.Quit();
    }
}
