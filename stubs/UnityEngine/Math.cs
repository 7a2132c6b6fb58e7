// Stand-in for the Unity engine (UnityEngine), which no registry serves: the vector, rotation,
// plane, ray, box and colour math that the game's aim, kick, keeper and camera rest on.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2( float x, float y )
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3( float x, float y, float z )
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3( 0, 0, 0 ); } }
		public static Vector3 one { get { return new Vector3( 1, 1, 1 ); } }
		public static Vector3 up { get { return new Vector3( 0, 1, 0 ); } }
		public static Vector3 down { get { return new Vector3( 0, -1, 0 ); } }
		public static Vector3 right { get { return new Vector3( 1, 0, 0 ); } }
		public static Vector3 forward { get { return new Vector3( 0, 0, 1 ); } }

		/// <summary>
		/// Any index other than 0 or 1 reads or writes z here, where Unity throws for an index
		/// outside 0 to 2.
		/// </summary>
		public float this[int i]
		{
			get { return i == 0 ? x : i == 1 ? y : z; }
			set { if ( i == 0 ) x = value; else if ( i == 1 ) y = value; else z = value; }
		}

		public float magnitude { get { return MathF.Sqrt( x * x + y * y + z * z ); } }

		public Vector3 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}

		public void Normalize()
		{
			this = normalized;
		}

		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
		public static Vector3 operator -( Vector3 a ) { return new Vector3( -a.x, -a.y, -a.z ); }
		public static Vector3 operator *( Vector3 a, float d ) { return new Vector3( a.x * d, a.y * d, a.z * d ); }
		public static Vector3 operator *( float d, Vector3 a ) { return a * d; }
		public static Vector3 operator /( Vector3 a, float d ) { return new Vector3( a.x / d, a.y / d, a.z / d ); }

		public static float Dot( Vector3 a, Vector3 b ) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross( Vector3 a, Vector3 b ) { return new Vector3( a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x ); }
		public static float Distance( Vector3 a, Vector3 b ) { return ( a - b ).magnitude; }
		public static Vector3 Lerp( Vector3 a, Vector3 b, float t ) { return a + ( b - a ) * Mathf.Clamp01( t ); }

		/// <summary>
		/// Critically damped spring toward target that settles in about smoothTime, stepped by
		/// Time.deltaTime.
		/// </summary>
		public static Vector3 SmoothDamp( Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime )
		{
			// Unity's SmoothDamp also takes a maxSpeed and a deltaTime and clamps the result so it
			// never passes the target; this one has no speed cap and no overshoot check, so with a
			// large Time.deltaTime the result can go past target.
			float omega = 2f / Mathf.Max( 0.0001f, smoothTime );
			float x = omega * Time.deltaTime;
			float decay = 1f / ( 1f + x + 0.48f * x * x + 0.235f * x * x * x );
			Vector3 change = current - target;
			Vector3 temp = ( currentVelocity + omega * change ) * Time.deltaTime;
			currentVelocity = ( currentVelocity - omega * temp ) * decay;
			return target + ( change + temp ) * decay;
		}
	}

	/// <summary>
	/// A unit rotation. Euler angles are in degrees and apply z, then x, then y, as the engine's do.
	/// </summary>
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion( float x, float y, float z, float w )
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion( 0, 0, 0, 1 ); } }

		public static Quaternion operator *( Quaternion a, Quaternion b )
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z );
		}

		public static Vector3 operator *( Quaternion q, Vector3 v )
		{
			Vector3 u = new Vector3( q.x, q.y, q.z );
			Vector3 t = 2f * Vector3.Cross( u, v );
			return v + q.w * t + Vector3.Cross( u, t );
		}

		public static Quaternion Inverse( Quaternion q )
		{
			return new Quaternion( -q.x, -q.y, -q.z, q.w );
		}

		/// <summary>
		/// Unity's Quaternion.AngleAxis is public; here it is private, and Euler is the only
		/// caller, always with a unit axis.
		/// </summary>
		static Quaternion AngleAxis( float degrees, Vector3 axis )
		{
			float half = degrees * Mathf.Deg2Rad * 0.5f;
			Vector3 a = axis * MathF.Sin( half );
			return new Quaternion( a.x, a.y, a.z, MathF.Cos( half ) );
		}

		public static Quaternion Euler( float x, float y, float z )
		{
			return AngleAxis( y, Vector3.up ) * AngleAxis( x, Vector3.right ) * AngleAxis( z, Vector3.forward );
		}

		public static Quaternion Euler( Vector3 euler )
		{
			return Euler( euler.x, euler.y, euler.z );
		}

		/// <summary>
		/// Faces forward with the world up kept up: a yaw and a pitch, no roll.
		/// </summary>
		public static Quaternion LookRotation( Vector3 forward )
		{
			Vector3 f = forward.normalized;
			return Euler( -MathF.Asin( Mathf.Clamp( f.y, -1, 1 ) ) * Mathf.Rad2Deg, MathF.Atan2( f.x, f.z ) * Mathf.Rad2Deg, 0 );
		}

		public Vector3 eulerAngles
		{
			get
			{
				Vector3 f = this * Vector3.forward;
				Vector3 r = this * Vector3.right;
				Vector3 u = this * Vector3.up;
				return new Vector3( Wrap( -MathF.Asin( Mathf.Clamp( f.y, -1, 1 ) ) ), Wrap( MathF.Atan2( f.x, f.z ) ), Wrap( MathF.Atan2( r.y, u.y ) ) );
			}
		}

		static float Wrap( float radians )
		{
			float degrees = radians * Mathf.Rad2Deg % 360;
			return degrees < 0 ? degrees + 360 : degrees;
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = MathF.PI / 180;
		public const float Rad2Deg = 180 / MathF.PI;

		public static float Abs( float f ) { return Math.Abs( f ); }
		public static float Sign( float f ) { return f >= 0 ? 1 : -1; }
		public static float Sin( float f ) { return MathF.Sin( f ); }
		public static float Max( float a, float b ) { return Math.Max( a, b ); }
		public static float Min( float a, float b ) { return Math.Min( a, b ); }
		public static float Clamp( float value, float min, float max ) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01( float value ) { return Clamp( value, 0, 1 ); }
		public static float Lerp( float a, float b, float t ) { return a + ( b - a ) * Clamp01( t ); }
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray( Vector3 origin, Vector3 direction )
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct Plane
	{
		public Vector3 normal;
		public float distance;

		public Plane( Vector3 inNormal, Vector3 inPoint )
		{
			normal = inNormal.normalized;
			distance = -Vector3.Dot( normal, inPoint );
		}

		public void SetNormalAndPosition( Vector3 inNormal, Vector3 inPoint )
		{
			this = new Plane( inNormal, inPoint );
		}

		public float GetDistanceToPoint( Vector3 point ) { return Vector3.Dot( normal, point ) + distance; }

		/// <summary>
		/// True on the side the normal points to.
		/// </summary>
		public bool GetSide( Vector3 point ) { return GetDistanceToPoint( point ) > 0; }

		/// <summary>
		/// Where the ray meets the plane; false when it runs parallel or the plane lies behind it.
		/// </summary>
		public bool Raycast( Ray ray, out float enter )
		{
			float along = Vector3.Dot( ray.direction, normal );
			if ( Mathf.Abs( along ) < 1e-6f )
			{
				enter = 0;
				return false;
			}
			enter = -GetDistanceToPoint( ray.origin ) / along;
			return enter > 0;
		}
	}

	/// <summary>
	/// An axis-aligned box.
	/// </summary>
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds( Vector3 center, Vector3 size )
		{
			this.center = center;
			extents = size * 0.5f;
		}

		public Vector3 size { get { return extents * 2; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public void Expand( float amount )
		{
			extents += Vector3.one * ( amount * 0.5f );
		}

		public void Expand( Vector3 amount )
		{
			extents += amount * 0.5f;
		}

		public bool IntersectRay( Ray ray )
		{
			float distance;
			Vector3 face;
			return Sweep( ray.origin, ray.direction, float.PositiveInfinity, out distance, out face );
		}

		/// <summary>
		/// Where a point moving along direction (a unit vector) enters the box within length: the
		/// distance and the normal of the face it enters through. A point already inside gives 0
		/// and the face nearest to it.
		/// </summary>
		internal bool Sweep( Vector3 origin, Vector3 direction, float length, out float distance, out Vector3 face )
		{
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			float depth = float.PositiveInfinity;
			Vector3 entry = Vector3.zero;
			face = Vector3.zero;
			for ( int i = 0; i < 3; i++ )
			{
				float lo = min[i] - origin[i];
				float hi = max[i] - origin[i];
				if ( -lo < depth || hi < depth )
				{
					depth = Mathf.Min( -lo, hi );
					face = Vector3.zero;
					face[i] = hi < -lo ? 1 : -1;
				}
				if ( Mathf.Abs( direction[i] ) < 1e-8f )
				{
					if ( lo > 0 || hi < 0 )
					{
						distance = 0;
						return false;
					}
					continue;
				}
				float t1 = lo / direction[i];
				float t2 = hi / direction[i];
				if ( Mathf.Min( t1, t2 ) > near )
				{
					near = Mathf.Min( t1, t2 );
					entry = Vector3.zero;
					entry[i] = -Mathf.Sign( direction[i] );
				}
				far = Mathf.Min( far, Mathf.Max( t1, t2 ) );
			}
			distance = Mathf.Max( near, 0 );
			if ( near >= 0 )
			{
				face = entry;
			}
			return near <= far && far >= 0 && near <= length;
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color( float r, float g, float b, float a )
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red { get { return new Color( 1, 0, 0, 1 ); } }
		public static Color green { get { return new Color( 0, 1, 0, 1 ); } }
		public static Color yellow { get { return new Color( 1, 0.92f, 0.016f, 1 ); } }
		public static Color white { get { return new Color( 1, 1, 1, 1 ); } }

		public override string ToString()
		{
			return string.Format( System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a );
		}
	}
}
