// Stand-in for the Unity engine (UnityEngine), which no registry serves: objects, components and
// transforms. A child transform follows its parent; scale does not pass to children.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		internal bool destroyed;

		public static implicit operator bool( Object o )
		{
			return o != null && !o.destroyed;
		}

		public static void Destroy( Object o )
		{
			// Unity destroys at the end of the current frame; here the object is marked destroyed
			// at once. Only a GameObject leaves Engine.Objects; a destroyed component is marked
			// but stays in its object's component list.
			o.destroyed = true;
			Engine.Objects.Remove( o as GameObject );
		}

		public static T FindObjectOfType<T>() where T : Component
		{
			List<T> found = Engine.All<T>( false );
			return found.Count > 0 ? found[0] : null;
		}

		/// <summary>
		/// A new object with copies of the original's components, placed at position and rotation.
		/// </summary>
		public static GameObject Instantiate( GameObject original, Vector3 position, Quaternion rotation )
		{
			GameObject copy = new GameObject( original.name + "(Clone)" );
			copy.layer = original.layer;
			copy.SetActive( original.activeSelf );
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.transform.localScale = original.transform.localScale;
			foreach ( Component c in original.components )
			{
				if ( c is Transform )
				{
					continue;
				}
				// Unity also clones child objects and points references inside the copy at the
				// cloned parts; here only the object's own components are made, with every field
				// copied as it stands, so a reference field in the clone points to the same object
				// as in the original.
				Component clone = (Component)Activator.CreateInstance( c.GetType() );
				for ( Type t = c.GetType(); t != typeof( Component ); t = t.BaseType )
				{
					foreach ( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
					{
						f.SetValue( clone, f.GetValue( c ) );
					}
				}
				copy.Add( clone );
			}
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		private bool _active = true;

		public int layer;
		public readonly Transform transform;

		public GameObject( string name )
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.Objects.Add( this );
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)Add( new T() );
		}

		internal Component Add( Component c )
		{
			c.gameObject = this;
			c.name = name;
			components.Add( c );
			return c;
		}

		public T GetComponent<T>()
		{
			foreach ( Component c in components )
			{
				if ( c is T found )
				{
					return found;
				}
			}
			return default( T );
		}

		public void SetActive( bool value )
		{
			_active = value;
		}

		public bool activeSelf { get { return _active; } }

		public bool activeInHierarchy
		{
			get { return _active && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy ); }
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Runs the routine up to its first yield now and resumes it once a frame after Update; a
		/// yielded WWW holds it until the download is done.
		/// </summary>
		public void StartCoroutine( IEnumerator routine )
		{
			if ( routine.MoveNext() )
			{
				Engine.Coroutines.Add( routine );
			}
		}
	}

	public class Transform : Component
	{
		private Transform _parent;

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>
		/// Setting the parent keeps the world position and rotation.
		/// </summary>
		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				_parent = value;
				position = p;
				rotation = r;
			}
		}

		public Transform root { get { return _parent == null ? this : _parent.root; } }

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
			set { localPosition = _parent == null ? value : Quaternion.Inverse( _parent.rotation ) * ( value - _parent.position ); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse( _parent.rotation ) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler( value ); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
	}
}
