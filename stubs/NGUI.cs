// Stand-in for NGUI (the UI kit): the widgets the game scripts read and write, and the click path
// from the UI camera to a button's handler.
using UnityEngine;

public class UILabel : MonoBehaviour {
    public string text = "";
}

public class UISlider : MonoBehaviour {
    /// <summary>Stored value; sliderValue keeps it within 0..1 as NGUI does.</summary>
    public float rawValue = 1f;

    public float sliderValue {
        get { return rawValue; }
        set { rawValue = Mathf.Clamp01( value ); }
    }
}

public class UIPanel : MonoBehaviour {
    public float alpha = 1f;
}

public class UISprite : MonoBehaviour {
    public float alpha = 1f;
}

/// <summary>
/// A strip of sprite frames; the game only steps it by hand with gotoAndStop.
/// </summary>
public class UISpriteAnimation : MonoBehaviour {
    /// <summary>Number of sprite frames (set by the scene).</summary>
    public int frames = 10;
    int mIndex;

    public int currentFrame { get { return mIndex; } }

    /// <summary>Reads the frame list again; the current frame is kept within it.</summary>
    public void RebuildSpriteList() {
        mIndex = Clamp( mIndex );
    }

    public void gotoAndStop( int frame ) {
        mIndex = Clamp( frame );
    }

    int Clamp( int frame ) {
        return frames <= 0 ? 0 : Mathf.Clamp( frame, 0, frames - 1 );
    }
}

/// <summary>
/// Sits on the UI camera. Holds what the last UI event hit and the camera that saw it.
/// </summary>
public class UICamera : MonoBehaviour {
    public static RaycastHit lastHit;
    public static Camera currentCamera;

    void OnEnable() {
        // The UI camera of the level just loaded handles the touches from now on.
        Camera cam = GetComponent<Camera>();
        if ( cam ) {
            currentCamera = cam;
        }
    }

    /// <summary>
    /// Clicks a button as a touch on it would: only when it is active and its collider enabled.
    /// Returns whether the click went through.
    /// </summary>
    public static bool Click( GameObject button ) {
        if ( !button || !button.active ) {
            return false;
        }
        Collider col = button.collider;
        if ( !col || !col.enabled ) {
            return false;
        }
        UICamera ui = (UICamera)FindObjectOfType( typeof( UICamera ) );
        Camera cam = ui ? ui.GetComponent<Camera>() : null;
        currentCamera = cam ? cam : Camera.main;
        lastHit = new RaycastHit();
        lastHit.collider = col;
        lastHit.point = button.transform.position;
        button.SendMessage( "OnClick", null, SendMessageOptions.DontRequireReceiver );
        return true;
    }
}

/// <summary>
/// Forwards a click on its button to functionName on target (the button itself when unset).
/// </summary>
public class UIButtonMessage : MonoBehaviour {
    public GameObject target;
    public string functionName = "OnClick";

    void OnClick() {
        GameObject t = target ? target : gameObject;
        if ( t == gameObject && functionName == "OnClick" ) {
            return; // would only call itself again
        }
        t.SendMessage( functionName, null, SendMessageOptions.DontRequireReceiver );
    }
}
