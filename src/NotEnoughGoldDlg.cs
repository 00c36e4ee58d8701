/*
 * A confirm dialog that shows the parent car screen's gold shortfall; confirming hides it and
 * opens the free-coin offer.
 */
using UnityEngine;
using NorleRio;
public class NotEnoughGoldDlg : ConfirmDlg {

    protected override void OnConfirm() {
        Hide();
        TaltetixAd.Instance.ShowFreeCoin();
    }

    public override void Show(GameObject parent) {
        base.Show(parent);
        UILabel label = transform.Find("Panel/shortGold").GetComponent<UILabel>();
        // The parent must carry a SelectCarDlg. Unlike the base Show, which returns early on a
        // null parent, this line does not handle one.
        SelectCarDlg selectCarDlg = parent.GetComponent<SelectCarDlg>();
        label.text = selectCarDlg.ShortGold.ToString();
    }
}
