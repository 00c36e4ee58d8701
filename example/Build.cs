/*
 * Creates scene objects in code. Node makes a named object under an optional parent at a local
 * position, and the other helpers start from it and add a component with its first setting. Popup
 * assembles a whole hidden dialog tree from those pieces.
 */
using UnityEngine;

/// <summary>
/// What the scene editor does for a level: makes objects with the components and children the
/// scripts look up.
/// </summary>
public static class Build {

    public static GameObject Node( string name, Transform parent = null, Vector3 localPos = default( Vector3 ) ) {
        GameObject go = new GameObject( name );
        // The parent is set before the position, so localPos is measured from the parent; with no
        // parent the object sits at the root and localPos is its world position.
        go.transform.parent = parent;
        go.transform.localPosition = localPos;
        return go;
    }

    public static T Add<T>( string name, Transform parent = null, Vector3 localPos = default( Vector3 ) ) where T : Component {
        return Node( name, parent, localPos ).AddComponent<T>();
    }

    public static UILabel Label( string name, Transform parent, string text = "", Vector3 localPos = default( Vector3 ) ) {
        UILabel label = Add<UILabel>( name, parent, localPos );
        label.text = text;
        return label;
    }

    /// <summary>A button: a collider NGUI can hit and a message to the handler's method.</summary>
    public static GameObject Button( string name, Transform parent, GameObject handler, string function = "OnClick", Vector3 localPos = default( Vector3 ) ) {
        GameObject go = Node( name, parent, localPos );
        // The 100 by 50 box is the hit area, centred on the button's position.
        go.AddComponent<BoxCollider>().size = new Vector3( 100, 50, 1 );
        UIButtonMessage message = go.AddComponent<UIButtonMessage>();
        message.target = handler;
        // A click sends functionName to target, which need not be the button's own object.
        message.functionName = function;
        return go;
    }

    public static UISlider Slider( string name, Transform parent, float value = 0, Vector3 localPos = default( Vector3 ) ) {
        UISlider slider = Add<UISlider>( name, parent, localPos );
        slider.sliderValue = value;
        return slider;
    }

    public static UISprite Sprite( string name, Transform parent, Vector3 localPos = default( Vector3 ) ) {
        return Add<UISprite>( name, parent, localPos );
    }

    /// <summary>A popup as ConfirmDlg expects it, hidden; more children go under its Panel.</summary>
    public static T Popup<T>( string name, Transform parent ) where T : ConfirmDlg {
        GameObject go = Node( name, parent );
        T dlg = go.AddComponent<T>();
        Transform panel = Add<UIPanel>( "Panel", go.transform ).transform;
        Transform bounds = Node( "Bounds", go.transform ).transform;
        Node( "Up", bounds, new Vector3( 0, 150, 0 ) );
        Node( "Down", bounds, new Vector3( 0, -150, 0 ) );
        Sprite( "backgroundMid", bounds );
        // Both buttons send the same OnBtnClick to the popup root, so only their names set them
        // apart; callers may rename them after this returns.
        Button( "confirmBtn", panel, go, "OnBtnClick", new Vector3( -80, -100, 0 ) );
        Button( "cancelBtn", panel, go, "OnBtnClick", new Vector3( 80, -100, 0 ) );
        // Children added under Panel after this call start out active, so callers that add any
        // must switch the popup off again.
        go.SetActiveRecursively( false );
        return dlg;
    }
}
