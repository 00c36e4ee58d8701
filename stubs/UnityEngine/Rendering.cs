// Stand-in for Unity's rendering parts (UnityEngine): renderers and materials keep their state but
// draw nothing; cameras map screen points to the world without perspective; particle emitters
// emit nothing; animations play named clips of a given length.
using System.Collections.Generic;

namespace UnityEngine {

    public enum PlayMode { StopSameLayer }

    public class Shader : Object {
        /// <summary>
        /// This stub always returns a new shader carrying the given name, while Unity returns null
        /// for a shader it cannot find.
        /// </summary>
        public static Shader Find( string name ) {
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Material : Object {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Shader shader;

        public Material( Shader shader ) { this.shader = shader; name = shader != null ? shader.name : "Material"; }
        public Material( Material source ) {
            shader = source.shader;
            name = source.name + " (Instance)";
            colors = new Dictionary<string, Color>( source.colors );
            offsets = new Dictionary<string, Vector2>( source.offsets );
        }
        public Color color { set { SetColor( "_Color", value ); } }
        public void SetColor( string property, Color color ) { colors[ property ] = color; }
        public void SetTextureOffset( string property, Vector2 offset ) { offsets[ property ] = offset; }
        public Vector2 GetTextureOffset( string property ) { Vector2 v; return offsets.TryGetValue( property, out v ) ? v : Vector2.zero; }
    }

    public class Renderer : Component {
        bool _enabled = true;
        Material[] shared = new Material[ 0 ];
        bool ownCopies;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        public Material sharedMaterial {
            get { return shared.Length > 0 ? shared[ 0 ] : null; }
            set { shared = new[] { value }; ownCopies = false; }
        }
        /// <summary>The first time it is read, the renderer gets its own copies of its materials.</summary>
        public Material[] materials {
            get {
                if ( !ownCopies ) {
                    for ( int i = 0; i < shared.Length; i++ ) {
                        shared[ i ] = new Material( shared[ i ] );
                    }
                    ownCopies = true;
                }
                return (Material[])shared.Clone();
            }
        }
        public Material material {
            get { Material[] m = materials; return m.Length > 0 ? m[ 0 ] : null; }
        }

        internal void AfterClone() {
            shared = (Material[])shared.Clone();
            ownCopies = false;
        }
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour {
        /// <summary>Half the screen's height in world units.</summary>
        public float orthographicSize = 427;

        public static Camera main {
            get {
                foreach ( GameObject go in GameObject.FindGameObjectsWithTag( "MainCamera" ) ) {
                    Camera c = go.GetComponent<Camera>();
                    if ( c != null && c.enabled ) {
                        return c;
                    }
                }
                return null;
            }
        }

        float UnitsPerPixel { get { return orthographicSize / ( Screen.height / 2f ); } }

        public Vector3 ScreenToWorldPoint( Vector3 p ) {
            Vector3 c = transform.position;
            return new Vector3( c.x + ( p.x - Screen.width / 2f ) * UnitsPerPixel, c.y + ( p.y - Screen.height / 2f ) * UnitsPerPixel, c.z + p.z );
        }
        public Vector3 WorldToScreenPoint( Vector3 p ) {
            Vector3 c = transform.position;
            return new Vector3( ( p.x - c.x ) / UnitsPerPixel + Screen.width / 2f, ( p.y - c.y ) / UnitsPerPixel + Screen.height / 2f, p.z - c.z );
        }
        public Ray ScreenPointToRay( Vector3 p ) {
            // The ray here always points along world forward, while Unity builds it from the
            // camera's projection and rotation.
            return new Ray( ScreenToWorldPoint( new Vector3( p.x, p.y, 0 ) ), Vector3.forward );
        }
    }

    /// <summary>Emits nothing: particles are the renderer's.</summary>
    public class ParticleEmitter : Component {
        public bool emit = true;

        /// <summary>
        /// Empty here, while Unity's legacy emitter spawns particles.
        /// </summary>
        public void Emit() { }
        public void ClearParticles() { }
    }

    public class Animation : Behaviour {
        class Clip { public float length; public bool loop; }
        Dictionary<string, Clip> clips = new Dictionary<string, Clip>();
        string current;
        float playTime;

        /// <summary>Host side: what an animation file would give.</summary>
        public void AddClip( string name, float length, bool loop = false ) {
            clips[ name ] = new Clip { length = length, loop = loop };
        }
        public bool Play( string name ) {
            if ( !clips.ContainsKey( name ) ) {
                Debug.LogWarning( "animation clip " + name + " not found on " + gameObject.name );
                return false;
            }
            current = name;
            playTime = 0;
            return true;
        }
        public bool Play( string name, PlayMode mode ) { return Play( name ); }
        public bool IsPlaying( string name ) { return current != null && current == name; }
        public bool isPlaying { get { return current != null; } }

        /// <summary>A clip ends after its length unless it loops.</summary>
        internal void Advance( float dt ) {
            if ( current == null ) {
                return;
            }
            playTime += dt;
            Clip c = clips[ current ];
            if ( !c.loop && playTime >= c.length ) {
                current = null;
            }
        }
    }
}
