/*
 * Shows a hint bubble with a pointer for one of five help topics. Show clamps the id, sets the
 * text, mirrors the pointer for the upgrade hint and moves the bubble to Positions[id]. Callers
 * must fill that position before showing, as MainMenu does for the achievement hint.
 */
using UnityEngine;
using NorleRio;

public class HandDlg : BasePopupUI {
    static readonly string[] HELP_CONTENTS = {
 "See all the achievements\n you can be got.",
 "Click to get the\n achievement rewards.",
 "Upgrade the moto",
 "Throw to the NPCMoto in a line",
 "Buy this better moto"};

    /// <summary>
    /// One slot per topic; a slot nobody has set is the zero vector.
    /// </summary>
    public static Vector3[] Positions = new Vector3[ HELP_CONTENTS.Length ];
    public static int OPEN_ACHIEVEMENT = 0;
    public static int GET_ACHIEVEMENT = 1;
    public static int UPGRADE_MOTO = 2;
    public static int ATTACKING_MOTO = 3;
    public static int BUYING_MOTO = 4;

    private const string HELP_OPEN_ACHIEVEMENT = "See all the achievements\n you can be got.";
    private const string HELP_GET_ACHIEVEMENT = "Click to get the\n achievement rewards.";
    private const string HELP_UPGRADE_MOTO = "Upgrade the moto";
    private const string HELP_ATTACKING_MOTO = "Throw to the NPCMoto in a line";
    private const string HELP_BUYING_MOTO = "Buy this better moto";

    private Transform pointerContainer;
    private UILabel content;

    public void Show( int id ) {
        // Out-of-range ids are clamped, so -3 becomes 0 and 9 becomes 4.
        id = id < 0 ? 0 : ( id >= HELP_CONTENTS.Length ? HELP_CONTENTS.Length - 1 : id );
	    Transform trans = this.transform;
        if ( !pointerContainer ) {
            pointerContainer = trans.Find( "pointerContainer" );
        }
        if ( id == UPGRADE_MOTO ) {
            // Turning the container 180° about y mirrors the pointer for the upgrade hint.
            pointerContainer.eulerAngles = new Vector3( 0, 180, 0 );
        } else {
            pointerContainer.eulerAngles = new Vector3( 0, 0, 0 );
        }
        if ( !content ) {
            content = trans.Find( "content" ).GetComponent<UILabel>();
        }
        content.text = HELP_CONTENTS[ id ];
        if ( id == ATTACKING_MOTO ) {
            // Only the attacking hint treats its stored position as world space; the others use it
            // as a local position.
            trans.position = Positions[ id ];
        } else {
            trans.localPosition = Positions[ id ];
        }
        base.Show();
        enabled = true;
    }
}
