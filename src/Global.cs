using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide settings (per moto arrays are indexed by LocalDB.selectCar) and the state of the
/// running round.
/// </summary>
public static class Global {

    #region motos
    public const int MAIN_MOTO_NUM = 3;
    // Gold needed to unlock each moto; moto 0 is owned from the start.
    public static int[] CAR_PRICES = { 0, 2000, 5000 };
    // Top speed with nitro.
    public static float[] MAX_CAR_SPEED = { 55f, 65f, 75f };
    // Nitro acceleration (units per second per second along z).
    public static Vector3[] CAR_ACCS = { new Vector3(0, 0, 10f), new Vector3(0, 0, 12f), new Vector3(0, 0, 15f) };
    // Speed above START_CAR_SPEED that adds one to the score multiplier.
    public static float[] SCORE_MULTI_STEP = { 8f, 9f, 10f };
    // Riding speed without nitro.
    public static Vector3 START_CAR_SPEED = new Vector3(0, 0, 30f);

    // Caps are (moto rank + upgrade rank) * per rank + base; see Game.NitrogenTimeCap,
    // Game.ScoreCap and Game.CoinCap.
    public static int[] CAR_NITROGEN_RANK = { 1, 2, 3 };
    public static int CAR_NITROGENTIME_CAP_PER_RANK = 1;
    public static int CAR_BASE_NITROGENTIME_CAP = 3;
    public static int[] CAR_SCORE_RANK = { 1, 2, 3 };
    public static int CAR_SCORE_CAP_PER_RANK = 50;
    public static int CAR_BASE_SCORE_CAP = 100;
    // A coin is worth at least 1 even at the start combo of -1.
    public static int[] CAR_COIN_RANK = { 1, 2, 3 };
    public static int CAR_COIN_CAP_PER_RANK = 1;
    public static int CAR_BASE_COIN_CAP = 2;

    // Clip names of the rider's Animation.
    public const string MOTO_ANIMATIONS_DEATH = "death";
    public const string MOTO_ANIMATIONS_ATTACKING = "attacking";
    public const string MOTO_ANIMATIONS_READYTOATTACKING = "readyToAttacking";
    public const string MOTO_ANIMATIONS_RIDE_ON = "rideOn";
    public const string MOTO_ANIMATIONS_READY_TO_GO = "readyToGo";
    public const string MOTO_ANIMATIONS_RUNNING = "running";
    #endregion

    #region road
    // x of the lanes that items and NPC motos use.
    public static float[] LANES = { -3f, 0f, 3f };
    // Prefab names under Resources "Item/", indexed by the Item type constants.
    public static string[] ITEM_NAME = { "Coin", "Obstacle", "Cliff", "Nitro", "Knife", "Bottle", "Stick" };
    // Seconds within which a second kill counts as a combo.
    public static float COMBOS_TIME = 3f;
    #endregion

    #region look
    public static List<Color> SKYBOX_COLOR = new List<Color> {
        new Color(0.55f, 0.75f, 1f, 1f),
        new Color(1f, 0.6f, 0.35f, 1f),
        new Color(0.3f, 0.25f, 0.55f, 1f),
        new Color(0.7f, 0.9f, 0.8f, 1f)
    };
    // Seconds of one sky colour blend.
    public static float SKYBOX_COLOR_CHANGE_TIME = 10f;
    public static float POPUP_DIALOG_ANIMATION_TIME = 0.3f;
    public static float PLAY_ADDCOIN_ANIMATION_TIME = 0.5f;
    #endregion

    #region round state
    public static bool m_gamePause = false;
    public static float m_score = 0;
    public static float m_distance = 0;
    public static int m_scoreMultiFactor = 1;
    // The prop in the rider's hand (Item.KNIFE, BOTTLE or STICK), -1 for none.
    public static int propsType = -1;
    // NPC motos kept ahead of the rider.
    public static int maxNpcCarNum = 4;
    #endregion
}
