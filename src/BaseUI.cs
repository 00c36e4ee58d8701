using UnityEngine;

/// <summary>
/// Base of every screen: Show turns its object on, Hide ends in RemoveSelf, which turns it off.
/// </summary>
public class BaseUI : MonoBehaviour {

    /// <summary>
    /// Distance between two rows of a list (see ListRow).
    /// </summary>
    const float ROW_HEIGHT = 40f;

    public virtual void Show() {
        gameObject.SetActiveRecursively( true );
    }

    /// <summary>
    /// Subclasses that give something back when closing (ConfirmDlg) do it in RemoveSelf, so
    /// Hide must end there.
    /// </summary>
    public virtual void Hide() {
        RemoveSelf();
    }

    public virtual void RemoveSelf() {
        gameObject.SetActiveRecursively( false );
    }

    /// <summary>
    /// The label of row <paramref name="index"/> in a list; missing rows are copied from row 0
    /// and placed one row height further down.
    /// </summary>
    protected static UILabel ListRow( Transform list, int index ) {
        if ( index < list.childCount ) {
            return list.GetChild( index ).GetComponent<UILabel>();
        }
        Transform first = list.GetChild( 0 );
        GameObject row = Object.Instantiate( first.gameObject ) as GameObject;
        row.name = "row" + index;
        row.transform.parent = list;
        row.transform.localPosition = first.localPosition + new Vector3( 0, -ROW_HEIGHT * index, 0 );
        return row.GetComponent<UILabel>();
    }
}

namespace NorleRio {

    /// <summary>
    /// A screen shown over another one.
    /// </summary>
    public class BasePopupUI : BaseUI {

        /// <summary>
        /// Whether the object the popup sits in is active; setting it turns that object on or
        /// off. True when the popup has no parent.
        /// </summary>
        public bool parentEnabled {
            get {
                Transform parent = transform.parent;
                return parent == null || parent.gameObject.active;
            }
            set {
                Transform parent = transform.parent;
                if ( parent != null ) {
                    parent.gameObject.active = value;
                }
            }
        }
    }
}
