/*
 * Drives a goalkeeper's save animations against the game's ball. OnShot projects the shot's target
 * onto the keeper's plane and triggers a Follow animation. Each Update refreshes that plane and
 * runs UpdateState, which branches on the animator's current state tag. In those branches it picks
 * a BlockTarget pose, scales animator speed so the hand arrives in time, matches the left hand to
 * the target and the left foot to the ground, and catches, drops or throws the ball. OnAnimatorIK
 * eases both hands toward a nearby ball while blocking, and Reset clears the per-shot flags
 * between trials.
 */
using System;
using UnityEngine;

/// <summary>
/// One authored save pose: its animator X/Y selectors, the normalized-time windows for target
/// matching, and whether the pose catches and drops the ball.
/// </summary>
[Serializable]
public class BlockTarget
{
	/// <summary>
	/// Offsets along the keeper's right and up axes from its position; both gizmos and
	/// FindBestBlockTarget place the pose center this way.
	/// </summary>
	public float X;
	public float Y;

	public int AnimationX;
	public int AnimationY;

	public float LeftFootGroundY;

	/// <summary>
	/// Radius of the sphere around the pose center; FindBestBlockTarget returns the first target
	/// whose sphere contains the point.
	/// </summary>
	public float CoverageRange = 1.0f;

	/// <summary>
	/// Normalized-time window for matching the left hand to the target; MatchTargetEnd also scales
	/// AnimationLength into the time the hand needs to arrive.
	/// </summary>
	public float MatchTargetStart = 0.5f;
	public float MatchTargetEnd = 0.9f;

	/// <summary>
	/// Window for matching the left foot's height to LeftFootGroundY, started only once normalized
	/// time is past MatchTargetEnd and below MatchGroundEnd.
	/// </summary>
	public float MatchGroundStart = 0.6f;
	public float MatchGroundEnd =  0.7f;

	public Vector3 MatchTargetWeight = Vector3.zero;
	public Color DebugColor = Color.white;
	public string DebugText = string.Empty;

	public bool CatchBall = true;
	public bool DropBall = true;
	/// <summary>
	/// Normalized time after which a caught ball is released downward, when DropBall is set.
	/// </summary>
	public float TimeToDropBall = 0.6f;
	public float AnimationLength = 1.0f;
	/// <summary>
	/// Cap on the distance from the current left hand to the match target; farther targets are
	/// pulled in along the same line.
	/// </summary>
	public float MaximumTranslationDistance = 1.0f;
}

public class GoalKeeper : MonoBehaviour
{
	public AudioClip[] CatchSound;
	public AudioClip[] HitGroundSound;

	public BlockTarget[] BlockTargets;

	private Animator _animator;
	
	/// <summary>
	/// Plane through the keeper facing its forward axis; GetSide returning false means the ball is
	/// behind the keeper.
	/// </summary>
	private Plane _keeperPlane;

	public Plane KeeperPlane
	{
		get
		{
			return _keeperPlane;
		}
	}

	/// <summary>
	/// Shot target flattened onto the keeper plane by OnShot; the Block branch may pull it closer
	/// to the hand.
	/// </summary>
	private Vector3 _targetPosition;

	void Awake()
	{
		_animator = GetComponent<Animator>();
		_keeperPlane.SetNormalAndPosition(transform.forward, transform.position);
	}

	public int X;
	public int Y;

	/// <summary>
	/// Last ball position seen while a hand was within reach; both hand IK goals aim here, so it is
	/// kept while the weights fade out.
	/// </summary>
	Vector3 _lastIkTarget = Vector3.zero;

	void OnDrawGizmos()
	{
		if(BlockTargets != null && !Application.isPlaying)
		{
			foreach(BlockTarget t in BlockTargets)
			{
				Vector3 pos = transform.position + transform.right * t.X + transform.up * t.Y;
				Gizmos.color = t.DebugColor;
				Gizmos.DrawSphere(pos, t.CoverageRange);
			}
		}

		if(Application.isPlaying)
		{
			Gizmos.color = Color.white;
			Gizmos.DrawSphere(_targetPosition, 0.25f);

		}
	}



