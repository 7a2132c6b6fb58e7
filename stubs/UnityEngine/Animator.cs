// Stand-in for the Unity engine (UnityEngine), which no registry serves: a plain animator. No
// animation engine moves the bones: states are known by their tag and only their time runs;
// target matching and IK are recorded, not solved.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HumanBodyBones
	{
		LeftFoot,
		LeftHand,
		RightHand,
	}

	public enum AvatarTarget
	{
		Root,
		LeftFoot,
		LeftHand,
	}

	public enum AvatarIKGoal
	{
		LeftHand,
		RightHand,
	}

	public struct MatchTargetWeightMask
	{
		public Vector3 positionXYZWeight;
		public float rotationWeight;

		public MatchTargetWeightMask( Vector3 positionXYZWeight, float rotationWeight )
		{
			this.positionXYZWeight = positionXYZWeight;
			this.rotationWeight = rotationWeight;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string tag;

		public float normalizedTime;

		public bool IsTag( string tag ) { return this.tag == tag; }
	}

	public class Animator : Behaviour
	{
		private class Transition
		{
			public string From;
			public string When;
			public string To;
		}

		private readonly Dictionary<string, float> _lengths = new Dictionary<string, float>();
		private readonly List<Transition> _transitions = new List<Transition>();
		private readonly Dictionary<string, float> _numbers = new Dictionary<string, float>();
		private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
		private readonly HashSet<string> _triggers = new HashSet<string>();
		private readonly Dictionary<HumanBodyBones, Transform> _bones = new Dictionary<HumanBodyBones, Transform>();
		private readonly Dictionary<AvatarIKGoal, Vector3> _ikPositions = new Dictionary<AvatarIKGoal, Vector3>();
		private readonly Dictionary<AvatarIKGoal, float> _ikWeights = new Dictionary<AvatarIKGoal, float>();
		private AnimatorStateInfo _state = new AnimatorStateInfo { tag = "Idle" };
		private float _matchEnd;

		public float speed = 1;
		public bool isMatchingTarget { get; private set; }

		/// <summary>
		/// Scene setup: a state, known by its tag, that lasts length seconds at speed 1. The
		/// animator starts in Idle.
		/// </summary>
		public void AddState( string tag, float length )
		{
			_lengths[tag] = length;
		}

		/// <summary>
		/// Scene setup: from a state (null: any state) to another when the trigger named when is set,
		/// which consumes it, or, once the state has run to its end, when the bool named when is true.
		/// </summary>
		public void AddTransition( string from, string when, string to )
		{
			_transitions.Add( new Transition { From = from, When = when, To = to } );
		}

		/// <summary>
		/// Scene setup: the transform that stands for a bone.
		/// </summary>
		public void SetBone( HumanBodyBones bone, Transform t )
		{
			_bones[bone] = t;
		}

		public Transform GetBoneTransform( HumanBodyBones bone ) { return _bones[bone]; }

		public void SetTrigger( string name ) { _triggers.Add( name ); }
		public void SetBool( string name, bool value ) { _bools[name] = value; }
		public bool GetBool( string name ) { bool value; return _bools.TryGetValue( name, out value ) && value; }
		public void SetInteger( string name, int value ) { _numbers[name] = value; }
		public int GetInteger( string name ) { float value; return _numbers.TryGetValue( name, out value ) ? (int)value : 0; }
		public void SetFloat( string name, float value ) { _numbers[name] = value; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo( int layer ) { return _state; }

		/// <summary>
		/// States change at once, so there is never a transition under way nor a next state.
		/// </summary>
		public AnimatorStateInfo GetNextAnimatorStateInfo( int layer ) { return new AnimatorStateInfo(); }
		public bool IsInTransition( int layer ) { return false; }

		public void MatchTarget( Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime )
		{
			isMatchingTarget = true;
			_matchEnd = targetNormalizedTime;
		}

		public void InterruptMatchTarget( bool completeMatch = true )
		{
			isMatchingTarget = false;
		}

		public void SetIKPosition( AvatarIKGoal goal, Vector3 goalPosition ) { _ikPositions[goal] = goalPosition; }
		public void SetIKPositionWeight( AvatarIKGoal goal, float value ) { _ikWeights[goal] = value; }

		/// <summary>
		/// Takes a transition whose trigger is set, then runs the state's time; a state that has run
		/// to its end follows a transition whose bool is true, else goes back to Idle.
		/// </summary>
		internal void Advance( float deltaTime )
		{
			Transition next = _transitions.Find( t => ( t.From == null || t.From == _state.tag ) && _triggers.Contains( t.When ) );
			if ( next != null )
			{
				_triggers.Remove( next.When );
				Enter( next.To );
			}
			_state.normalizedTime += deltaTime * speed / _lengths[_state.tag];
			if ( _state.normalizedTime >= _matchEnd )
			{
				isMatchingTarget = false;
			}
			if ( _state.normalizedTime >= 1 && _state.tag != "Idle" )
			{
				next = _transitions.Find( t => t.From == _state.tag && GetBool( t.When ) );
				Enter( next != null ? next.To : "Idle" );
			}
		}

		private void Enter( string tag )
		{
			_state = new AnimatorStateInfo { tag = tag };
			isMatchingTarget = false;
		}
	}

	/// <summary>
	/// A legacy animation player: it keeps the name of the clip last played.
	/// </summary>
	public class Animation : Behaviour
	{
		public string playing;

		public void Play()
		{
			Play( name );
		}

		public void Play( string animation )
		{
			playing = animation;
		}
	}
}
