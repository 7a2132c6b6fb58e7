// Stand-in for the Unity engine (UnityEngine), which no registry serves: time, input, screen and
// camera, randomness, preferences, and plain stand-ins for the devices (no renderer, no sound: a
// sound played is only recorded) and for loading a file from a URL.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float fixedDeltaTime = 0.02f;
	}

	/// <summary>
	/// The pointer, set by the host.
	/// </summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		public static bool mouseDown;

		public static bool GetMouseButton( int button ) { return button == 0 && mouseDown; }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public static class Application
	{
		public static bool isPlaying = true;
	}

	public static class Random
	{
		private static readonly System.Random _random = new System.Random();

		public static int Range( int min, int max ) { return _random.Next( min, max ); }
		public static float Range( float min, float max ) { return min + (float)_random.NextDouble() * ( max - min ); }
	}

	/// <summary>
	/// A perspective camera; fieldOfView is the vertical angle in degrees.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main { get { List<Camera> all = Engine.All<Camera>( true ); return all.Count > 0 ? all[0] : null; } }

		float HalfHeight { get { return MathF.Tan( fieldOfView * 0.5f * Mathf.Deg2Rad ); } }
		float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Ray ScreenPointToRay( Vector3 position )
		{
			float sx = ( position.x / Screen.width * 2 - 1 ) * HalfHeight * Aspect;
			float sy = ( position.y / Screen.height * 2 - 1 ) * HalfHeight;
			return new Ray( transform.position, transform.forward + transform.right * sx + transform.up * sy );
		}

		/// <summary>
		/// Pixels from the bottom left; z is the depth in front of the camera.
		/// </summary>
		public Vector3 WorldToScreenPoint( Vector3 position )
		{
			Vector3 local = position - transform.position;
			float depth = Vector3.Dot( local, transform.forward );
			float sx = Vector3.Dot( local, transform.right ) / ( depth * HalfHeight * Aspect );
			float sy = Vector3.Dot( local, transform.up ) / ( depth * HalfHeight );
			return new Vector3( ( sx + 1 ) * 0.5f * Screen.width, ( sy + 1 ) * 0.5f * Screen.height, depth );
		}
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> Values = new Dictionary<string, int>();

		public static int GetInt( string key, int defaultValue ) { int value; return Values.TryGetValue( key, out value ) ? value : defaultValue; }
		public static void SetInt( string key, int value ) { Values[key] = value; }
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public readonly List<AudioClip> played = new List<AudioClip>();

		public void PlayOneShot( AudioClip clip, float volumeScale = 1 ) { played.Add( clip ); }
	}

	public class Renderer : Behaviour
	{
		public Material material;
	}

	public class TrailRenderer : Renderer
	{
	}

	public class Shader : Object
	{
		public static Shader Find( string name ) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

		public Texture mainTexture;

		public Material( Shader shader ) { name = shader.name; }

		public void SetTextureOffset( string name, Vector2 offset ) { _offsets[name] = offset; }
		public Vector2 GetTextureOffset( string name ) { Vector2 offset; _offsets.TryGetValue( name, out offset ); return offset; }
	}

	public class Texture : Object
	{
	}

	/// <summary>
	/// Holds the file's bytes as they came; no image is decoded.
	/// </summary>
	public class Texture2D : Texture
	{
		public readonly byte[] bytes;

		public Texture2D( byte[] bytes ) { this.bytes = bytes; }
	}

	public class Font : Object
	{
		public Font( string name ) { this.name = name; }
	}

	/// <summary>
	/// Downloads a URL in the background; a coroutine that yields it waits until it is done.
	/// </summary>
	public class WWW
	{
		private static readonly HttpClient _client = new HttpClient();
		private readonly Task<byte[]> _download;

		public WWW( string url ) { _download = _client.GetByteArrayAsync( url ); }

		public bool isDone { get { return _download.IsCompleted; } }
		public string error { get { return _download.IsFaulted ? _download.Exception.GetBaseException().Message : _download.IsCanceled ? "cancelled" : null; } }
		public Texture2D texture { get { return new Texture2D( _download.IsCompletedSuccessfully ? _download.Result : new byte[0] ); } }
	}

	/// <summary>
	/// Editor drawing; nothing is drawn here.
	/// </summary>
	public static class Gizmos
	{
		public static Color color;

		public static void DrawSphere( Vector3 center, float radius ) { }
	}

	public static class Debug
	{
		public static void LogException( Exception exception ) { Console.Error.WriteLine( exception ); }
	}
}
