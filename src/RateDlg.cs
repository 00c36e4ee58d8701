using UnityEngine;

/// <summary>
/// The rate popup; confirm opens the game's store page.
/// </summary>
public class RateDlg : ConfirmDlg {

    public const string STORE_URL = "market://details?id=com.motogame";

    protected override void OnConfirm() {
        Application.OpenURL( STORE_URL );
        Hide();
    }
}
