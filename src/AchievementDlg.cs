/*
 * Renders the achievements page from LocalDB.achievementsStatusList and pays out rewards. Show
 * switches the page on, caches and clears the hint label, then fills one label row per entry,
 * copying row0 for missing rows and hiding leftover ones. Clicks arrive in OnClick, which picks
 * the action by the name of the hit collider.
 */
using UnityEngine;
using System.Collections.Generic;
using IceEngine.Interfaces;

/// <summary>
/// The achievements page: one row per achievement under "List" (name, introduction, reward,
/// state); "getReward" takes the gold of every unlocked one.
/// </summary>
public class AchievementDlg : BaseUI {

    /// <summary>
    /// Set on the first Show; GetReward writes to it, so Show has to run before any click.
    /// </summary>
    UILabel hint;

    public override void Show() {
        base.Show();
        if ( !hint ) {
            hint = transform.Find( "hint" ).GetComponent<UILabel>();
        }
        hint.text = string.Empty;
        ShowList();
    }

    void ShowList() {
        Transform list = transform.Find( "List" );
        List<AchievementStatusObj> achievements = LocalDB.achievementsStatusList;
        for ( int i = 0; i < achievements.Count; i++ ) {
            AchievementStatusObj a = achievements[ i ];
            // Missing rows are copied from row0: with 3 entries and only row0, rows 1 and 2 are
            // made 40 and 80 below it.
            UILabel row = ListRow( list, i );
            // Reactivated because an earlier call may have hidden this row.
            row.gameObject.SetActiveRecursively( true );
            row.text = a.name + ": " + a.introduction + "  " + a.gold + " gold  " + StateText( a.status );
        }
        // Rows past the list are hidden, not destroyed: 5 rows for 3 entries hides rows 3 and 4.
        for ( int i = achievements.Count; i < list.childCount; i++ ) {
            list.GetChild( i ).gameObject.SetActiveRecursively( false );
        }
    }

    static string StateText( int status ) {
        switch ( status ) {
            case 1: return "unlocked";
            case 2: return "rewarded";
            // Any status other than 1 or 2 reads as locked.
            default: return "locked";
        }
    }

    /// <summary>
    /// Each unlocked achievement (status 1) is marked rewarded (2) and its gold added.
    /// </summary>
    void GetReward() {
        // saveAchievement sorts the list, so the unlocked ones are collected first.
        List<AchievementStatusObj> unlocked = LocalDB.achievementsStatusList.FindAll( a => a.status == 1 );
        if ( unlocked.Count == 0 ) {
            hint.text = "No reward to take yet.";
            return;
        }
        int gold = 0;
        foreach ( AchievementStatusObj a in unlocked ) {
            LocalDB.saveAchievement( a.name, 2 );
            gold += a.gold;
        }
        // Gold is summed first and added once: two unlocked entries worth 50 and 100 add 150,
        // saved in a single call.
        LocalDB.gold += gold;
        LocalDB.hasGotAchievement = true;
        LocalDB.save();
        hint.text = "+" + gold + " gold";
        ShowList();
    }

    private void OnClick() {
        IFacade facade = IceEngine.Patterns.Facade.Instance;
        facade.SendNotification( "playSound", "click" );
        // The last-hit collider names the button; any other name does nothing.
        GameObject obj = UICamera.lastHit.collider.gameObject;
        switch ( obj.name ) {
            case "getReward":
                GetReward();
                break;
            case "backBtn":
                facade.SendNotification( "showMain" );
                Hide();
                break;
        }
    }
}
