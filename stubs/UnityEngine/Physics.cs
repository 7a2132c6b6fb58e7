// Stand-in for the Unity engine (UnityEngine), which no registry serves: a plain physics step.
// Colliders are axis-aligned boxes; bodies have no mass, spin or friction and give no push to what
// they hit; a body's path is swept so a fast ball skips nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Acceleration,
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;

		internal Vector3 acceleration;

		public void AddForce( Vector3 force, ForceMode mode )
		{
			acceleration += force;
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;

		/// <summary>
		/// The box, in the object's space for its centre; its sides stay along the world axes.
		/// </summary>
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public Bounds bounds { get { return new Bounds( transform.position + transform.rotation * center, size ); } }
	}

	public class Collision
	{
		public Vector3 relativeVelocity;
		public Rigidbody rigidbody;
		public Collider collider;

		public Transform transform { get { return collider.transform; } }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3( 0, -9.81f, 0 );

		/// <summary>
		/// Share of the speed into a face that a body keeps when it bounces off.
		/// </summary>
		const float Bounce = 0.4f;

		internal static readonly HashSet<(Collider, Collider)> Contacts = new HashSet<(Collider, Collider)>();

		/// <summary>
		/// Moves each non-kinematic body by gravity, its added acceleration and its velocity. A body
		/// bounces off the first solid box on its path and goes on; the triggers it crosses are
		/// entered. A pair already touching is not entered again until it parts.
		/// </summary>
		internal static void Step( float dt )
		{
			List<Collider> colliders = Engine.All<Collider>( false );
			foreach ( Rigidbody body in Engine.All<Rigidbody>( false ) )
			{
				if ( body.isKinematic )
				{
					continue;
				}
				body.velocity += ( ( body.useGravity ? gravity : Vector3.zero ) + body.acceleration ) * dt;
				body.acceleration = Vector3.zero;
				Vector3 move = body.velocity * dt;
				float length = move.magnitude;
				Collider own = body.GetComponent<Collider>();
				if ( own == null || length < 1e-6f )
				{
					body.transform.position += move;
					continue;
				}
				// What the body touches in this step, with its velocity as it met each.
				Dictionary<Collider, Vector3> touching = new Dictionary<Collider, Vector3>();
				for ( int pass = 0; pass < 3 && length > 1e-6f; pass++ )
				{
					Vector3 direction = body.velocity.normalized;
					Bounds box = own.bounds;
					Collider solid = null;
					Vector3 face = Vector3.zero;
					float reach = length;
					List<KeyValuePair<float, Collider>> crossed = new List<KeyValuePair<float, Collider>>();
					foreach ( Collider other in colliders )
					{
						Bounds grown = other.bounds;
						grown.Expand( box.size );
						float distance;
						Vector3 normal;
						if ( other == own || !grown.Sweep( box.center, direction, reach, out distance, out normal ) )
						{
							continue;
						}
						if ( other.isTrigger )
						{
							crossed.Add( new KeyValuePair<float, Collider>( distance, other ) );
						}
						else if ( Vector3.Dot( direction, normal ) < 0 )
						{
							solid = other;
							face = normal;
							reach = distance;
						}
					}
					body.transform.position += direction * reach;
					foreach ( KeyValuePair<float, Collider> pair in crossed )
					{
						if ( pair.Key <= reach )
						{
							touching.TryAdd( pair.Value, body.velocity );
						}
					}
					if ( solid == null )
					{
						break;
					}
					// The rest of the step goes on along the bounced path.
					touching.TryAdd( solid, body.velocity );
					float speed = body.velocity.magnitude;
					body.velocity -= ( 1 + Bounce ) * Vector3.Dot( body.velocity, face ) * face;
					length = ( length - reach ) * body.velocity.magnitude / speed;
				}
				Contacts.RemoveWhere( c => c.Item1 == own && !touching.ContainsKey( c.Item2 ) );
				foreach ( Collider other in touching.Keys )
				{
					if ( !Contacts.Add( ( own, other ) ) )
					{
						continue;
					}
					if ( other.isTrigger )
					{
						Engine.SendToObject( own.gameObject, "OnTriggerEnter", other );
						Engine.SendToObject( other.gameObject, "OnTriggerEnter", own );
						continue;
					}
					Rigidbody otherBody = other.GetComponent<Rigidbody>();
					Vector3 relative = touching[other] - ( otherBody != null ? otherBody.velocity : Vector3.zero );
					Engine.SendToObject( own.gameObject, "OnCollisionEnter", new Collision { relativeVelocity = relative, rigidbody = otherBody, collider = other } );
					Engine.SendToObject( other.gameObject, "OnCollisionEnter", new Collision { relativeVelocity = -relative, rigidbody = body, collider = own } );
				}
			}
		}
	}
}
