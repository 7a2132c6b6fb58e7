using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// The host's part: builds the scene as the engine would load it, with the inspector values that
/// the scripts read and blank placeholders for sounds and fonts, and plays swipes through the
/// engine stand-in's frame loop.
/// </summary>
public class SoccerScene
{
	public SoccerGame Game;
	public SoccerBall Ball;
	public GoalKeeper Keeper;
	public Animator KeeperAnimator;
	public SoccerEmblem Emblem;
	public SoccerTutorial Tutorial;
	public SoccerBannar Banner;
	public SoccerFlag Flag;

	/// <summary>
	/// The emblem's messages in the order they appeared.
	/// </summary>
	public readonly List<string> Messages = new List<string>();

	private float _emblemAlpha;

	public static SoccerScene Build()
	{
		Engine.Clear();
		I2.Loc.LocalizationManager.CurrentLanguage = "English";
		I2.Loc.LocalizationManager.Assets.Clear();
		foreach ( string font in new[] { "LatinFont", "ArabicFont", "LatinMenuFont", "ArabicMenuFont" } )
		{
			I2.Loc.LocalizationManager.Assets.Add( new Font( font ) );
		}

		SoccerScene scene = new SoccerScene();
		SoccerGame game = scene.Game = Add<SoccerGame>( "Game" );

		GameObject camera = new GameObject( "Main Camera" );
		camera.AddComponent<Camera>();
		game.Camera = camera.AddComponent<SoccerCamera>();

		SoccerBall ball = scene.Ball = game.Ball = Add<SoccerBall>( "Ball" );
		Box( ball.gameObject, Vector3.zero, Vector3.one * 0.22f, false );
		ball.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		ball.gameObject.AddComponent<TrailRenderer>().enabled = false;
		ball.gameObject.AddComponent<AudioSource>();
		ball.Target = new GameObject( "Aim" ).transform;
		ball.HitMetalSound = Clip( "Metal" );
		ball.HitNetSound = new[] { Clip( "Net" ) };
		ball.HitPlasticSound = Clip( "Plastic" );
		ball.HitGrassSound = Clip( "Grass" );
		ball.HitBodySound = new[] { Clip( "Body" ) };

		SoccerPlayer player = game.Player = Add<SoccerPlayer>( "Player" );
		player.gameObject.AddComponent<AudioSource>();
		player.ShootSound = Clip( "Kick" );
		Animator legs = player.gameObject.AddComponent<Animator>();
		States( legs, "Idle", 1, "Shoot", 1, "Celebrate", 1.5f, "Miss", 1.5f );
		legs.AddTransition( "Idle", "Shoot", "Shoot" );
		legs.AddTransition( null, "Scored", "Celebrate" );
		legs.AddTransition( null, "Miss", "Miss" );
		legs.AddTransition( null, "SetIdle", "Idle" );

		GoalKeeper keeper = scene.Keeper = game.Keeper = Add<GoalKeeper>( "Keeper" );
		keeper.transform.position = new Vector3( 0, 0, 19 );
		keeper.transform.rotation = Quaternion.Euler( 0, 180, 0 );
		keeper.gameObject.AddComponent<AudioSource>();
		keeper.CatchSound = new[] { Clip( "Catch" ) };
		keeper.HitGroundSound = new[] { Clip( "Ground" ) };
		Animator body = scene.KeeperAnimator = keeper.gameObject.AddComponent<Animator>();
		States( body, "Idle", 1, "Follow", 1, "Block", 1, "Throw", 1.2f );
		body.AddTransition( "Idle", "Follow", "Follow" );
		body.AddTransition( "Follow", "Block", "Block" );
		body.AddTransition( "Block", "CaughtBall", "Throw" );
		body.AddTransition( null, "SetIdle", "Idle" );
		body.SetBone( HumanBodyBones.LeftHand, Child( keeper.transform, "LeftHand", new Vector3( -0.2f, 1.2f, 0.3f ) ) );
		body.SetBone( HumanBodyBones.RightHand, Child( keeper.transform, "RightHand", new Vector3( 0.2f, 1.2f, 0.3f ) ) );
		body.SetBone( HumanBodyBones.LeftFoot, Child( keeper.transform, "LeftFoot", new Vector3( -0.2f, 0.05f, 0 ) ) );
		// The torso only, so a shot along the ground passes between the legs.
		Box( Child( keeper.transform, "Torso", Vector3.zero ).gameObject, new Vector3( 0, 1.3f, 0 ), new Vector3( 0.6f, 0.9f, 0.3f ), false ).gameObject.layer = SoccerGame.BodyLayer;
		keeper.BlockTargets = new[]
		{
			new BlockTarget { X = 0, Y = 1.2f, AnimationX = 0, AnimationY = 1, CoverageRange = 0.8f, DropBall = false },
			new BlockTarget { X = 0, Y = 0.3f, AnimationX = 0, AnimationY = 0, CoverageRange = 0.8f },
			new BlockTarget { X = -2, Y = 1, AnimationX = -1, AnimationY = 1, CoverageRange = 1.5f, CatchBall = false },
			new BlockTarget { X = 2, Y = 1, AnimationX = 1, AnimationY = 1, CoverageRange = 1.5f, CatchBall = false },
		};

		// The goal faces the field (-z); its trigger fills the space behind the line, and the net
		// closes it.
		Goal goal = game.Goal = Add<Goal>( "Goal" );
		goal.transform.position = new Vector3( 0, 0, 20 );
		goal.transform.rotation = Quaternion.Euler( 0, 180, 0 );
		Box( goal.gameObject, new Vector3( 0, 1.22f, -1 ), new Vector3( 7.32f, 2.44f, 2 ), true );
		Solid( "Post", SoccerGame.MetalLayer, new Vector3( -3.72f, 1.22f, 20 ), new Vector3( 0.12f, 2.44f, 0.12f ) );
		Solid( "Post", SoccerGame.MetalLayer, new Vector3( 3.72f, 1.22f, 20 ), new Vector3( 0.12f, 2.44f, 0.12f ) );
		Solid( "Bar", SoccerGame.MetalLayer, new Vector3( 0, 2.5f, 20 ), new Vector3( 7.56f, 0.12f, 0.12f ) );
		Solid( "Net", SoccerGame.NetLayer, new Vector3( 0, 1.3f, 22.1f ), new Vector3( 7.8f, 2.6f, 0.2f ) );
		Solid( "Net", SoccerGame.NetLayer, new Vector3( 0, 2.65f, 21 ), new Vector3( 7.8f, 0.1f, 2.4f ) );
		Solid( "Net", SoccerGame.NetLayer, new Vector3( -3.85f, 1.3f, 21 ), new Vector3( 0.1f, 2.6f, 2.4f ) );
		Solid( "Net", SoccerGame.NetLayer, new Vector3( 3.85f, 1.3f, 21 ), new Vector3( 0.1f, 2.6f, 2.4f ) );
		Solid( "Ground", SoccerGame.GrassLayer, new Vector3( 0, -0.5f, 10 ), new Vector3( 200, 1, 200 ) );
		// Out of play: behind the goal line beside the goal, and above it.
		Solid( "Out", SoccerGame.OutLayer, new Vector3( -27, 25, 40 ), new Vector3( 46, 50, 39.8f ) ).isTrigger = true;
		Solid( "Out", SoccerGame.OutLayer, new Vector3( 27, 25, 40 ), new Vector3( 46, 50, 39.8f ) ).isTrigger = true;
		Solid( "Out", SoccerGame.OutLayer, new Vector3( 0, 26.4f, 40 ), new Vector3( 8, 47, 39.8f ) ).isTrigger = true;

		SoccerEmblem emblem = scene.Emblem = game.Emblem = Add<SoccerEmblem>( "Emblem" );
		emblem.gameObject.AddComponent<UITexture>().color = new Color( 1, 1, 1, 0 );
		TweenAlpha fade = emblem.gameObject.AddComponent<TweenAlpha>();
		fade.to = 0;
		TweenScale grow = emblem.gameObject.AddComponent<TweenScale>();
		grow.from = new Vector3( 0, 0, 1 );
		grow.duration = 0.3f;
		emblem.EmblemText = Add<UILabel>( "EmblemText" );
		emblem.Cup = Add<UITexture>( "Cup" );
		emblem.AwesomeText = new[] { "Awesome1", "Awesome2" };
		emblem.GoodText = new[] { "Good1", "Good2" };
		emblem.MissText = new[] { "Miss1", "Miss2" };
		emblem.GameOverText = new[] { "GameOver1" };
		emblem.LastLife = "LastLife";
		emblem.NewHighScoreText = "NewHighScore";
		emblem.GameCompleted = "GameCompleted";

		SoccerTutorial tutorial = scene.Tutorial = game.Tutorial = Add<SoccerTutorial>( "Tutorial" );
		tutorial.TutorialLabel = Add<UILabel>( "TutorialLabel" );
		tutorial.TutorialLabel.gameObject.AddComponent<Animation>();
		tutorial.TutorialImage = new GameObject( "TutorialImage" ).transform;
		tutorial.TutorialImage.gameObject.AddComponent<Animation>();
		tutorial.ShootAnimation = "Shoot";
		tutorial.SweveAnimation = "Swerve";
		tutorial.Sweve2Animation = "Swerve2";
		tutorial.ShootText = "ShootText";
		tutorial.SwerveText = "SwerveText";
		tutorial.ShootLevel = 0;
		tutorial.SwerveLevel = 2;

		scene.Banner = Add<SoccerBannar>( "Banner" );
		scene.Banner.gameObject.AddComponent<Renderer>().material = new Material( Shader.Find( "Diffuse" ) );
		scene.Flag = Add<SoccerFlag>( "Flag" );
		scene.Flag.transform.eulerAngles = new Vector3( 0, 30, 0 );

		// Prefabs sit under an inactive object, out of play; their copies are active.
		Transform prefabs = new GameObject( "Prefabs" ).transform;
		prefabs.gameObject.SetActive( false );
		GameObject target = Obstacle( prefabs, "Target", SoccerGame.PlasticLayer, new Vector3( 1, 1, 0.1f ), Vector3.zero );
		target.AddComponent<SoccerTarget>();
		GameObject defender = Obstacle( prefabs, "Defender", SoccerGame.BodyLayer, new Vector3( 0.6f, 1.8f, 0.4f ), new Vector3( 0, 0.9f, 0 ) );

		game.Levels = new[]
		{
			Level( new Vector3( 0, 0.11f, 0 ), 0.3f ),
			Level( new Vector3( 3, 0.11f, 2 ), 0.25f, Place( target, new Vector3( -2.6f, 1.8f, 19.8f ) ) ),
			Level( new Vector3( -3, 0.11f, 0 ), 0.2f, Place( defender, new Vector3( -2.25f, 0, 9 ) ), Place( defender, new Vector3( -1.66f, 0, 8.9f ) ), Place( defender, new Vector3( -1.07f, 0, 8.8f ) ) ),
			Level( new Vector3( 4, 0.11f, 4 ), 0.15f ),
		};
		return scene;
	}

