using UnityEngine;
using System.Collections.Generic;
using IceEngine.Interfaces;

/// <summary>
/// The ranking page: one row per entry of LocalDB.rankList (place, name, score) under "List".
/// </summary>
public class RankDlg : BaseUI {

    public override void Show() {
        base.Show();
        Transform list = transform.Find( "List" );
        List<TaltetixRankItem> ranks = LocalDB.rankList;
        for ( int i = 0; i < ranks.Count; i++ ) {
            UILabel row = ListRow( list, i );
            row.gameObject.SetActiveRecursively( true );
            row.text = ( i + 1 ) + ". " + ranks[ i ].data + "  " + (int)ranks[ i ].score;
        }
        // Rows left from a longer list are hidden.
        for ( int i = ranks.Count; i < list.childCount; i++ ) {
            list.GetChild( i ).gameObject.SetActiveRecursively( false );
        }
    }

    private void OnClick() {
        IFacade facade = IceEngine.Patterns.Facade.Instance;
        facade.SendNotification( "playSound", "click" );
        GameObject obj = UICamera.lastHit.collider.gameObject;
        if ( obj.name.Equals( "backBtn" ) ) {
            facade.SendNotification( "showMain" );
            Hide();
        }
    }
}
