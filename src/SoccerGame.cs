/*
 * Keeps level, score and lives, and turns each finished round into the next. LoadLevel swaps in
 * the level's obstacle copies, frozen, sets the keeper's lag, and resets the ball, keeper, player,
 * camera and tutorial. OnShot, OnScoreUp, OnGoal and OnMiss update the counts and the emblem.
 * Update then waits until the shot is over and the player and keeper are ready, and loads the next
 * level, the same one, or a new game.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the game: levels, score, lives and the high score, and starts each round when the last
/// one is over.
/// </summary>
public class SoccerGame : MonoBehaviour
{
	public const int PlasticLayer = 8;
	public const int MetalLayer = 9;
	public const int NetLayer = 10;
	public const int GrassLayer = 11;
	public const int BodyLayer = 12;
	public const int OutLayer = 13;
	
	private static SoccerGame _instance;
	
	public SoccerBall Ball;
	public Goal Goal;
	public GoalKeeper Keeper;
	public SoccerPlayer Player;
	public SoccerCamera Camera;
	public SoccerTutorial Tutorial;
	public SoccerEmblem Emblem;
	
	public SoccerLevel[] Levels;
	
	public int StartLives = 3;
	
	public bool Paused;
	
	private int _level;
	private int _score;
	private int _lives;
	
	// Set by OnShot; the round can end only after the ball has been kicked.
	private bool _inPlay;
	/// <summary>
	/// Set by a target hit this round and cleared by LoadLevel.
	/// </summary>
	private bool _awesome;
	private bool _gameOver;
	
	private List<GameObject> _obstacles = new List<GameObject>();
	
	public static SoccerGame Instance()
	{
		return _instance;
	}
	
	public int Level
	{
		get
		{
			return _level;
		}
	}
	
	public int Score
	{
		get
		{
			return _score;
		}
	}
	
	public int Lives
	{
		get
		{
			return _lives;
		}
	}
	
	void Awake()
	{
		_instance = this;
	}
	
	void Start()
	{
		NewGame();
	}
	
	void Update()
	{
		// LoadLevel clears _inPlay, so a round is reloaded only once and the next one waits for a
		// new shot.
		if ( !_inPlay || !( Ball.IsGoal() || Ball.IsMissed() ) || !Player.ShouldReset() || !Keeper.ShouldReset() )
		{
			return;
		}
		
		if ( _gameOver )
		{
			NewGame();
		}
		else
		{
			// A goal on the last level has already ended the game, so the index never passes the
			// end. With four levels, a goal on level 3 starts a new game at level 0.
			LoadLevel( Ball.IsGoal() ? _level + 1 : _level );
		}
	}
	
	void NewGame()
	{
		_score = 0;
		_lives = StartLives;
		_gameOver = false;
		LoadLevel( 0 );
	}
	
	void LoadLevel( int index )
	{
		foreach ( GameObject obstacle in _obstacles )
		{
			Destroy( obstacle );
		}
		_obstacles.Clear();
		
		_level = index;
		_inPlay = false;
		_awesome = false;
		
		SoccerLevel level = Levels[index];
		
		foreach ( SoccerObstacleInfo info in level.Obstacles )
		{
			GameObject obstacle = Instantiate( info.Prefab, info.Position, info.Rotation );
			
			if ( info.LookAtBall )
			{
				Vector3 toBall = level.BallPosition - info.Position;
				// Flattened so the obstacle turns only about the vertical axis.
				toBall.y = 0;
				obstacle.transform.rotation = Quaternion.LookRotation( toBall );
			}
			
			// Held still until EnableRigidBodies.
			obstacle.GetComponent<Rigidbody>().isKinematic = true;
			_obstacles.Add( obstacle );
		}
		
		Keeper.ReactionLag = level.ReactionLag;
		
		Ball.Reset( level );
		Keeper.Reset( level );
		Player.Reset();
		Camera.OnReset();
		Tutorial.OnLevelLoad( _level, level );
	}
	
	/// <summary>
	/// Lets the obstacles move once a shot starts.
	/// </summary>
	public void EnableRigidBodies()
	{
		foreach ( GameObject obstacle in _obstacles )
		{
			obstacle.GetComponent<Rigidbody>().isKinematic = false;
		}
	}
	
	public void OnShot()
	{
		_inPlay = true;
	}
	
	public void OnScoreUp( SoccerTarget target )
	{
		// OnGoal adds its own point separately.
		_score++;
		_awesome = true;
	}
	
	public void OnGoal()
	{
		_score++;
		
		Player.Scored();
		
		if ( _level == Levels.Length - 1 )
		{
			Emblem.ShowGameCompleted();
			EndGame();
		}
		else
		{
			Emblem.ShowMessage( _awesome || Ball.HasSwerve );
		}
	}
	
	public void OnMiss()
	{
		// Lives count spare misses. Starting from 3, the fourth miss ends the game.
		if ( _lives == 0 )
		{
			Emblem.ShowMiss( true );
			EndGame();
		}
		else
		{
			_lives--;
			Emblem.ShowMiss( false );
		}
	}
	
	// Runs after the emblem has compared the score with the stored one.
	void EndGame()
	{
		_gameOver = true;
		
		// The stored best only ever rises.
		if ( _score > PlayerPrefs.GetInt( "Score", 0 ) )
		{
			PlayerPrefs.SetInt( "Score", _score );
		}
	}
}
