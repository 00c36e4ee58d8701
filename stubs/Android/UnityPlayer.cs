// Stand-in for com.unity3d.player.UnityPlayer (the Java side of Unity on Android): the running
// activity, and UnitySendMessage, with which Java code sends a string to a GameObject's method.
using UnityEngine;

namespace com.unity3d.player {
    public class UnityPlayer {
        public static object currentActivity = new UnityPlayerActivity();

        public static void UnitySendMessage( string gameObjectName, string methodName, string message ) {
            GameObject go = GameObject.Find( gameObjectName );
            if ( !go ) {
                Debug.LogWarning( "UnitySendMessage: object " + gameObjectName + " not found" );
                return;
            }
            go.SendMessage( methodName, message );
        }
    }

    /// <summary>The game's Android activity.</summary>
    public class UnityPlayerActivity { }
}
