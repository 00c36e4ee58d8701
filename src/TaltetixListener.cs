using UnityEngine;
using System;

/// <summary>
/// Receives the answers of the Android side, which sends them as a message with one string to
/// the GameObject named "TaltetixListener", and raises them as events.
/// </summary>
public class TaltetixListener : MonoBehaviour {

    public const string OBJECT_NAME = "TaltetixListener";

    public static event Action<int> GetFreeGoldSuccessEvent;
    public static event Action<bool, string> OnGoogleCloudLoadResultEvent;
    public static event Action<string> GoogleAuthResultEvent;

    private static TaltetixListener _instance;

    /// <summary>
    /// Made on first use and kept across levels; made again if it was destroyed.
    /// </summary>
    public static TaltetixListener instance {
        get {
            if ( _instance == null ) {
                GameObject go = new GameObject( OBJECT_NAME );
                DontDestroyOnLoad( go );
                _instance = go.AddComponent<TaltetixListener>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The offer wall credited gold; the message is the amount.
    /// </summary>
    public void OnGetFreeGoldSuccess( string gold ) {
        int value;
        if ( !int.TryParse( gold, out value ) ) {
            Debug.LogError( "bad free gold amount: " + gold );
            return;
        }
        if ( GetFreeGoldSuccessEvent != null ) {
            GetFreeGoldSuccessEvent( value );
        }
    }

    /// <summary>
    /// "1|data" for a loaded slot, "0|reason" for a failure.
    /// </summary>
    public void OnGoogleCloudLoadResult( string result ) {
        bool success = false;
        string data = null;
        if ( result != null ) {
            int bar = result.IndexOf( '|' );
            success = result.StartsWith( "1" );
            data = bar >= 0 ? result.Substring( bar + 1 ) : string.Empty;
        }
        if ( OnGoogleCloudLoadResultEvent != null ) {
            OnGoogleCloudLoadResultEvent( success, data );
        }
    }

    /// <summary>
    /// "success", "signedout" or "error:reason".
    /// </summary>
    public void OnGoogleAuthResult( string result ) {
        if ( GoogleAuthResultEvent != null ) {
            GoogleAuthResultEvent( result );
        }
    }
}
