// Stand-in for Unity's platform services (UnityEngine): the application, saved preferences,
// resources beside the program, logging, the device's vibrator, sound sources (which print what they
// play) and the bridge to the Android side (handed to the C# class named like the Java class).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {

    public static class Debug {
        public static void LogWarning( object message ) { Console.WriteLine( "warning: " + message ); }
        public static void LogError( object message ) { Console.WriteLine( "error: " + message ); }
    }

    public static class Application {
        public static int targetFrameRate;
        public static string loadedLevelName { get; internal set; }
        /// <summary>The data folder: $MOTO_DATA_DIR, else a folder in the user's local data.</summary>
        public static string persistentDataPath {
            get {
                string dir = Environment.GetEnvironmentVariable( "MOTO_DATA_DIR" );
                if ( string.IsNullOrEmpty( dir ) ) {
                    dir = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), "MotoGame" );
                }
                Directory.CreateDirectory( dir );
                return dir;
            }
        }
        public static void LoadLevel( string name ) { Engine.RequestLevel( name ); }
        public static void Quit() {
            Console.WriteLine( "[app] quit" );
            PlayerPrefs.Save();
            Engine.quitRequested = true;
        }
        /// <summary>
        /// Only prints the address, where Unity's OpenURL opens it.
        /// </summary>
        public static void OpenURL( string url ) { Console.WriteLine( "[app] open url " + url ); }
    }

    /// <summary>Kept in prefs.json in the data folder: read on first use, written by Save.</summary>
    public static class PlayerPrefs {
        class Store {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store store;

        static string FilePath { get { return Path.Combine( Application.persistentDataPath, "prefs.json" ); } }
        static Store Data {
            get {
                if ( store == null ) {
                    store = File.Exists( FilePath ) ? JsonSerializer.Deserialize<Store>( File.ReadAllText( FilePath ) ) : new Store();
                }
                return store;
            }
        }

        public static int GetInt( string key, int defaultValue ) { int v; return Data.ints.TryGetValue( key, out v ) ? v : defaultValue; }
        public static float GetFloat( string key, float defaultValue ) { float v; return Data.floats.TryGetValue( key, out v ) ? v : defaultValue; }
        public static string GetString( string key, string defaultValue ) { string v; return Data.strings.TryGetValue( key, out v ) ? v : defaultValue; }
        public static void SetInt( string key, int value ) { Data.ints[ key ] = value; }
        public static void SetFloat( string key, float value ) { Data.floats[ key ] = value; }
        public static void SetString( string key, string value ) { Data.strings[ key ] = value; }
        public static void DeleteAll() { store = new Store(); }
        public static void Save() { File.WriteAllText( FilePath, JsonSerializer.Serialize( Data ) ); }
    }

    public class TextAsset : Object {
        public string text { get; internal set; }
    }

    public class AudioClip : Object {
        /// <summary>Seconds; the placeholder files are blank, so 0.</summary>
        public float length { get; internal set; }
    }

    public static class Resources {
        /// <summary>A prefab the host registered, else a file under Resources/ beside the program.</summary>
        public static Object Load( string path ) {
            GameObject prefab;
            if ( Engine.prefabs.TryGetValue( path, out prefab ) ) {
                return prefab;
            }
            string dir = Path.Combine( AppContext.BaseDirectory, "Resources", Path.GetDirectoryName( path ) );
            string file = Path.GetFileName( path );
            if ( !Directory.Exists( dir ) ) {
                return null;
            }
            foreach ( string f in Directory.GetFiles( dir ) ) {
                if ( Path.GetFileNameWithoutExtension( f ) != file && Path.GetFileName( f ) != file ) {
                    continue;
                }
                if ( path.StartsWith( "Sound/" ) ) {
                    return new AudioClip { name = file };
                }
                return new TextAsset { name = file, text = File.ReadAllText( f ) };
            }
            return null;
        }
        /// <summary>Every object of the type in the loaded level, inactive ones too.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object {
            return Engine.FindAll( typeof( T ), true ).ConvertAll( o => (T)o ).ToArray();
        }
    }

    public static class iPhoneUtils {
        /// <summary>There is no device to vibrate.</summary>
        public static void Vibrate() { }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool playing;
        float startTime;

        /// <summary>
        /// Clips loaded here have length 0, so a non-looping sound reads as not playing as soon as
        /// Play returns; Unity reports it playing for the clip's duration.
        /// </summary>
        public bool isPlaying { get { return playing && clip != null && ( loop || Time.time - startTime < clip.length ); } }
        public void Play() {
            playing = true;
            startTime = Time.time;
            Console.WriteLine( string.Format( "[sound] play {0}{1} at volume {2:0.##}", clip != null ? clip.name : "(none)", loop ? " (loop)" : "", volume ) );
        }
        public void Stop() {
            if ( playing ) {
                Console.WriteLine( "[sound] stop " + ( clip != null ? clip.name : "(none)" ) );
            }
            playing = false;
        }
        public void PlayOneShot( AudioClip clip, float volumeScale = 1 ) {
            Console.WriteLine( string.Format( "[sound] play {0} at volume {1:0.##}", clip != null ? clip.name : "(none)", volume * volumeScale ) );
        }
    }

    /// <summary>A Java object on the Android side: calls go to the C# class of the same full name.</summary>
    public class AndroidJavaObject : IDisposable {
        internal Type type;
        internal object instance;

        internal AndroidJavaObject() { }
        public AndroidJavaObject( string className, params object[] args ) {
            type = FindType( className );
            instance = Activator.CreateInstance( type, args );
        }

        internal static Type FindType( string className ) {
            foreach ( Assembly a in AppDomain.CurrentDomain.GetAssemblies() ) {
                Type t = a.GetType( className );
                if ( t != null ) {
                    return t;
                }
            }
            // Failures throw a plain Exception carrying a Java-style message, while Unity's bridge
            // throws AndroidJavaException.
            throw new Exception( "java.lang.ClassNotFoundException: " + className );
        }

        protected object Invoke( object target, string method, object[] args ) {
            // The first public method with the name, the same parameter count and types that
            // accept the arguments is called, with a null argument matching any parameter, rather
            // than one chosen by Java signature as in Unity.
            foreach ( MethodInfo m in type.GetMethods( BindingFlags.Public | ( target == null ? BindingFlags.Static : BindingFlags.Instance ) ) ) {
                if ( m.Name == method && Accepts( m.GetParameters(), args ) ) {
                    return m.Invoke( target, args );
                }
            }
            throw new Exception( "java.lang.NoSuchMethodError: " + type.FullName + "." + method );
        }

        static bool Accepts( ParameterInfo[] ps, object[] args ) {
            if ( ps.Length != args.Length ) {
                return false;
            }
            for ( int i = 0; i < ps.Length; i++ ) {
                if ( args[ i ] != null && !ps[ i ].ParameterType.IsInstanceOfType( args[ i ] ) ) {
                    return false;
                }
            }
            return true;
        }

        public void Call( string method, params object[] args ) { Invoke( instance, method, args ); }
        public T Call<T>( string method, params object[] args ) { return (T)Invoke( instance, method, args ); }
        /// <summary>
        /// Releases nothing here, while in Unity Dispose frees the Java-side reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject {
        public AndroidJavaClass( string className ) { type = FindType( className ); }
        public void CallStatic( string method, params object[] args ) { Invoke( null, method, args ); }
        public T CallStatic<T>( string method, params object[] args ) { return (T)Invoke( null, method, args ); }
        public T GetStatic<T>( string field ) {
            object value = type.GetField( field, BindingFlags.Public | BindingFlags.Static ).GetValue( null );
            // Every field value, even a number or string, comes back wrapped as an
            // AndroidJavaObject, so only T of AndroidJavaObject, or a type it derives from or
            // implements, avoids an InvalidCastException; Unity returns such values as the plain
            // type.
            return (T)(object)new AndroidJavaObject { type = value.GetType(), instance = value };
        }
    }
}
