/*
 * A confirm dialog whose confirm button only hides it, just as cancel does.
 */
using UnityEngine;
using NorleRio;

public class MessageDlg : ConfirmDlg {

    protected override void OnConfirm() {
        Hide();
    }
}
