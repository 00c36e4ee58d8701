using UnityEngine;
using IceEngine.Interfaces;

/// <summary>
/// The game-over page (object "DlgOver"): the round's score, distance and gold; restart or go
/// home. A popup closing over it shows it again, so the score is recorded only on the first Show
/// of a round.
/// </summary>
public class OverDlg : BaseUI {

    public const string PLAYER_NAME = "Player";

    bool scoreRecorded;

    public override void Show() {
        base.Show();
        int score = (int)Global.m_score;
        Transform trans = this.transform;
        trans.Find( "score" ).GetComponent<UILabel>().text = score.ToString();
        trans.Find( "distance" ).GetComponent<UILabel>().text = ( (int)Global.m_distance ).ToString();
        trans.Find( "gold" ).GetComponent<UILabel>().text = Game.Instance.goldThisTime.ToString();
        if ( !scoreRecorded ) {
            scoreRecorded = true;
            LocalDB.addScore( PLAYER_NAME, score );
            LocalDB.save();
        }
    }

    private void OnClick() {
        IFacade facade = IceEngine.Patterns.Facade.Instance;
        facade.SendNotification( "playSound", "click" );
        GameObject obj = UICamera.lastHit.collider.gameObject;
        switch ( obj.name ) {
            case "restart":
                // A new round: its score is recorded again.
                scoreRecorded = false;
                Hide();
                Game.Instance.RestartGame();
                break;
            case "home":
                UIMediator.FindView<Loading>().Load( "Menu" );
                break;
        }
    }
}
