/*
 * Turns a mouse flick that starts near the ball into a shot, then follows that shot until it
 * scores or misses. While the ball is idle, Update steps through press, drag and release. It
 * samples screen points and maps them through Get3DMousePosition to an aim point on the goal plane
 * and, when the drag bowed sideways far enough, to a swerve point. DoShot reads both points, sets
 * the launch velocity from CalculateInitialVelocity and starts the miss timer, and FixedUpdate
 * then applies the matching sideways pull. The collision and trigger callbacks, the timeout,
 * SetMissed and ScoreGoal share the _missed and _isGoal flags, which keep goal and miss callbacks
 * from repeating.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoccerBall : MonoBehaviour
{
	
	
	/// <summary>
	/// Marker placed on the computed aim point while aiming and after release; Reset hides it.
	/// </summary>
	public Transform Target;
	
	/// <summary>
	/// Seconds after DoShot, with no goal and no miss, before Update declares a miss.
	/// </summary>
	public float TimeToMiss  = 2.2f;
	
	public AudioClip HitMetalSound;
	public AudioClip[] HitNetSound;
	public AudioClip HitPlasticSound;
	public AudioClip HitGrassSound;
	public AudioClip[] HitBodySound;
	
	// -1 => Left
	// 0  => Straight
	// 1  => Right
	private int _swerveState;
	
	private bool _hasSwerve;
	
	
	/// <summary>
	/// Time.time when DoShot ran; both the miss timeout and the swerve window in FixedUpdate count
	/// from it.
	/// </summary>
	private float _shotStartTime;
	
	/// <summary>
	/// Screen distance in pixels that the pointer must move from the press point before the drag
	/// counts as a shot.
	/// </summary>
	public float DistanceToStartFlick = 20;
	/// <summary>
	/// Restarted every frame the pointer stays within DistanceToStartFlick of the press point, so
	/// the release timeout only counts from when the drag leaves that radius.
	/// </summary>
	private float _flickStartTime;
	
	// Swerve params
	public float MaxSwerveDistance = 3;
	
	private bool _flickStarted;
	/// <summary>
	/// True from Reset until DoShot; flick input is read only while idle, and the miss timer and
	/// swerve force only run while not idle.
	/// </summary>
	private bool _idle = true;
	private bool _isGoal;
	private bool _missed;
	
	private Vector3 _targetPosition = Vector3.zero;
	/// <summary>
	/// Point the ball would reach under gravity alone; it equals _targetPosition when there is no
	/// swerve.
	/// </summary>
	private Vector3 _swerveTarget = Vector3.zero;
	
	/// <summary>
	/// Seconds the ball takes to reach the aim point; swerve force is applied for exactly this
	/// long.
	/// </summary>
	public float BallTravelTime = 0.3f;
	public float MaximumHorizontalDistance = 10;
	
	public float MaximumVerticalDistance = 5;
	
	public float TimeToReleaseFlick = 0.3f;
	
	
	/// <summary>
	/// Smallest perpendicular distance, in screen pixels, between a sample and the start-to-release
	/// line that counts as swerve.
	/// </summary>
	public float MinSwerveThreshold = 20;
	public float MaxSwerveThreshold = 30;
	public float MaxSwerveForce = 0.05f;
	public float MinSwerveForce = 0.01f;
	
	public float VerticalDelta = 300;
	
	/// <summary>
	/// Sideways acceleration computed by DoShot and applied on each physics step during
	/// BallTravelTime.
	/// </summary>
	private Vector3 _swerveForce = Vector3.zero;
	
	private bool _startShoot;
	
	/// <summary>
	/// Screen point that swerve is measured from; it moves to the current pointer when the drag
	/// first leaves the start radius.
	/// </summary>
	private Vector3 _flickStart = Vector3.zero;
	
	private Vector3 _flickEnd = Vector3.zero;
	
	private List<Vector3> _samplePoints = new List<Vector3>();
    private Vector3 _interpolatedMouse = Vector3.zero;
	
	public float MouseInterpolationSpeed = 30;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void OnDrawGizmos()
	{
		
		Gizmos.color = Color.red;
		Gizmos.DrawSphere( _targetPosition, 0.5f );
		
		Gizmos.color = Color.yellow;
		
		
		Gizmos.color = Color.green;
		Gizmos.DrawSphere( _swerveTarget, 0.5f );
		
		Gizmos.color = Color.yellow;
		
	}

	public bool HasSwerve
	{
		get
		{
			return _hasSwerve;
		}
	}
	
	/// <summary>
	/// Solves constant-acceleration motion twice. The velocity makes gravity alone carry the ball
	/// to swerveTarget in travelTime (s = v·t + ½·g·t²). The acceleration is the extra that makes
	/// v·t + ½·a·t² reach targetPosition. Because v already holds −½·g·t, this equals 2·(target −
	/// swerveTarget)/t² + g, and zeroing y removes g, which leaves a horizontal pull. Example: t =
	/// 0.3 with the target 2 units left of swerveTarget at the same height gives about 44.4
	/// units/s² toward the target.
	/// </summary>
	private Vector3 CalculateInitialVelocity( Vector3 initialPosition, Vector3 targetPosition, Vector3 swerveTarget, float travelTime, out Vector3 swerveAcceleration )
	{
		
		Vector3 swerveDisplacement = swerveTarget - initialPosition;
		
		
		Vector3 initialVelocity = ( swerveDisplacement / (travelTime) ) - ( 0.5f * Physics.gravity * (travelTime ) );
		
		
	
		Vector3 displacement = targetPosition - initialPosition;
		
		swerveAcceleration = ( ( displacement / travelTime ) - initialVelocity ) / ( 0.5f * travelTime );
		
		swerveAcceleration.y = 0;
		
		return initialVelocity;
	}
	
	/// <summary>
	/// Launches the ball from the aim and swerve points that Update stored on release, so it must
	/// run after that release branch. It records _shotStartTime, which starts both the swerve
	/// window and the miss timeout.
	/// </summary>
	public void DoShot()
	{
	
		SoccerGame game = SoccerGame.Instance();
		
		// Reset leaves the body kinematic, and velocity has no effect until the body is dynamic
		// again.
		rigidbody.isKinematic = false;
		
		
		rigidbody.velocity = CalculateInitialVelocity( this.transform.position, _targetPosition, _swerveTarget, BallTravelTime, out _swerveForce );
		
		_hasSwerve = _swerveState != 0;
		
		rigidbody.angularVelocity = new Vector3( 100, 100, 100 );
		
		_idle = false;
		
		
		game.Keeper.OnShot( this, _targetPosition );
		
		game.OnShot();
		
		_shotStartTime = Time.time;
		
		
		GetComponent<TrailRenderer>().enabled = true;
	}
	
	
	/// <summary>
	/// Maps a screen point to a world aim point. A hit on the plane 1.5 units in front of the goal
	/// is used directly. If there is no such hit, or the hit is below y = 0, the ground hit at ball
	/// height gives a horizontal direction from the ball, which is then cast onto the goal plane.
	/// If neither plane is hit, target keeps the value the caller passed in by ref.
	/// </summary>
	public void Get3DMousePosition( SoccerGame game, Vector3 mousePosition, ref Vector3 target, bool cap = true )
	{
		
		Ray ray = Camera.main.ScreenPointToRay( mousePosition );
			
		Plane plane = new Plane( Vector3.up, game.Ball.transform.position );
			
		Plane goalPlane = new Plane( game.Goal.transform.forward, game.Goal.transform.position + ( game.Goal.transform.forward * 1.5f ) );
			
		float distance;
			
			
		bool shoot = false;
			
		// Search for any hit on the goal
		if ( goalPlane.Raycast( ray, out distance ) )
		{
				
			target = ray.origin + ( ray.direction * distance );
				
			shoot = true;
		}
			
		// DO IT ANYWAY
		if ( plane.Raycast( ray, out distance ) )
		{
				
				
			// We need this also
			// In case user decides for example to skew the shot in the running direction of the 
			// Keeper to get a curve effext, and at the same time
			// Has sent the mouse below, so the ray goes on the ground and seems like shot is skewed but its not cause its stil on the downwards auto vertical course
			if ( !shoot || target.y < 0 )
			{
								
				Vector3 hitPos = ray.origin + ( ray.direction * distance );
					
				Vector3 goalDir = hitPos - game.Ball.transform.position;
				goalDir.y = 0;
				goalDir.Normalize();

				if ( goalPlane.Raycast( new Ray( game.Ball.transform.position, goalDir ), out distance ) )
				{
									
					target = game.Ball.transform.position + ( goalDir * distance );
					
				}
					
				
					
					
			}
			
		}
			
			
					
		// Clamps world x to within MaximumHorizontalDistance of the goal's x and keeps the side:
		// with goal x 0, a limit of 10 and target x −13, x becomes −10.
		if ( cap )
		{
			
			float distToCenter = target.x - game.Goal.transform.position.x;
			if ( Mathf.Abs( distToCenter ) > MaximumHorizontalDistance )
			{
				
				target.x = game.Goal.transform.position.x + Mathf.Sign( distToCenter ) * MaximumHorizontalDistance;
			}
			
			
			if ( target.y > MaximumVerticalDistance )
			{
				target.y = MaximumVerticalDistance;
			}
				
			
		}
		
		// Applied even when cap is false, so the target is never lower than the ball's centre.
		if ( target.y < game.Ball.transform.position.y )
		{
			target.y = game.Ball.transform.position.y;
		}
	}
	
	/// <summary>
	/// Perpendicular distance from point to the infinite line through the two ends, taken as the
	/// length of the cross product with the line's unit direction. For the line (0,0)→(0,100) and
	/// the point (30,50) the result is 30. Equal ends give 0.
	/// </summary>
	public float DistanceToLine( Vector3 lineStart, Vector3 lineEnd, Vector3 point )
	{
		
		return Vector3.Cross((lineEnd - lineStart).normalized, ( point - lineStart) ).magnitude;
		
	}
	 
	// Update is called once per frame
	void Update ()
	{
		
		// Every branch below reads this raw pointer position for the current frame.
		_interpolatedMouse = Input.mousePosition;
		
		SoccerGame game = SoccerGame.Instance();
		
		if ( game.Paused )
		{
			return;
		}
		
		if ( GetComponent<TrailRenderer>().enabled )
		{
			if ( rigidbody.velocity.magnitude < 3 )
			{
				GetComponent<TrailRenderer>().enabled = false;
			}
		}
		
		// The else-if chain runs in this order: arm on a press near the ball; hold the timer while
		// the pointer stays within the start radius; release; start the shot and sample. Release
		// is tested before start, so once _startShoot is set, lifting the button or exceeding
		// TimeToReleaseFlick ends sampling.
		if ( _idle )
		{
			
			if ( !_flickStarted && !game.Player.IsShooting && Input.GetMouseButton( 0 ) )
			{
				_samplePoints.Clear();
				
				Ray touchRay = Camera.main.ScreenPointToRay( _interpolatedMouse );	
				
				// A press counts only if its ray passes within 3 units of the ball's bounds.
				Bounds b = collider.bounds;
				b.Expand( 3 );
				
				if ( b.IntersectRay( touchRay ) )
				{
					_flickStart = _interpolatedMouse;
					_flickStarted = true;
					_flickStartTime = Time.time;
					_isGoal = false;
					_missed = false;
					_startShoot = false;
					
					game.Tutorial.FlickStart();
				}
				
			}
			else if ( _flickStarted && Input.GetMouseButton( 0 ) && 
				      Vector3.Distance( _interpolatedMouse, _flickStart ) < DistanceToStartFlick )
			{
				_flickStartTime = Time.time;
			}
			// Shoot
			else if ( _flickStarted && _startShoot && ( !Input.GetMouseButton( 0 ) ||  Time.time - _flickStartTime > TimeToReleaseFlick ) )
			{
				
				
				_flickStarted = false;
				
				
				_flickEnd = _interpolatedMouse;
				
				
				
				// Swerve comes from the largest deviation of the sampled path from the straight
				// start-to-end line. Samples right of the end point's x count as right swerve, all
				// others as left.
				float maxLeftSwerveValue = 0;
				float maxRightSwerveValue = 0;
				
				Vector3 swerveCenter = Vector3.zero;
				
				_swerveState = 0;
				
				for ( int i = 0 ; i < _samplePoints.Count ; i++ )
				{
					
					Vector3 p = _samplePoints[i];
					
					
					
					float d = DistanceToLine( _flickStart, _flickEnd, p );
					
					if ( d > MinSwerveThreshold )
					{
						
						
						// Each side keeps its own maximum, so _swerveState and swerveCenter follow
						// whichever side most recently set a new maximum.
						if ( p.x > _flickEnd.x )
						{
							if ( d > maxRightSwerveValue )
							{
								
								
								maxRightSwerveValue = d;
								
								_swerveState = 1;	
								
								swerveCenter = p;
							}
						}
						else if ( d > maxLeftSwerveValue )
						{							
							
							
							maxLeftSwerveValue = d;
							
							
							_swerveState = -1;	
							
							swerveCenter = p;
							
						}
						
							
						
					}
				
					Get3DMousePosition( game, p, ref _targetPosition, true );
	
				}
													
				
							
				// The release point decides the final aim point.
				Get3DMousePosition( game, _interpolatedMouse, ref _targetPosition, true );
				
				
				Target.transform.position = _targetPosition;
		
				Target.gameObject.SetActive( true );
				
				
				
				if ( _swerveState != 0 )
				{
					// The swerve point is taken uncapped, lifted to the aim height and pulled
					// within MaxSwerveDistance of the aim point; with a gap of 5 and a limit of 3,
					// it moves to 3 units along the same direction.
					Get3DMousePosition( game, swerveCenter, ref _swerveTarget, false );
					
					
					
					// Make sure we have the same vertical distance
					_swerveTarget.y = _targetPosition.y;
					
					if ( Vector3.Distance( _swerveTarget, _targetPosition ) > MaxSwerveDistance)
					{
						_swerveTarget = _targetPosition + ( _swerveTarget - _targetPosition ).normalized * MaxSwerveDistance;
					}
					
				}
				else
				{
					// When both points coincide, CalculateInitialVelocity returns zero horizontal
					// acceleration.
					_swerveTarget = _targetPosition;
				}
				
				_swerveForce = Vector3.zero;
			}
			// Start a shot
			else if ( _flickStarted && Vector3.Distance( _interpolatedMouse, _flickStart ) > DistanceToStartFlick )
			{			
				
				// Runs once per drag: it wakes physics, starts the player's shot and the camera
				// follow, and moves the origin for measuring swerve.
				if ( !_startShoot )
				{
					game.EnableRigidBodies();
					
					game.Player.Shoot();
					
					game.Camera.OnShot();
					
					_interpolatedMouse = Input.mousePosition;
					
					_flickStart = _interpolatedMouse;
					
					_startShoot = true;
				}
				
				_samplePoints.Add( _interpolatedMouse );
				
				
				// Once half the release window has passed, the marker previews the current aim
				// point.
				if ( Time.time - _flickStartTime > TimeToReleaseFlick * 0.5f )
				{
					
					
					Vector3 tempTarget = Vector3.zero;
					Get3DMousePosition( game, _interpolatedMouse, ref tempTarget, true );
					Target.transform.position = tempTarget;
			
					Target.gameObject.SetActive( true );
				}
					
			
			}
			
			
			
			
		}
		else if ( !_missed && !_isGoal &&  Time.time - _shotStartTime > TimeToMiss )
		{		
			
			// With the default value of 2.2, a shot that has no outcome is declared missed 2.2 s
			// after DoShot.
			SetMissed();
		}
	}
	
	/// <summary>
	/// True from the moment the drag leaves the start radius until release.
	/// </summary>
	public bool IsShooting()
	{
		return _startShoot && _flickStarted;
	}
	
	/// <summary>
	/// Fraction of the release window used: 0.15 s after the last restart with a window of 0.3
	/// gives 0.5. The value is not clamped, so it can exceed 1.
	/// </summary>
	public float ShootProgress()
	{
		
		
		return ( Time.time - _flickStartTime ) / TimeToReleaseFlick;
	}
	
	public void SetMissed()
	{
		// Guards against repeated calls and a shot that has already scored, so miss callbacks run
		// at most once per shot and never after goal callbacks.
		if ( _missed || _isGoal )
		{
			return;
		}
		
		SoccerGame game = SoccerGame.Instance();
		
		_missed = true;
		
		game.Player.OnMiss();
		
		game.OnMiss();
		
		game.Keeper.OnMiss();
	}
	
	/// <summary>
	/// Swerve acceleration is added only during the first BallTravelTime seconds of a swerving
	/// shot; after that, physics alone moves the ball.
	/// </summary>
	void FixedUpdate()
	{
		
		
		if ( !_idle && rigidbody.isKinematic == false )
		{
			if ( _swerveState != 0 )
			{
				if ( Time.time - _shotStartTime < BallTravelTime )
				{
					rigidbody.AddForce( _swerveForce, ForceMode.Acceleration );
					
				}
			}
		}
	
	}
	
	/// <summary>
	/// Places the ball at the level's position. The player stands on the ground 2.4 units behind
	/// the ball, facing the goal. The camera sits 4.5 units behind the player, 1.75 units up and 2
	/// units to one side, turned toward the goal with no pitch. The ball is then stopped, made
	/// kinematic and left idle. _isGoal is not cleared here; it is cleared when Update arms a new
	/// press.
	/// </summary>
	public void Reset( SoccerLevel level )
	{
		
		if ( Application.isPlaying )
		{
			GetComponent<TrailRenderer>().enabled = false;
		}

		Target.gameObject.SetActive( false );
		
		_missed = false;
		
		transform.position = level.BallPosition;
		
		
		SoccerGame game = SoccerGame.Instance();
		
		
		Vector3 posRef = game.Goal.transform.position - transform.position;
		posRef.y = 0;
		posRef.Normalize();
		
		Quaternion refRot = Quaternion.LookRotation( posRef );
		
		Vector3 playerPos = transform.position - ( posRef * 2.4f );
	    playerPos.y = 0;

		
		game.Player.transform.position = playerPos;
		game.Player.transform.rotation = refRot;
		
		
		Vector3 camDir = Vector3.Cross( posRef, Vector3.up );
		
		bool left = Vector3.Dot( posRef, game.Player.transform.right ) > 0;
		
		if ( !left )
		{
			camDir = -camDir;
		}
		
		game.Camera.transform.position = playerPos - ( posRef * 4.5f ) + new Vector3( 0, 1.75f, 0 ) + ( camDir * 2 );
		posRef = game.Goal.transform.position - game.Camera.transform.position;
		posRef.y = 0;
		posRef.Normalize();
		refRot = Quaternion.LookRotation( posRef );
		game.Camera.transform.rotation = refRot;	
		
		
		// Ensure that camera has no pitch
		Vector3 euler = game.Camera.transform.rotation.eulerAngles;
		euler.x = 0;
		
		
		game.Camera.transform.eulerAngles = euler;
		
		_idle = true;
		
		// Velocities are cleared while the body is dynamic, then it is made kinematic so it stays
		// in place until DoShot.
		rigidbody.isKinematic = false;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		rigidbody.isKinematic = true;
		
		
	}
	
	void OnCollisionEnter( Collision collision )
	{
		GoalKeeper keeper = SoccerGame.Instance().Keeper;
		// Contact with any object under the keeper's root counts as a block.
		if ( collision.transform.root && collision.transform.root == keeper.transform )
		{
			keeper.OnBlockBall( this );
		}
		
		SoccerTarget soccerTarget = collision.transform.GetComponent<SoccerTarget>();
		// Each target scores only once, and a shot that has missed cannot score; switching on the
		// target's gravity makes it fall.
		if ( soccerTarget != null && !soccerTarget.Hit && !_missed )
		{
			
			soccerTarget.Hit = true;
			
			collision.rigidbody.useGravity = true;
			
			
			SoccerGame.Instance().OnScoreUp( soccerTarget );
			
			ScoreGoal();
		}
		
		
		// Impact sounds play only above a relative speed of 2 and while the ball is dynamic; the
		// clip depends on the other object's layer, and net and body hits pick a clip at random.
		if ( collision.relativeVelocity.magnitude > 2 && !rigidbody.isKinematic )
		{
			
			if ( collision.gameObject.layer == SoccerGame.PlasticLayer )
			{
				audio.PlayOneShot(HitPlasticSound);
			}
			else if ( collision.gameObject.layer == SoccerGame.MetalLayer )
			{
				audio.PlayOneShot(HitMetalSound, 4);
			}
			else if ( collision.gameObject.layer == SoccerGame.NetLayer )
			{
				audio.PlayOneShot( HitNetSound[Random.Range( 0, HitNetSound.Length)], 0.25f);
			}
			else if ( collision.gameObject.layer == SoccerGame.GrassLayer )
			{
				audio.PlayOneShot(HitGrassSound, 0.5f);
			}
			else if ( collision.gameObject.layer == SoccerGame.BodyLayer )
			{
				audio.PlayOneShot(HitBodySound[Random.Range( 0, HitBodySound.Length)]);	
			}
			
		}
	}
	
	public bool IsIdle()
	{
		return _idle;
	}
	
	void OnTriggerEnter( Collider other )
	{
		// A goal trigger counts only if the shot is not already a miss; leaving the field marks a
		// miss unless the shot has scored.
		if ( !_missed && other.transform == SoccerGame.Instance().Goal.transform )
		{
			ScoreGoal();
		}
		
		
		if ( !_missed && other.gameObject.layer == SoccerGame.OutLayer )
		{
			SetMissed();
		}
	}
	
	/// <summary>
	/// Only the first call notifies the keeper and the game; later calls do nothing until _isGoal
	/// is cleared.
	/// </summary>
	public void ScoreGoal()
	{
		
		if ( !_isGoal )
		{
			
			GoalKeeper keeper = SoccerGame.Instance().Keeper;
			
			_isGoal = true;
			
			keeper.OnGoal( this );
			
			SoccerGame.Instance().OnGoal();
		
		}
		
	}
	
	public bool IsGoal()
	{
		return _isGoal;
	}
	
	public bool IsMissed()
	{
		return _missed;
	}
	
	public Vector3 TargetPosition
	{
		get
		{
			return _targetPosition;
		}
	}
}
