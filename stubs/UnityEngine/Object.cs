// Stand-in for Unity's object model (UnityEngine): Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform. Objects live in the loaded level kept by Engine; script messages
// (Awake, Start, Update, ...) are called by reflection as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object {
        static int nextId;
        int id = ++nextId;
        internal bool destroyed;
        string _name;

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsNull( Object o ) { return (object)o == null || o.destroyed; }
        public static implicit operator bool( Object o ) { return !IsNull( o ); }
        public static bool operator ==( Object a, Object b ) {
            bool an = IsNull( a ), bn = IsNull( b );
            return an || bn ? an && bn : ReferenceEquals( a, b );
        }
        public static bool operator !=( Object a, Object b ) { return !( a == b ); }
        public override bool Equals( object o ) { return o is Object ? this == (Object)o : o == null && IsNull( this ); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        internal Object CloneShallow() {
            Object o = (Object)MemberwiseClone();
            o.id = ++nextId;
            return o;
        }

        public static Object Instantiate( Object original ) {
            return Engine.Instantiate( original );
        }

        /// <summary>Destroys at the end of the frame, as Unity does.</summary>
        public static void Destroy( Object obj ) { Engine.Destroy( obj ); }
        public static void DestroyImmediate( Object obj ) { Engine.DestroyNow( obj ); }
        public static void DontDestroyOnLoad( Object obj ) {
            GameObject go = obj as GameObject ?? ( (Component)obj ).gameObject;
            go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object FindObjectOfType( Type type ) {
            foreach ( Object o in Engine.FindAll( type, false ) ) {
                return o;
            }
            return null;
        }
        public static Object[] FindObjectsOfType( Type type ) { return Engine.FindAll( type, false ).ToArray(); }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool keepOnLoad;
        internal bool isAsset;
        internal bool wasActive;
        Transform _transform;

        public string tag = "Untagged";

        public GameObject( string name ) {
            this.name = name;
            _transform = new Transform();
            _transform.gameObject = this;
            components.Add( _transform );
            Engine.Register( this );
        }

        public Transform transform { get { return _transform; } }
        /// <summary>
        /// Unity 3's flag: an object is active when its own flag is set, whatever its parent's;
        /// setting it changes this object only (SetActiveRecursively changes the whole tree).
        /// </summary>
        public bool active {
            get { return activeSelfFlag && !destroyed; }
            set { Engine.ChangeActivity( this, () => activeSelfFlag = value ); }
        }
        public void SetActiveRecursively( bool value ) {
            Engine.ChangeActivity( this, () => SetAll( _transform, value ) );
        }
        static void SetAll( Transform t, bool value ) {
            t.gameObject.activeSelfFlag = value;
            foreach ( Transform c in t.children ) {
                SetAll( c, value );
            }
        }

        public Component AddComponent( Type type ) {
            Component c = (Component)Activator.CreateInstance( type, true );
            c.gameObject = this;
            components.Add( c );
            Engine.OnComponentAdded( c );
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent( typeof( T ) ); }

        public Component GetComponent( Type type ) {
            foreach ( Component c in components ) {
                if ( !c.destroyed && type.IsInstanceOfType( c ) ) {
                    return c;
                }
            }
            return null;
        }
        public T GetComponent<T>() where T : Component { return (T)GetComponent( typeof( T ) ); }
        public T[] GetComponentsInChildren<T>() where T : Component {
            List<T> list = new List<T>();
            Collect( _transform, list );
            return list.ToArray();
        }
        static void Collect<T>( Transform t, List<T> list ) where T : Component {
            foreach ( Component c in t.gameObject.components ) {
                if ( c is T && !c.destroyed && t.gameObject.active ) {
                    list.Add( (T)c );
                }
            }
            foreach ( Transform child in t.children ) {
                Collect( child, list );
            }
        }

        /// <summary>Calls the named method on every behaviour of this object that has it.</summary>
        public void SendMessage( string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver ) {
            // No check is made that this object is active, so behaviours on an inactive object
            // still get the message; Unity sends no messages to inactive objects.
            bool received = false;
            foreach ( Component c in components.ToArray() ) {
                if ( c is MonoBehaviour && !c.destroyed ) {
                    received |= Engine.Call( c, methodName, value );
                }
            }
            if ( !received && options == SendMessageOptions.RequireReceiver ) {
                Debug.LogError( "SendMessage " + methodName + " has no receiver on " + name );
            }
        }

        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        /// <summary>An active object by name, or by a path "a/b" from a root object.</summary>
        public static GameObject Find( string name ) {
            string[] parts = name.Trim( '/' ).Split( '/' );
            foreach ( GameObject go in Engine.Objects ) {
                if ( go.name != parts[ parts.Length - 1 ] || !go.active ) {
                    continue;
                }
                Transform t = go.transform;
                bool match = true;
                for ( int i = parts.Length - 2; i >= 0 && match; i-- ) {
                    t = t.parent;
                    match = t != null && t.name == parts[ i ];
                }
                if ( match && ( !name.StartsWith( "/" ) || t.parent == null ) ) {
                    return go;
                }
            }
            return null;
        }
        public static GameObject FindWithTag( string tag ) { return FindGameObjectWithTag( tag ); }
        public static GameObject FindGameObjectWithTag( string tag ) {
            GameObject[] all = FindGameObjectsWithTag( tag );
            return all.Length > 0 ? all[ 0 ] : null;
        }
        /// <summary>
        /// Any tag string is accepted, and an unknown one just matches nothing, giving an empty
        /// array here and null from FindGameObjectWithTag; Unity throws when the tag is not
        /// defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag( string tag ) {
            return Engine.Objects.FindAll( go => go.tag == tag && go.active ).ToArray();
        }
    }

    public class Component : Object {
        internal GameObject go;
        public GameObject gameObject { get { return go; } internal set { go = value; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }
        public Collider collider { get { return go.collider; } }
        public Renderer renderer { get { return go.renderer; } }
    }

    public class Behaviour : Component {
        bool _enabled = true;
        public bool enabled {
            get { return _enabled; }
            set {
                if ( _enabled == value ) {
                    return;
                }
                _enabled = value;
                Engine.OnEnabledChanged( this );
            }
        }
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken;
        internal bool started;

        public void InvokeRepeating( string methodName, float time, float repeatRate ) { Engine.AddInvoke( this, methodName, time, repeatRate ); }
    }

    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        Vector3 _localPosition;
        Vector3 _localEuler;
        Vector3 _localScale = Vector3.one;

        public Transform parent {
            get { return _parent; }
            set {
                // Only the world position survives a change of parent here, while local angles and
                // scale stay as they were, so world rotation and scale can change; Unity's parent
                // setter keeps those too.
                Vector3 world = position;
                if ( _parent != null ) {
                    _parent.children.Remove( this );
                }
                _parent = value;
                if ( value != null ) {
                    value.children.Add( this );
                }
                position = world;
            }
        }
        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild( int i ) { return children[ i ]; }

        public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
        public Vector3 position {
            // World position is the parent's position plus the local offset, with the parent's
            // rotation and scale ignored, unlike Unity: a child at local (1, 0, 0) under a parent
            // at (5, 0, 0) that is rotated 90 degrees or scaled by 2 is still at (6, 0, 0) here.
            get { return _parent == null ? _localPosition : _parent.position + _localPosition; }
            set { _localPosition = _parent == null ? value : value - _parent.position; }
        }
        public Vector3 localEulerAngles { get { return _localEuler; } set { _localEuler = value; } }
        public Vector3 eulerAngles {
            // Angles add axis by axis down the chain instead of composing rotations as in Unity,
            // and the sum is not wrapped, so a parent at (0, 350, 0) and a child at (0, 20, 0)
            // read (0, 370, 0), where Unity reports 0 to 360.
            get { return _parent == null ? _localEuler : _parent.eulerAngles + _localEuler; }
            set { _localEuler = _parent == null ? value : value - _parent.eulerAngles; }
        }
        public Quaternion localRotation { get { return Quaternion.Euler( _localEuler ); } set { _localEuler = value.eulerAngles; } }
        public Quaternion rotation { get { return Quaternion.Euler( eulerAngles ); } }
        public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
        public Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale( _parent.lossyScale, _localScale ); } }

        /// <summary>A child by name or by a path "a/b"; inactive children are found too.</summary>
        public Transform Find( string path ) {
            Transform t = this;
            foreach ( string part in path.Split( '/' ) ) {
                t = t.children.Find( c => c.name == part && !c.destroyed );
                if ( t == null ) {
                    return null;
                }
            }
            return t;
        }
        public Transform FindChild( string path ) { return Find( path ); }
    }
}
