/*
 * Moves the camera after a shot and keeps it facing the goal. After OnShot, Update follows the
 * ball at CameraHeight and CamerMoveDistance behind it while the ball is more than 10 units from
 * the goal, on one side of the keeper's plane, and no more than 3 units farther from the goal than
 * the player. Once any of these fails, or the ball scores or misses, the target freezes until the
 * next OnShot. Position eases toward the target with SmoothDamp, and the camera's yaw toward the
 * goal is recomputed every frame with pitch removed.
 */
using UnityEngine;

public class SoccerCamera : MonoBehaviour
{
	private bool _shot;
	private bool _stopFollowBall = false;
	
	public float MoveToTargetTime = 2;
	
	private Vector3 _cameraTarget = Vector3.zero;
	
	private Vector3 _interpVelocity = Vector3.zero;
	
	public float CamerMoveDistance = 3;
	
	public float CameraHeight = 2;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		
		if ( _shot )
		{
			
			SoccerGame game = SoccerGame.Instance();
			
			float dist = Vector3.Distance( game.Ball.transform.position, game.Goal.transform.position );
			
			
			if (  !_stopFollowBall && dist > 10 )
			{
				if ( game.Keeper.KeeperPlane.GetSide( game.Ball.transform.position ) &&
					 dist < Vector3.Distance( game.Player.transform.position, game.Goal.transform.position ) + 3 )
				{
					
					_cameraTarget = game.Ball.transform.position;
					_cameraTarget.y = CameraHeight;
					
					
					_cameraTarget -= transform.forward * CamerMoveDistance;
				}
				else
				{
					_stopFollowBall = true;
				}
			}
			else 
			{
				_stopFollowBall = true;
			}
			
			if ( game.Ball.IsGoal() )
			{
				_stopFollowBall = true;
			}
			
			
			if ( game.Ball.IsMissed() )
			{
				_stopFollowBall = true;
			}
			
			transform.position = 
				Vector3.SmoothDamp( transform.position, _cameraTarget, ref _interpVelocity, MoveToTargetTime );
		
																// refocus on goal
			Vector3 posRef = game.Goal.transform.position - transform.position;
			posRef.y = 0;
			posRef.Normalize();
			
			
			transform.rotation = Quaternion.LookRotation( posRef );
			
			Vector3 euler = transform.rotation.eulerAngles;
			euler.x = 0;
			
			transform.eulerAngles = euler;
		}
	}
	
	public void OnShot()
	{
		_shot = true;	
		
		_stopFollowBall = false;
		
		_interpVelocity = Vector3.zero;
		// The target starts at the current position, so the camera holds still until the follow
		// rule moves it.
		_cameraTarget = transform.position;
	}
	
	public void OnReset()
	{
		_shot = false;	
	}
}
