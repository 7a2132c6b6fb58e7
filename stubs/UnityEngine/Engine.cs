// Stand-in for the Unity engine (UnityEngine), which no registry serves: the frame loop that the
// engine runs for a loaded scene. The host builds the scene, then calls Frame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<IEnumerator> Coroutines = new List<IEnumerator>();
		private static readonly HashSet<Component> _awoken = new HashSet<Component>();
		private static readonly HashSet<Component> _started = new HashSet<Component>();
		private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
		private static float _fixedTime;

		/// <summary>
		/// Empties the scene and restarts time, input, saved preferences and the physics contacts.
		/// </summary>
		public static void Clear()
		{
			Objects.Clear();
			Coroutines.Clear();
			_awoken.Clear();
			_started.Clear();
			Physics.Contacts.Clear();
			PlayerPrefs.Values.Clear();
			Time.time = _fixedTime = 0;
			Input.mousePosition = Vector3.zero;
			Input.mouseDown = false;
		}

		/// <summary>
		/// One frame: Awake then Start for what has not run yet, FixedUpdate and a physics step for
		/// each fixed step that has come due, Update, coroutines, then animators and OnAnimatorIK.
		/// Only active objects and enabled behaviours take part.
		/// </summary>
		public static void Frame( float deltaTime = 1f / 60 )
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach ( MonoBehaviour b in All<MonoBehaviour>( false ) )
			{
				if ( _awoken.Add( b ) )
				{
					Send( b, "Awake" );
				}
			}
			foreach ( MonoBehaviour b in All<MonoBehaviour>( true ) )
			{
				if ( _started.Add( b ) )
				{
					Send( b, "Start" );
				}
			}
			while ( _fixedTime + Time.fixedDeltaTime <= Time.time )
			{
				_fixedTime += Time.fixedDeltaTime;
				foreach ( MonoBehaviour b in All<MonoBehaviour>( true ) )
				{
					Send( b, "FixedUpdate" );
				}
				Physics.Step( Time.fixedDeltaTime );
			}
			foreach ( MonoBehaviour b in All<MonoBehaviour>( true ) )
			{
				Send( b, "Update" );
			}
			foreach ( IEnumerator routine in Coroutines.ToArray() )
			{
				WWW download = routine.Current as WWW;
				if ( ( download == null || download.isDone ) && !routine.MoveNext() )
				{
					Coroutines.Remove( routine );
				}
			}
			foreach ( Animator animator in All<Animator>( true ) )
			{
				animator.Advance( deltaTime );
				SendToObject( animator.gameObject, "OnAnimatorIK", 0 );
			}
		}

		internal static List<T> All<T>( bool enabledOnly ) where T : Component
		{
			List<T> found = new List<T>();
			foreach ( GameObject o in Objects.ToArray() )
			{
				if ( !o.activeInHierarchy )
				{
					continue;
				}
				foreach ( Component c in o.components.ToArray() )
				{
					if ( c is T t && !( enabledOnly && c is Behaviour b && !b.enabled ) )
					{
						found.Add( t );
					}
				}
			}
			return found;
		}

		/// <summary>
		/// Calls the named message on each enabled behaviour of an active object.
		/// </summary>
		internal static void SendToObject( GameObject target, string message, object argument )
		{
			if ( !target.activeInHierarchy || target.destroyed )
			{
				return;
			}
			foreach ( Component c in target.components.ToArray() )
			{
				if ( c is MonoBehaviour b && b.enabled )
				{
					Send( b, message, argument );
				}
			}
		}

		private static void Send( MonoBehaviour target, string message, params object[] arguments )
		{
			string key = target.GetType().FullName + "." + message;
			MethodInfo method;
			if ( !_methods.TryGetValue( key, out method ) )
			{
				for ( Type t = target.GetType(); method == null && t != typeof( MonoBehaviour ); t = t.BaseType )
				{
					method = t.GetMethod( message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
				}
				_methods[key] = method;
			}
			if ( method != null )
			{
				method.Invoke( target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : arguments, null );
			}
		}
	}
}
