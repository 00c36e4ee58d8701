// Stand-in for Unity's math types (UnityEngine): vectors, rotations, colours, bounds, rays and the
// Mathf/Random helpers, with the members the game calls.
using System;

namespace UnityEngine {

    public struct Vector2 {
        public float x, y;
        public Vector2( float x, float y ) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2( 0, 0 ); } }
        public static Vector2 operator +( Vector2 a, Vector2 b ) { return new Vector2( a.x + b.x, a.y + b.y ); }
        public static Vector2 operator *( Vector2 a, float d ) { return new Vector2( a.x * d, a.y * d ); }
        public static implicit operator Vector3( Vector2 v ) { return new Vector3( v.x, v.y, 0 ); }
        public static implicit operator Vector2( Vector3 v ) { return new Vector2( v.x, v.y ); }
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3( float x, float y, float z ) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3( 0, 0, 0 ); } }
        public static Vector3 one { get { return new Vector3( 1, 1, 1 ); } }
        public static Vector3 forward { get { return new Vector3( 0, 0, 1 ); } }
        /// <summary>
        /// Any index other than 0 or 1 reads or writes z here, so v[5] = 3 sets v.z, while Unity's
        /// Vector3 indexer throws IndexOutOfRangeException for indexes outside 0 to 2.
        /// </summary>
        public float this[ int i ] {
            get { return i == 0 ? x : i == 1 ? y : z; }
            set { if ( i == 0 ) x = value; else if ( i == 1 ) y = value; else z = value; }
        }
        public float magnitude { get { return (float)Math.Sqrt( x * x + y * y + z * z ); } }
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
        public static Vector3 Scale( Vector3 a, Vector3 b ) { return new Vector3( a.x * b.x, a.y * b.y, a.z * b.z ); }
        public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
        public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
        public static Vector3 operator *( Vector3 a, float d ) { return new Vector3( a.x * d, a.y * d, a.z * d ); }
        public static Vector3 operator /( Vector3 a, float d ) { return new Vector3( a.x / d, a.y / d, a.z / d ); }
        public static bool operator ==( Vector3 a, Vector3 b ) { return ( a - b ).magnitude < 1e-5f; }
        public static bool operator !=( Vector3 a, Vector3 b ) { return !( a == b ); }
        public override bool Equals( object o ) { return o is Vector3 && this == (Vector3)o; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
    }

    /// <summary>A rotation; kept as a unit quaternion, built from and read back as Euler angles (Z, X, Y order as Unity).</summary>
    public struct Quaternion {
        public float x, y, z, w;
        public Quaternion( float x, float y, float z, float w ) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion Euler( float ex, float ey, float ez ) {
            double rx = ex * Mathf.Deg2Rad / 2, ry = ey * Mathf.Deg2Rad / 2, rz = ez * Mathf.Deg2Rad / 2;
            double cx = Math.Cos( rx ), sx = Math.Sin( rx ), cy = Math.Cos( ry ), sy = Math.Sin( ry ), cz = Math.Cos( rz ), sz = Math.Sin( rz );
            return new Quaternion(
                (float)( cy * sx * cz + sy * cx * sz ),
                (float)( sy * cx * cz - cy * sx * sz ),
                (float)( cy * cx * sz - sy * sx * cz ),
                (float)( cy * cx * cz + sy * sx * sz ) );
        }
        public static Quaternion Euler( Vector3 e ) { return Euler( e.x, e.y, e.z ); }

        public Vector3 eulerAngles {
            get {
                double sinX = 2 * ( w * x - y * z );
                sinX = Math.Max( -1, Math.Min( 1, sinX ) );
                double ex = Math.Asin( sinX );
                double ey = Math.Atan2( 2 * ( w * y + x * z ), 1 - 2 * ( x * x + y * y ) );
                double ez = Math.Atan2( 2 * ( w * z + x * y ), 1 - 2 * ( x * x + z * z ) );
                return new Vector3( Mathf.Repeat( (float)( ex * Mathf.Rad2Deg ), 360 ), Mathf.Repeat( (float)( ey * Mathf.Rad2Deg ), 360 ), Mathf.Repeat( (float)( ez * Mathf.Rad2Deg ), 360 ) );
            }
        }
    }

    public struct Color {
        public float r, g, b, a;
        public Color( float r, float g, float b, float a = 1 ) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color( 1, 1, 1, 1 ); } }
        public static Color black { get { return new Color( 0, 0, 0, 1 ); } }
        public static Color green { get { return new Color( 0, 1, 0, 1 ); } }
        public static Color operator *( float d, Color c ) { return new Color( c.r * d, c.g * d, c.b * d, c.a * d ); }
        public static Color operator +( Color a, Color b ) { return new Color( a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a ); }
        public static Color operator /( Color c, float d ) { return new Color( c.r / d, c.g / d, c.b / d, c.a / d ); }
    }

    public struct Bounds {
        public Vector3 center;
        public Vector3 extents;
        public Bounds( Vector3 center, Vector3 size ) { this.center = center; extents = size / 2; }
        public Vector3 size { get { return extents * 2; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        public bool Intersects( Bounds o ) {
            return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
        }
    }

    public struct Ray {
        public Vector3 origin;
        public Vector3 direction;
        public Ray( Vector3 origin, Vector3 direction ) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint( float d ) { return origin + direction * d; }
    }

    public struct RaycastHit {
        public Vector3 point { get; set; }
        public Collider collider { get; set; }
    }

    public static class Mathf {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public static float Abs( float f ) { return Math.Abs( f ); }
        public static float Sqrt( float f ) { return (float)Math.Sqrt( f ); }
        public static float Pow( float f, float p ) { return (float)Math.Pow( f, p ); }
        public static float Min( float a, float b ) { return a < b ? a : b; }
        public static float Max( float a, float b ) { return a > b ? a : b; }
        public static float Clamp( float v, float min, float max ) { return v < min ? min : v > max ? max : v; }
        public static int Clamp( int v, int min, int max ) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01( float v ) { return Clamp( v, 0, 1 ); }
        public static float Repeat( float t, float length ) { return t - (float)Math.Floor( t / length ) * length; }
    }

    public static class Random {
        static System.Random rng;
        static System.Random Rng { get { if ( rng == null ) rng = new System.Random(); return rng; } }
        /// <summary>Setting the seed makes the following draws repeatable.</summary>
        public static int seed { set { rng = new System.Random( value ); } }
        /// <summary>
        /// NextDouble never returns 1, so this gives values from 0 up to but not including 1, while
        /// Unity's Random.value can also return 1.
        /// </summary>
        public static float value { get { return (float)Rng.NextDouble(); } }
        public static int Range( int min, int max ) { return max <= min ? min : Rng.Next( min, max ); }
        /// <summary>
        /// The maximum is left out here because NextDouble stays below 1, so Range(2, 4) gives 2 up
        /// to just under 4; Unity's float Range includes both ends.
        /// </summary>
        public static float Range( float min, float max ) { return min + (float)Rng.NextDouble() * ( max - min ); }
    }
}