	/// <summary>
	/// Runs the per-frame logic for whichever tagged state layer 0 is in; flags set here carry
	/// between states until Reset.
	/// </summary>
	void UpdateState()
	{
		SoccerBall ball = SoccerGame.Instance().Ball;
		AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);
		if(info.IsTag("Idle"))
		{
			if(_animator.isMatchingTarget)
			{
				_animator.InterruptMatchTarget();
			}

			// Snaps the keeper to the level's spot once per trial, facing the ball spot on the
			// ground plane.
			if(!_forcedKeeperPosition)
			{
				SoccerLevel level = SoccerGame.Instance().Levels[SoccerGame.Instance().Level];
				transform.position = level.KeeperPosition;
				Vector3 idleDir = level.BallPosition - level.KeeperPosition;
				idleDir.y = 0.0f;
				transform.rotation = Quaternion.LookRotation(idleDir);
				_forcedKeeperPosition = true;
			}
		}
		else if(info.IsTag("Follow") && _blockTarget == null)
		{
			_isTryingToCatch = true;
			// Starts a save when the ball is within StartBlockDistance of the plane or already
			// behind it.
			if(_keeperPlane.GetDistanceToPoint(ball.transform.position) < StartBlockDistance 
			   || !_keeperPlane.GetSide(ball.transform.position))
			{
				//let's start blocking
				BlockTarget target = FindBestBlockTarget(_targetPosition);
				if(target != null)
				{
					float distToTarget = Vector3.Distance(ball.transform.position, _targetPosition);
					// Example: 10 units at speed 20 with ReactionLag 0.1 gives 0.6 s;
					// AnimationLength 1.2 times MatchTargetEnd 0.9 gives 1.08 s, so timeScale is
					// 1.8.
					float timeToReachTarget = distToTarget /ball.rigidbody.velocity.magnitude + ReactionLag;

					float translationAnimationLength = target.AnimationLength * target.MatchTargetEnd;

					float timeScale = translationAnimationLength/timeToReachTarget;

					// The three branches differ only in speed, clamping timeScale to the
					// Minimum/Maximum range.
					if(timeScale > MinimumAnimationSpeed && timeScale < MaximumAnimationSpeed)
					{
						_blockTarget = target;
						_animator.SetInteger("X", _blockTarget.AnimationX);
						_animator.SetInteger("Y", _blockTarget.AnimationY);
						_animator.SetTrigger("Block");
						_animator.speed = timeScale;
					}
					else if(timeScale > MaximumAnimationSpeed)
					{
						_blockTarget = target;
						_animator.SetInteger("X", _blockTarget.AnimationX);
						_animator.SetInteger("Y", _blockTarget.AnimationY);
						_animator.SetTrigger("Block");
						_animator.speed = MaximumAnimationSpeed;
					}
					else if(timeScale < MinimumAnimationSpeed)
					{
						_blockTarget = target;
						_animator.SetInteger("X", _blockTarget.AnimationX);
						_animator.SetInteger("Y", _blockTarget.AnimationY);
						_animator.SetTrigger("Block");
						_animator.speed = MinimumAnimationSpeed;
					}
				}
			}
			
		}
		else if(info.IsTag("Block") && _blockTarget != null)
		{
			// Latched once, so catching and IK stay off after the ball crosses the plane.
			if(!_ballPassedKeeper && !_keeperPlane.GetSide(ball.transform.position))
			{
				_ballPassedKeeper = true;
			}

			if(_blockTarget.CatchBall && !_caughtBall)
			{
				// The catch point is the midpoint of both hands.
				Vector3 pos = (_animator.GetBoneTransform(HumanBodyBones.LeftHand).position + 
				               _animator.GetBoneTransform(HumanBodyBones.RightHand).position)/2.0f ;
				if(Vector3.Distance(pos, ball.transform.position) < BallCatchDistance && !_ballPassedKeeper)
				{
					_caughtBall = true;
					_animator.SetBool("CaughtBall", true);
					ball.rigidbody.isKinematic = true;
					ball.GetComponent<TrailRenderer>().enabled = false;

					ball.SetMissed();

					audio.PlayOneShot(CatchSound[UnityEngine.Random.Range(0, CatchSound.Length)]);
				}
			}


			// Runs every frame after TimeToDropBall, resetting the velocity to straight down each
			// time.
			if(_caughtBall && _blockTarget.DropBall && info.normalizedTime > _blockTarget.TimeToDropBall)
			{
				ball.rigidbody.isKinematic = false;
				ball.rigidbody.velocity = Vector3.down;
				ball.rigidbody.angularVelocity = new Vector3(2.2f, 2.2f, 2.2f);
			}

			// A new match starts only when none is running and the state is not blending.
			if(!_animator.isMatchingTarget && !_animator.IsInTransition(0))
			{
				// After the hand phase, speed returns to 1 and only the foot's height is matched,
				// through the up-only weight mask.
				if(info.normalizedTime > _blockTarget.MatchTargetEnd && info.normalizedTime < _blockTarget.MatchGroundEnd )
				{
					_animator.speed = 1.0f;
					
					_animator.MatchTarget(  new Vector3(0, _blockTarget.LeftFootGroundY, 0.0f), Quaternion.identity, AvatarTarget.LeftFoot,  new MatchTargetWeightMask( Vector3.up, 0), _blockTarget.MatchGroundStart, _blockTarget.MatchGroundEnd);
				}
				else if(info.normalizedTime <= _blockTarget.MatchTargetEnd)
				{
					Vector3 handPos = _animator.GetBoneTransform(HumanBodyBones.LeftHand).position;
					float dist = Vector3.Distance(handPos, _targetPosition);
					// Example: hand 2.5 away with a cap of 1 moves the target to 1 unit from the
					// hand; the stored target stays changed for later frames.
					if(dist > _blockTarget.MaximumTranslationDistance)
					{

						_targetPosition = handPos + (_targetPosition - handPos).normalized * _blockTarget.MaximumTranslationDistance;
					}
					_animator.MatchTarget(_targetPosition, Quaternion.identity, AvatarTarget.LeftHand, new MatchTargetWeightMask( _blockTarget.MatchTargetWeight, 0.0f), _blockTarget.MatchTargetStart, _blockTarget.MatchTargetEnd);

				}
			}
		}
		else if(info.IsTag("Throw"))
		{
			// Turns the root toward the player until TimeToThrowBall; only rotation carries
			// weight.
			if(!_animator.isMatchingTarget && !_animator.IsInTransition(0) && info.normalizedTime < TimeToThrowBall)
			{
				Vector3 keeperDir = SoccerGame.Instance().Player.transform.position - transform.position;
				keeperDir.y = 0.0f;
				keeperDir.Normalize();

				_animator.MatchTarget(Vector3.zero, Quaternion.LookRotation(keeperDir) , AvatarTarget.Root, new MatchTargetWeightMask(Vector3.zero, 1.0f), 0, TimeToThrowBall);
			}

			// Requiring isKinematic makes the release happen on one frame only, since it is
			// cleared right away.
			if(_caughtBall && info.normalizedTime > TimeToThrowBall && ball.rigidbody.isKinematic)
			{
				ball.rigidbody.isKinematic = false;

				Vector3 throwDirection = SoccerGame.Instance().Player.transform.position - transform.position;
				// Setting y to 3 before normalizing tilts the throw upward; the ball is also
				// nudged one unit out of the hands.
				throwDirection.y = 3.0f;
				throwDirection.Normalize();
				ball.transform.position += throwDirection;
				ball.rigidbody.velocity = throwDirection * 20.0f;
				ball.rigidbody.angularVelocity = new Vector3(5.2f, 5.2f, 5.2f);
			}
		}
		else if(info.IsTag("PostTrial"))
		{
			_animator.SetInteger("SaveState", 0);
		}

