/*
 * Serializable data for one shot setup: ball and keeper positions, obstacles with prefab and
 * placement, and a ReactionLag value.
 */
using UnityEngine;



[System.Serializable]
public class SoccerObstacleInfo
{
	public GameObject Prefab;
	public Vector3 Position;
	public Quaternion Rotation;
	
	public bool LookAtBall = true;
}

[System.Serializable]
public class SoccerLevel
{
	public Vector3 BallPosition;
	public Vector3 KeeperPosition;
	
	public SoccerObstacleInfo[] Obstacles;
	
	public float ReactionLag;
}
