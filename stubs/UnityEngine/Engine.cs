// Stand-in for the Unity player itself (UnityEngine): the loaded level's objects, the player loop
// (one Step is one frame: Start, FixedUpdate, physics, Update, invokes, LateUpdate, animation,
// destruction), level loading through builders the host registers (a scene file's stand-in), and
// prefabs the host registers for Resources.Load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

    public static class Engine {
        public const float FrameTime = 1f / 60f;

        static List<GameObject> objects = new List<GameObject>();
        internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static Dictionary<string, Action> levels = new Dictionary<string, Action>();
        static List<GameObject> pendingAwake;
        static List<Invocation> invokes = new List<Invocation>();
        static List<Object> destroyQueue = new List<Object>();
        static string pendingLevel;
        static bool inFrame;
        static Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool quitRequested;

        class Invocation {
            public MonoBehaviour target;
            public string method;
            public float next;
            public float rate;
        }

        internal static List<GameObject> Objects { get { return objects; } }

        public static void RegisterLevel( string name, Action build ) { levels[ name ] = build; }

        /// <summary>Takes the tree out of the level; Resources.Load and Instantiate give copies of it.</summary>
        public static void RegisterPrefab( string path, GameObject prefab ) {
            prefab.transform.parent = null;
            MarkAsset( prefab.transform );
            prefabs[ path ] = prefab;
        }
        static void MarkAsset( Transform t ) {
            t.gameObject.isAsset = true;
            objects.Remove( t.gameObject );
            if ( pendingAwake != null ) {
                pendingAwake.Remove( t.gameObject );
            }
            foreach ( Transform c in t.children ) {
                MarkAsset( c );
            }
        }

        /// <summary>Runs a builder as a scene load would: Awake comes after every object is made and set.</summary>
        public static void Build( Action build ) {
            bool outer = pendingAwake == null;
            if ( outer ) {
                pendingAwake = new List<GameObject>();
            }
            build();
            if ( !outer ) {
                return;
            }
            List<GameObject> made = pendingAwake;
            pendingAwake = null;
            foreach ( GameObject go in made ) {
                go.wasActive = false;
            }
            foreach ( GameObject go in made ) {
                if ( !go.destroyed && go.active ) {
                    Activated( go );
                }
            }
        }

        /// <summary>Drops every object not kept with DontDestroyOnLoad, then builds the level.</summary>
        public static void LoadLevel( string name ) {
            Action build;
            if ( !levels.TryGetValue( name, out build ) ) {
                Debug.LogError( "Level '" + name + "' is not registered" );
                return;
            }
            foreach ( GameObject go in objects.ToArray() ) {
                if ( go.transform.parent == null && !go.keepOnLoad ) {
                    DestroyNow( go );
                }
            }
            Application.loadedLevelName = name;
            Build( build );
        }

        internal static void RequestLevel( string name ) {
            if ( inFrame ) {
                pendingLevel = name;
            } else {
                LoadLevel( name );
            }
        }

        /// <summary>One frame of 1/60 s.</summary>
        public static void Step() {
            inFrame = true;
            // Every frame lasts exactly 1/60 s, and realtimeSinceStartup advances with it. In
            // Unity, deltaTime varies from frame to frame and realtimeSinceStartup follows the
            // wall clock.
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            Time.realtimeSinceStartup += FrameTime;
            Time.frameCount++;

            foreach ( MonoBehaviour b in Behaviours() ) {
                if ( !b.started && Runs( b ) ) {
                    b.started = true;
                    Call( b, "Start", null );
                }
            }
            // FixedUpdate and the rigidbody step run exactly once per Step. Unity runs them on
            // their own fixed timestep, which can be zero or several times per rendered frame.
            Each( "FixedUpdate" );
            foreach ( Rigidbody r in FindAll( typeof( Rigidbody ), false ) ) {
                r.Step( FrameTime );
            }
            Each( "Update" );
            RunInvokes();
            Each( "LateUpdate" );
            // Animations advance after LateUpdate here. Unity updates animation between Update and
            // LateUpdate.
            foreach ( Animation a in FindAll( typeof( Animation ), false ) ) {
                a.Advance( FrameTime );
            }
            Object[] doomed = destroyQueue.ToArray();
            destroyQueue.Clear();
            foreach ( Object d in doomed ) {
                DestroyNow( d );
            }
            Input.EndFrame();
            inFrame = false;
            if ( pendingLevel != null ) {
                string level = pendingLevel;
                pendingLevel = null;
                LoadLevel( level );
            }
        }

        static void Each( string message ) {
            foreach ( MonoBehaviour b in Behaviours() ) {
                if ( b.started && Runs( b ) ) {
                    Call( b, message, null );
                }
            }
        }

        static bool Runs( Behaviour b ) { return !b.destroyed && b.enabled && b.gameObject.active; }

        static List<MonoBehaviour> Behaviours() {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach ( GameObject go in objects.ToArray() ) {
                if ( go.active ) {
                    foreach ( Component c in go.components ) {
                        if ( c is MonoBehaviour ) {
                            list.Add( (MonoBehaviour)c );
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>Components (or GameObjects) of the type in the level; inactive ones only when asked.</summary>
        internal static List<Object> FindAll( Type type, bool includeInactive ) {
            List<Object> list = new List<Object>();
            foreach ( GameObject go in objects ) {
                if ( go.destroyed || !includeInactive && !go.active ) {
                    continue;
                }
                if ( type.IsInstanceOfType( go ) ) {
                    list.Add( go );
                    continue;
                }
                foreach ( Component c in go.components ) {
                    if ( !c.destroyed && type.IsInstanceOfType( c ) && ( includeInactive || !( c is Behaviour ) || ( (Behaviour)c ).enabled ) ) {
                        list.Add( c );
                    }
                }
            }
            return list;
        }

        /// <summary>Calls a script message (public or private) if the behaviour has it.</summary>
        internal static bool Call( Component target, string name, object arg ) {
            Type type = target.GetType();
            string key = type.FullName + ":" + name + ":" + ( arg != null );
            MethodInfo m;
            if ( !methodCache.TryGetValue( key, out m ) ) {
                for ( Type t = type; t != null && m == null; t = t.BaseType ) {
                    foreach ( MethodInfo mi in t.GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) ) {
                        int n = mi.GetParameters().Length;
                        if ( mi.Name == name && ( n == 0 || n == 1 && arg != null && mi.GetParameters()[ 0 ].ParameterType.IsInstanceOfType( arg ) ) ) {
                            m = mi;
                            if ( n == 1 ) {
                                break;
                            }
                        }
                    }
                }
                methodCache[ key ] = m;
            }
            if ( m == null ) {
                return false;
            }
            try {
                m.Invoke( target, m.GetParameters().Length == 0 ? null : new[] { arg } );
            } catch ( TargetInvocationException e ) {
                // An exception thrown by a script message leaves Call, and so Step, with its
                // original stack. Unity instead logs it and goes on calling the other scripts.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture( e.InnerException ).Throw();
            }
            return true;
        }

        internal static void Register( GameObject go ) {
            objects.Add( go );
            if ( pendingAwake != null ) {
                pendingAwake.Add( go );
            }
        }

        static bool Deferred( GameObject go ) { return go.isAsset || pendingAwake != null && pendingAwake.Contains( go ); }

        internal static void OnComponentAdded( Component c ) {
            MonoBehaviour b = c as MonoBehaviour;
            if ( b != null && !Deferred( c.gameObject ) && c.gameObject.active ) {
                Awake( b );
            }
        }

        static void Awake( MonoBehaviour b ) {
            if ( !b.awoken ) {
                b.awoken = true;
                Call( b, "Awake", null );
            }
            if ( b.enabled && !b.destroyed && b.gameObject.active ) {
                Call( b, "OnEnable", null );
            }
        }

        internal static void OnEnabledChanged( Behaviour b ) {
            MonoBehaviour m = b as MonoBehaviour;
            if ( m == null || !m.awoken || !b.gameObject.active ) {
                return;
            }
            Call( m, b.enabled ? "OnEnable" : "OnDisable", null );
        }

        /// <summary>Applies an activity change to a tree, then wakes or disables what changed.</summary>
        internal static void ChangeActivity( GameObject root, Action change ) {
            List<GameObject> tree = new List<GameObject>();
            Tree( root.transform, tree );
            foreach ( GameObject go in tree ) {
                go.wasActive = go.active;
            }
            change();
            foreach ( GameObject go in tree ) {
                bool now = go.active;
                if ( now == go.wasActive || Deferred( go ) ) {
                    continue;
                }
                if ( now ) {
                    Activated( go );
                } else {
                    foreach ( Component c in go.components.ToArray() ) {
                        MonoBehaviour b = c as MonoBehaviour;
                        if ( b != null && b.awoken && b.enabled ) {
                            Call( b, "OnDisable", null );
                        }
                    }
                }
            }
        }

        static void Activated( GameObject go ) {
            foreach ( Component c in go.components.ToArray() ) {
                if ( c is MonoBehaviour && go.active ) {
                    Awake( (MonoBehaviour)c );
                }
            }
        }

        static void Tree( Transform t, List<GameObject> list ) {
            list.Add( t.gameObject );
            foreach ( Transform c in t.children ) {
                Tree( c, list );
            }
        }

        internal static void Destroy( Object obj ) {
            if ( (object)obj != null ) {
                destroyQueue.Add( obj );
            }
        }

        internal static void DestroyNow( Object obj ) {
            if ( (object)obj == null || obj.destroyed ) {
                return;
            }
            GameObject go = obj as GameObject;
            if ( go == null ) {
                Component c = obj as Component;
                if ( c != null ) {
                    // A component destroyed on its own gets OnDestroy but never OnDisable here.
                    // Unity first calls OnDisable when the behaviour was enabled on an active
                    // GameObject.
                    if ( c is MonoBehaviour && ( (MonoBehaviour)c ).awoken ) {
                        Call( c, "OnDestroy", null );
                    }
                    c.destroyed = true;
                    c.gameObject.components.Remove( c );
                } else {
                    obj.destroyed = true;
                }
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            Tree( go.transform, tree );
            foreach ( GameObject g in tree ) {
                foreach ( Component c in g.components.ToArray() ) {
                    MonoBehaviour b = c as MonoBehaviour;
                    if ( b != null && b.awoken ) {
                        if ( b.enabled && g.active ) {
                            Call( b, "OnDisable", null );
                        }
                        Call( b, "OnDestroy", null );
                    }
                }
            }
            if ( go.transform.parent != null ) {
                go.transform.parent.children.Remove( go.transform );
            }
            foreach ( GameObject g in tree ) {
                g.destroyed = true;
                foreach ( Component c in g.components ) {
                    c.destroyed = true;
                }
                objects.Remove( g );
                invokes.RemoveAll( i => i.target.gameObject == g );
            }
        }

        /// <summary>Copies a GameObject tree with its components; references inside the tree point at the copies.</summary>
        internal static Object Instantiate( Object original ) {
            // Only a GameObject can be copied: any other original throws InvalidCastException
            // here. In Unity, instantiating a component copies its GameObject and returns the
            // matching component.
            GameObject source = (GameObject)original;
            Dictionary<object, object> map = new Dictionary<object, object>();
            List<GameObject> made = new List<GameObject>();
            GameObject copy = null;
            Build( () => {
                copy = CloneTree( source.transform, null, map, made ).gameObject;
                foreach ( GameObject g in made ) {
                    foreach ( Component c in g.components ) {
                        Remap( c, map );
                    }
                }
            } );
            copy.name = source.name + "(Clone)";
            return copy;
        }

        static Transform CloneTree( Transform t, Transform parent, Dictionary<object, object> map, List<GameObject> made ) {
            GameObject src = t.gameObject;
            GameObject go = new GameObject( src.name );
            made.Add( go );
            map[ src ] = go;
            go.tag = src.tag;
            go.activeSelfFlag = src.activeSelfFlag;
            go.transform.parent = parent;
            go.transform.localPosition = t.localPosition;
            go.transform.localEulerAngles = t.localEulerAngles;
            go.transform.localScale = t.localScale;
            map[ t ] = go.transform;
            foreach ( Component c in src.components ) {
                if ( c is Transform ) {
                    continue;
                }
                Component copy = (Component)c.CloneShallow();
                copy.gameObject = go;
                if ( copy is MonoBehaviour ) {
                    ( (MonoBehaviour)copy ).awoken = false;
                    ( (MonoBehaviour)copy ).started = false;
                }
                if ( copy is Renderer ) {
                    ( (Renderer)copy ).AfterClone();
                }
                go.components.Add( copy );
                map[ c ] = copy;
            }
            foreach ( Transform child in t.children ) {
                CloneTree( child, go.transform, map, made );
            }
            return go.transform;
        }

        static void Remap( Component c, Dictionary<object, object> map ) {
            if ( c is Transform ) {
                return;
            }
            for ( Type t = c.GetType(); t != typeof( Component ) && t != null; t = t.BaseType ) {
                foreach ( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) ) {
                    if ( f.IsInitOnly && !( f.GetValue( c ) is ICollection ) ) {
                        continue;
                    }
                    object v = f.GetValue( c );
                    object mapped;
                    if ( v == null ) {
                        continue;
                    } else if ( map.TryGetValue( v, out mapped ) ) {
                        f.SetValue( c, mapped );
                    } else if ( v is Array ) {
                        Array a = (Array)( (Array)v ).Clone();
                        for ( int i = 0; i < a.Length; i++ ) {
                            object e = a.GetValue( i );
                            if ( e != null && map.TryGetValue( e, out mapped ) ) {
                                a.SetValue( mapped, i );
                            }
                        }
                        f.SetValue( c, a );
                    } else if ( v is IList ) {
                        IList list = (IList)Activator.CreateInstance( v.GetType() );
                        foreach ( object e in (IList)v ) {
                            list.Add( e != null && map.TryGetValue( e, out mapped ) ? mapped : e );
                        }
                        f.SetValue( c, list );
                    } else if ( v is IDictionary ) {
                        IDictionary d = (IDictionary)Activator.CreateInstance( v.GetType() );
                        foreach ( DictionaryEntry e in (IDictionary)v ) {
                            d[ e.Key ] = e.Value;
                        }
                        f.SetValue( c, d );
                    }
                }
            }
        }

        internal static void AddInvoke( MonoBehaviour target, string method, float delay, float rate ) {
            invokes.Add( new Invocation { target = target, method = method, next = Time.time + delay, rate = rate } );
        }

        static void RunInvokes() {
            foreach ( Invocation i in invokes.ToArray() ) {
                if ( i.next > Time.time || !i.target.gameObject.active ) {
                    continue;
                }
                if ( i.rate > 0 ) {
                    i.next += i.rate;
                } else {
                    invokes.Remove( i );
                }
                Call( i.target, i.method, null );
            }
        }
    }
}