		// While held, the ball is pulled toward the hands, the right hand alone during Throw.
		if(_caughtBall && ball.rigidbody.isKinematic)
		{
			Vector3 keeperHandPosition;
			if(info.IsTag("Throw"))
			{
				keeperHandPosition = _animator.GetBoneTransform(HumanBodyBones.RightHand).position;
			}
			else
			{
				 keeperHandPosition = (_animator.GetBoneTransform(HumanBodyBones.LeftHand).position + 
				                              _animator.GetBoneTransform(HumanBodyBones.RightHand).position)/2.0f ;
			}

			float dist = Vector3.Distance(keeperHandPosition, ball.transform.position);

			// Blend is 1.5 minus dist/BallCatchDistance, clamped: at dist 0.25 it is 0.5, at 0 it
			// snaps, so the ball always moves at least halfway.
			ball.transform.position = Vector3.Lerp(ball.transform.position, keeperHandPosition, 1.0f - Mathf.Clamp01(dist/BallCatchDistance) + 0.5f);

		}
	}

	/// <summary>
	/// IK weights ease toward targets set in OnAnimatorIK, fading in at speed 2 and out at 10.
	/// </summary>
	float _ikWeightLeft;
	float _ikTargetWeightLeft;
	float _ikWeightInterpSpeedLeft;

	float _ikWeightRight;
	float _ikTargetWeightRight;
	float _ikWeightInterpSpeedRight;



	void Update()
	{
		_ikWeightLeft = Mathf.Lerp(_ikWeightLeft, _ikTargetWeightLeft, Time.deltaTime * _ikWeightInterpSpeedLeft);
		_ikWeightRight = Mathf.Lerp(_ikWeightRight, _ikTargetWeightRight, Time.deltaTime * _ikWeightInterpSpeedRight);

		// Refreshed before UpdateState so plane tests use this frame's pose.
		_keeperPlane.SetNormalAndPosition(transform.forward, transform.position);
		UpdateState();

	}

	public void OnBlockBall(SoccerBall ball)
	{

	
	}
	/// <summary>
	/// Reaches only while the Block state is active, the ball is in play, in front, not caught and
	/// faster than 3; each hand also must be within 3 of the ball.
	/// </summary>
	void OnAnimatorIK(int layerIndex) 
	{
		SoccerBall ball = SoccerGame.Instance().Ball;

		bool isBlocking = !_caughtBall && 
			             !ball.IsIdle() &&
			             !ball.IsGoal() &&
			             !ball.IsMissed() &&
			             !_ballPassedKeeper &&
						 this.IsBlocking() && 
						 _keeperPlane.GetSide(ball.transform.position);

		isBlocking = isBlocking && ball.rigidbody.velocity.magnitude > 3.0f;

		float distance = Vector3.Distance(ball.transform.position, _animator.GetBoneTransform(HumanBodyBones.LeftHand).position);
		if(isBlocking && distance < 3.0f)
		{
			_ikTargetWeightLeft = 1.0f;
			_ikWeightInterpSpeedLeft = 2.0f;
			_lastIkTarget = ball.transform.position;
		}
		else
		{
			_ikTargetWeightLeft = 0.0f;
			_ikWeightInterpSpeedLeft = 10.0f;
		}

		
		float distanceRightWrist = Vector3.Distance(ball.transform.position, _animator.GetBoneTransform(HumanBodyBones.RightHand).position);
		if(isBlocking && distanceRightWrist < 3.0f)
		{
			_ikTargetWeightRight = 1.0f;
			_ikWeightInterpSpeedRight = 2.0f;
			_lastIkTarget = ball.transform.position;
		}
		else
		{
			_ikTargetWeightRight = 0.0f;
			_ikWeightInterpSpeedRight = 10.0f;
		}
		
		// Both hands share one target; their weights decide which actually reaches.
		_animator.SetIKPosition(AvatarIKGoal.LeftHand, _lastIkTarget);
		_animator.SetIKPosition(AvatarIKGoal.RightHand, _lastIkTarget);
		 _animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, _ikWeightLeft);
		_animator.SetIKPositionWeight(AvatarIKGoal.RightHand, _ikWeightRight);
	}

 

	/// <summary>
	/// Checks targets in array order, so an earlier covering target wins over a closer later one;
	/// with none covering, returns the nearest center, or null for an empty array.
	/// </summary>
	BlockTarget FindBestBlockTarget(Vector3 targetPosition)
	{
		float minDist = float.MaxValue;
		BlockTarget minTarget = null;
		foreach(BlockTarget t in BlockTargets)
		{
			Vector3 pos = transform.position + transform.right * t.X + transform.up * t.Y;
			float dist = Vector3.Distance(pos, targetPosition);
			if(dist < t.CoverageRange)
			{
				return t;
			}
			else if(dist < minDist)
			{
				minDist = dist;
				minTarget = t;
			}

		}

		return minTarget;

	}


	/// <summary>
	/// Marking the ball as passed stops catching and IK; SaveState 1 drives the goal reaction.
	/// </summary>
	public void OnGoal(SoccerBall ball)
	{
		_ballPassedKeeper = true;
		_animator.SetInteger("SaveState", 1);
	}
	public void OnMiss()
	{
		// A caught ball keeps its catch flow instead of the miss reaction.
		if(!_caughtBall)
		{
			_animator.SetInteger("SaveState", 2);
		}
	}

	public void OnShot(SoccerBall ball, Vector3 targetPosition)
	{
		this._targetPosition = targetPosition;
		// Subtracting the normal times the signed distance drops the point onto the keeper plane.
		this._targetPosition = _targetPosition - (KeeperPlane.normal * KeeperPlane.GetDistanceToPoint(_targetPosition));

		Vector3 dirToTarget = _targetPosition - transform.position;
		dirToTarget.Normalize();
		float dot = Vector3.Dot(dirToTarget, transform.right);

		

		// The target's side relative to the keeper's right axis picks the follow direction; zero
		// counts as left.
		if(dot > 0.0f)
		{
			_animator.SetFloat("FollowX", 1);
		}
		else
		{
			_animator.SetFloat("FollowX", -1);
		}


		_animator.SetTrigger("Follow");

	}

	public bool IsIdle()
	{
	    return _animator.GetCurrentAnimatorStateInfo(0).IsTag("Idle");
	}

	public bool IsBlocking()
	{
		return _animator.GetCurrentAnimatorStateInfo(0).IsTag("Block");
	}

	/// <summary>
	/// Seconds added to the ball's travel time before computing block speed.
	/// </summary>
	public float ReactionLag;

	public bool IsTransitioningToIdle()
	{
		return _animator.GetNextAnimatorStateInfo(0).IsTag("Idle");
	}

	bool _caughtBall = false;
	bool _isTryingToCatch = false;
	BlockTarget _blockTarget = null;
	bool _ballPassedKeeper = false;
	bool _forcedKeeperPosition = false;
	/// <summary>
	/// True once the keeper has entered Follow and is back in an Idle-tagged state.
	/// </summary>
	public bool ShouldReset()
	{
		return IsIdle() && _isTryingToCatch;
	}

	/// <summary>
	/// Normalized time in the Throw state when the ball is released.
	/// </summary>
	public float TimeToThrowBall = 0.6f;
	public float StartBlockDistance = 3.0f;
	public float BallCatchDistance = 0.25f;
	public float MinimumAnimationSpeed = 1.0f;
	public float MaximumAnimationSpeed = 3.0f;

	/// <summary>
	/// Returns the animator to idle and clears flags; position is snapped on the next idle frame
	/// because _forcedKeeperPosition is cleared.
	/// </summary>
	public void Reset(SoccerLevel level)
	{

	    // Null until Awake runs, in which case only rotation and flags are reset.
	    if(_animator != null)
	    {
		    _animator.SetInteger("X", 0);
			_animator.SetInteger("Y", 0);
			_animator.SetInteger("SaveState", 0);
		    _animator.speed = 1.0f;
			_animator.SetBool("CaughtBall",  false);
			_animator.InterruptMatchTarget(false);

		    if( ! (IsIdle() || IsTransitioningToIdle()))
		    {
				_animator.SetTrigger("SetIdle");
		    }
	    }

		Vector3 idleDir = level.BallPosition - level.KeeperPosition;
        idleDir.y = 0.0f;
		transform.rotation = Quaternion.LookRotation(idleDir);
	    
		

		_caughtBall = false;
		_blockTarget = null;
		_isTryingToCatch = false;
		_ballPassedKeeper = false;
		_forcedKeeperPosition = false;
	}
}
