using UnityEngine;
using IceEngine.Interfaces;

/// <summary>
/// The moto page: browse the motos, buy a locked one with gold, ride an unlocked one.
/// </summary>
public class SelectCarDlg : BaseUI {

    /// <summary>
    /// Gold missing for the last buy that failed; NotEnoughGoldDlg shows it.
    /// </summary>
    public int ShortGold;

    /// <summary>
    /// The moto shown, 0 to Global.MAIN_MOTO_NUM - 1.
    /// </summary>
    int car;

    public override void Show() {
        base.Show();
        car = LocalDB.selectCar < 0 ? 0 : LocalDB.selectCar;
        ShowCar();
    }

    public static bool IsUnlocked( int car ) {
        return ( LocalDB.unlockCar & ( 1 << car ) ) != 0;
    }

    private void OnClick() {
        IFacade facade = IceEngine.Patterns.Facade.Instance;
        facade.SendNotification( "playSound", "click" );
        GameObject obj = UICamera.lastHit.collider.gameObject;
        switch ( obj.name ) {
            case "left":
                car = ( car + Global.MAIN_MOTO_NUM - 1 ) % Global.MAIN_MOTO_NUM;
                ShowCar();
                break;
            case "right":
                car = ( car + 1 ) % Global.MAIN_MOTO_NUM;
                ShowCar();
                break;
            case "buy":
                Buy();
                break;
            case "go":
                if ( IsUnlocked( car ) ) {
                    LocalDB.selectCar = car;
                    UIMediator.FindView<Loading>().Load( "Game" );
                }
                break;
            case "backBtn":
                facade.SendNotification( "showMain" );
                Hide();
                break;
        }
    }

    /// <summary>
    /// Short of gold, the shortfall is kept in ShortGold and NotEnoughGoldDlg opens over this
    /// page.
    /// </summary>
    void Buy() {
        if ( IsUnlocked( car ) ) {
            return;
        }
        int price = Global.CAR_PRICES[ car ];
        if ( LocalDB.gold < price ) {
            ShortGold = price - LocalDB.gold;
            UIMediator.FindView<NotEnoughGoldDlg>().Show( gameObject );
            return;
        }
        LocalDB.gold -= price;
        LocalDB.unlockCar = (byte)( LocalDB.unlockCar | ( 1 << car ) );
        LocalDB.save();
        ShowCar();
    }

    void ShowCar() {
        Transform trans = this.transform;
        trans.Find( "name" ).GetComponent<UILabel>().text = "Moto " + ( car + 1 );
        trans.Find( "price" ).GetComponent<UILabel>().text = Global.CAR_PRICES[ car ].ToString();
        trans.Find( "gold" ).GetComponent<UILabel>().text = LocalDB.gold.ToString();
        trans.Find( "lock" ).gameObject.SetActiveRecursively( !IsUnlocked( car ) );
    }
}