	static T Add<T>( string name ) where T : Component, new()
	{
		return new GameObject( name ).AddComponent<T>();
	}

	static AudioClip Clip( string name )
	{
		return new AudioClip { name = name };
	}

	static void States( Animator animator, params object[] tagsAndLengths )
	{
		for ( int i = 0; i < tagsAndLengths.Length; i += 2 )
		{
			animator.AddState( (string)tagsAndLengths[i], Convert.ToSingle( tagsAndLengths[i + 1] ) );
		}
	}

	static Transform Child( Transform parent, string name, Vector3 localPosition )
	{
		Transform child = new GameObject( name ).transform;
		child.parent = parent;
		child.localPosition = localPosition;
		return child;
	}

	static Collider Box( GameObject owner, Vector3 center, Vector3 size, bool trigger )
	{
		Collider box = owner.AddComponent<Collider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	static Collider Solid( string name, int layer, Vector3 position, Vector3 size )
	{
		GameObject o = new GameObject( name );
		o.layer = layer;
		o.transform.position = position;
		return Box( o, Vector3.zero, size, false );
	}

	static GameObject Obstacle( Transform prefabs, string name, int layer, Vector3 size, Vector3 center )
	{
		GameObject o = new GameObject( name );
		o.transform.parent = prefabs;
		o.layer = layer;
		Box( o, center, size, false );
		o.AddComponent<Rigidbody>().useGravity = false;
		return o;
	}

	static SoccerObstacleInfo Place( GameObject prefab, Vector3 position )
	{
		return new SoccerObstacleInfo { Prefab = prefab, Position = position, Rotation = Quaternion.identity };
	}

	static SoccerLevel Level( Vector3 ball, float reactionLag, params SoccerObstacleInfo[] obstacles )
	{
		return new SoccerLevel { BallPosition = ball, KeeperPosition = new Vector3( 0, 0, 19 ), ReactionLag = reactionLag, Obstacles = obstacles };
	}

	/// <summary>
	/// A world point in screen pixels, as the main camera sees it now.
	/// </summary>
	public static Vector3 ScreenPoint( Vector3 world )
	{
		Vector3 p = Camera.main.WorldToScreenPoint( world );
		p.z = 0;
		return p;
	}

	/// <summary>
	/// One frame of the engine; an emblem that lights up again shows a new message.
	/// </summary>
	public void Frame()
	{
		Engine.Frame();
		float alpha = Emblem.GetComponent<UITexture>().color.a;
		if ( alpha > _emblemAlpha )
		{
			Messages.Add( Emblem.EmblemText.text );
		}
		_emblemAlpha = alpha;
	}

	/// <summary>
	/// Presses on the ball, drags over a few frames to the screen point (along a bend through
	/// another point when one is given) and lets go.
	/// </summary>
	public void Flick( Vector3 to, Vector3? through = null )
	{
		Vector3 from = ScreenPoint( Ball.transform.position );
		Vector3 bend = through ?? Vector3.Lerp( from, to, 0.5f );
		Input.mousePosition = from;
		Input.mouseDown = true;
		Frame();
		const int steps = 10;
		for ( int i = 1; i <= steps; i++ )
		{
			float t = (float)i / steps;
			Input.mousePosition = ( 1 - t ) * ( 1 - t ) * from + 2 * ( 1 - t ) * t * bend + t * t * to;
			Frame();
		}
		Input.mouseDown = false;
		Frame();
	}

	/// <summary>
	/// Plays frames until the kicked ball is put back for the next round, or 20 seconds pass. Gives
	/// the round's result: goal, saved (caught by the keeper), miss, or no shot.
	/// </summary>
	public string PlayRound()
	{
		string result = "no shot";
		for ( int i = 0; i < 60 * 20; i++ )
		{
			bool kicked = !Ball.IsIdle();
			Frame();
			if ( !Ball.IsIdle() )
			{
				result = Ball.IsGoal() ? "goal" : KeeperAnimator.GetBool( "CaughtBall" ) ? "saved" : "miss";
			}
			else if ( kicked )
			{
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// A leaderboard row, filled as the leaderboard fills it; frames run until its picture has
	/// loaded, or ten seconds pass.
	/// </summary>
	public static TopTenUserUI ShowRow( int rank, string name, int score, float seconds, bool mine, string url )
	{
		TopTenUserUI row = Add<TopTenUserUI>( "Row" );
		row.Rank = Add<UILabel>( "Rank" );
		row.Name = Add<UILabel>( "Name" );
		row.Score = Add<UILabel>( "Score" );
		row.Time = Add<UILabel>( "Time" );
		row.Image = Add<WebImageDisplay>( "Picture" );
		row.Image.gameObject.AddComponent<UITexture>();
		row.Intialize( rank, name, score, seconds, mine, url );
		Engine.Frame();
		Wait( 1000, () => row.Image.sprite.material != null );
		return row;
	}

	/// <summary>
	/// Frames while downloads run, ten milliseconds apart, until done or the frames are spent.
	/// </summary>
	public static void Wait( int frames, Func<bool> done )
	{
		for ( int i = 0; i < frames && !done(); i++ )
		{
			Thread.Sleep( 10 );
			Engine.Frame();
		}
	}
}
