// Stand-in for Unity's input, screen and time (UnityEngine). The host feeds touches, keys, taps and
// tilt; a key or button "down" lasts one frame; time moves only with the frame loop.
using System.Collections.Generic;

namespace UnityEngine {

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, Escape, Home }

    public struct Touch {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input {
        static List<Touch> touchList = new List<Touch>();
        static List<KeyCode> keysDown = new List<KeyCode>();
        static bool mouseDown;

        public static Vector3 acceleration { get; set; }
        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static bool GetKeyDown( KeyCode key ) { return keysDown.Contains( key ); }
        public static bool GetMouseButtonDown( int button ) { return button == 0 && mouseDown; }

        /// <summary>Host: a finger touches (or stays on) the screen at the given point.</summary>
        public static void SetTouch( int fingerId, Vector2 position ) {
            int i = touchList.FindIndex( t => t.fingerId == fingerId );
            Touch touch = new Touch { fingerId = fingerId, position = position, deltaTime = Time.deltaTime };
            touch.phase = i < 0 ? TouchPhase.Began : position.x == touchList[ i ].position.x && position.y == touchList[ i ].position.y ? TouchPhase.Stationary : TouchPhase.Moved;
            if ( i < 0 ) {
                touchList.Add( touch );
            } else {
                touchList[ i ] = touch;
            }
        }
        /// <summary>Host: the finger leaves the screen; the touch reads Ended for one frame.</summary>
        public static void EndTouch( int fingerId ) {
            int i = touchList.FindIndex( t => t.fingerId == fingerId );
            if ( i >= 0 ) {
                Touch touch = touchList[ i ];
                touch.phase = TouchPhase.Ended;
                touchList[ i ] = touch;
            }
        }
        /// <summary>Host: a key is pressed for the next frame.</summary>
        public static void PressKey( KeyCode key ) { keysDown.Add( key ); }
        /// <summary>Host: a tap at the given point (mouse button 0 down for one frame).</summary>
        public static void Click( Vector2 position ) {
            mousePosition = position;
            mouseDown = true;
        }

        /// <summary>End of frame: "down" states end, ended touches go, the others hold still.</summary>
        internal static void EndFrame() {
            keysDown.Clear();
            mouseDown = false;
            touchList.RemoveAll( t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled );
            for ( int i = 0; i < touchList.Count; i++ ) {
                Touch t = touchList[ i ];
                t.phase = TouchPhase.Stationary;
                t.deltaTime = Time.deltaTime;
                touchList[ i ] = t;
            }
        }
    }

    public static class Screen {
        public static int width { get { return 480; } }
        public static int height { get { return 854; } }
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }
}
