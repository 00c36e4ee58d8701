// Stand-in for Unity's physics (UnityEngine): colliders as axis-aligned boxes, rigidbodies whose
// velocity the frame loop applies, and ray casts against enabled colliders.
namespace UnityEngine {

    public enum ForceMode { Impulse }

    public class Collider : Component {
        bool _enabled = true;
        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        /// <summary>World bounds: the object's position plus the centre, the size times the scale.</summary>
        public Bounds bounds {
            // The box ignores the object's rotation, and a capsule counts as its enclosing box,
            // while Unity's bounds enclose the rotated collider shape.
            get {
                Vector3 scale = transform.lossyScale;
                Vector3 size = Vector3.Scale( LocalSize(), scale );
                size = new Vector3( Mathf.Abs( size.x ), Mathf.Abs( size.y ), Mathf.Abs( size.z ) );
                return new Bounds( transform.position + Vector3.Scale( LocalCenter(), scale ), size );
            }
        }
        internal virtual Vector3 LocalCenter() { return Vector3.zero; }
        internal virtual Vector3 LocalSize() { return Vector3.one; }
    }

    public class BoxCollider : Collider {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalCenter() { return center; }
        internal override Vector3 LocalSize() { return size; }
    }

    public class CapsuleCollider : Collider {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>0, 1, 2: the capsule's axis is X, Y or Z.</summary>
        public int direction = 1;
        internal override Vector3 LocalCenter() { return center; }
        internal override Vector3 LocalSize() {
            Vector3 s = new Vector3( radius * 2, radius * 2, radius * 2 );
            s[ direction ] = Mathf.Max( height, radius * 2 );
            return s;
        }
    }

    public class Rigidbody : Component {
        public Vector3 velocity;
        public float mass = 1;
        public float drag;
        public bool useGravity = true;

        public Vector3 position { get { return transform.position; } }
        public void MovePosition( Vector3 position ) { transform.position = position; }
        public void AddForce( Vector3 force, ForceMode mode ) { velocity += force / mass; }

        /// <summary>One physics step: move by the velocity, slowed by the drag.</summary>
        internal void Step( float dt ) {
            // Gravity is never applied here, whatever useGravity says, unlike Unity's rigidbodies.
            if ( velocity == Vector3.zero ) {
                return;
            }
            transform.position += velocity * dt;
            velocity *= Mathf.Max( 0, 1 - drag * dt );
        }
    }

    public static class Physics {
        public static bool Raycast( Ray ray, out RaycastHit hit, float distance ) {
            hit = new RaycastHit();
            float best = distance;
            bool found = false;
            foreach ( Collider c in Engine.FindAll( typeof( Collider ), false ) ) {
                if ( !c.enabled ) {
                    continue;
                }
                float d;
                if ( Slab( ray, c.bounds, out d ) && d <= best ) {
                    best = d;
                    found = true;
                    hit.collider = c;
                    hit.point = ray.GetPoint( d );
                }
            }
            return found;
        }

        static bool Slab( Ray ray, Bounds b, out float dist ) {
            float tmin = 0, tmax = float.MaxValue;
            dist = 0;
            for ( int i = 0; i < 3; i++ ) {
                float o = ray.origin[ i ], d = ray.direction[ i ];
                if ( Mathf.Abs( d ) < 1e-6f ) {
                    if ( o < b.min[ i ] || o > b.max[ i ] ) {
                        return false;
                    }
                    continue;
                }
                float t1 = ( b.min[ i ] - o ) / d, t2 = ( b.max[ i ] - o ) / d;
                tmin = Mathf.Max( tmin, Mathf.Min( t1, t2 ) );
                tmax = Mathf.Min( tmax, Mathf.Max( t1, t2 ) );
                if ( tmin > tmax ) {
                    return false;
                }
            }
            // A ray that starts inside a box keeps tmin at 0 and hits it at distance 0, while
            // Unity's ray casts skip colliders that contain the origin.
            dist = tmin;
            return true;
        }
    }
}
