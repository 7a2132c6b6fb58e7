/*
 * Runs the soccer game end to end on a newly built SoccerScene: each test feeds screen-space
 * swipes through Flick, steps frames, and checks the ball's flight, the keeper, scoring and lives,
 * level loading, messages and their language, a leaderboard row and the scrolling banner and
 * waving flag. Start, GoalPoint, PlayUntil and Texts are shared helpers. Start can narrow the
 * level list and runs one frame before a test begins. PlayUntil stops a test that never reaches
 * its condition instead of letting it loop.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time, each on a newly built scene.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// One test for each part of the game, through the example's scene and swipes.
/// </summary>
public class GameTests
{
	/// <summary>
	/// Each index picks from the full list the scene built, so Start(1, 0) plays level 1 first and
	/// then level 0; with no arguments every level stays in its order.
	/// </summary>
	internal static SoccerScene Start( params int[] levels )
	{
		SoccerScene scene = SoccerScene.Build();
		if ( levels.Length > 0 )
		{
			scene.Game.Levels = levels.Select( i => scene.Game.Levels[i] ).ToArray();
		}
		scene.Frame();
		return scene;
	}

	/// <summary>
	/// The goal's world position turned into screen pixels, the aim point for a straight swipe.
	/// </summary>
	internal static Vector3 GoalPoint( SoccerScene scene )
	{
		return SoccerScene.ScreenPoint( scene.Game.Goal.transform.position );
	}

	/// <summary>
	/// At most 600 frames; the assert after the loop fails the test when the condition never held,
	/// instead of looping forever.
	/// </summary>
	internal static void PlayUntil( SoccerScene scene, Func<bool> done )
	{
		for ( int i = 0; i < 600 && !done(); i++ )
		{
			scene.Frame();
		}
		Assert.True( done() );
	}

	/// <summary>
	/// Turns each term into its text in the current language, so a message can be compared with
	/// whichever of a term list's texts the game picked.
	/// </summary>
	static string[] Texts( params string[] terms )
	{
		return terms.Select( SoccerEmblem.GetFinalLocalizedString ).ToArray();
	}

	[Fact]
	public void StraightSwipeScoresAndLoadsTheNextLevel()
	{
		SoccerScene scene = Start();
		Vector3 camera = scene.Game.Camera.transform.position;
		scene.Flick( GoalPoint( scene ) );
		PlayUntil( scene, scene.Ball.IsGoal );

		// The target z must match to two decimals, and x must lie within half a unit of the centre
		// line for a swipe aimed straight at the goal.
		Assert.Equal( 18.5f, scene.Ball.TargetPosition.z, 2 );
		Assert.InRange( scene.Ball.TargetPosition.x, -0.5f, 0.5f );
		Assert.Equal( 1, scene.KeeperAnimator.GetInteger( "SaveState" ) );
		// The camera must have moved closer to the ball than where it began, while keeping a pitch
		// of 0.
		Assert.True( Vector3.Distance( scene.Game.Camera.transform.position, scene.Ball.transform.position ) < Vector3.Distance( camera, scene.Ball.transform.position ) );
		Assert.Equal( 0, scene.Game.Camera.transform.eulerAngles.x, 3 );
		Assert.Equal( "goal", scene.PlayRound() );
		Assert.Equal( 1, scene.Game.Level );
		Assert.Equal( 1, scene.Game.Score );
		// Single fails unless the round gave exactly one message, and that message must be one of
		// GoodText's texts.
		Assert.Contains( scene.Messages.Single(), Texts( scene.Emblem.GoodText ) );
	}

	[Fact]
	public void BentSwipeCurlsTheBallAndIsAwesome()
	{
		SoccerScene scene = Start();
		// The extra screen point bends the swipe path.
		scene.Flick( GoalPoint( scene ), new Vector3( 420, 280, 0 ) );
		PlayUntil( scene, () => !scene.Ball.IsIdle() );
		// The ball's sideways speed just after launch; it has to change by more than 1 before z
		// passes 10 to show a curl.
		float sideways = scene.Ball.rigidbody.velocity.x;
		PlayUntil( scene, () => scene.Ball.transform.position.z > 10 );

		Assert.True( scene.Ball.HasSwerve );
		Assert.True( Mathf.Abs( scene.Ball.rigidbody.velocity.x - sideways ) > 1 );
		Assert.Equal( "goal", scene.PlayRound() );
		Assert.Contains( scene.Messages.Single(), Texts( scene.Emblem.AwesomeText ) );
	}

	[Fact]
	public void TargetHitScoresABonusAndTheGoal()
	{
		// The level with a target is put first.
		SoccerScene scene = Start( 1, 0 );
		SoccerTarget target = UnityEngine.Object.FindObjectOfType<SoccerTarget>();
		scene.Flick( SoccerScene.ScreenPoint( target.transform.position ) );
		PlayUntil( scene, scene.Ball.IsGoal );
		// Having scored, the ball rolls out of play beside the goal: still a goal, no life lost.
		scene.Ball.transform.position = new Vector3( -5, 0.11f, 19.9f );
		scene.Ball.rigidbody.velocity = new Vector3( 0, 0, 3 );

		Assert.Equal( "goal", scene.PlayRound() );
		Assert.True( target.Hit );
		Assert.True( target.rigidbody.useGravity );
		// A score of 2 after one goal holds the goal and the target bonus together.
		Assert.Equal( 2, scene.Game.Score );
		Assert.Equal( 3, scene.Game.Lives );
		Assert.Contains( scene.Messages.Single(), Texts( scene.Emblem.AwesomeText ) );
	}

	[Fact]
	public void WideSwipesCostLivesUntilGameOverThenANewGameBegins()
	{
		SoccerScene scene = Start();
		scene.Flick( GoalPoint( scene ) );
		Assert.Equal( "goal", scene.PlayRound() );
		// Three wide swipes take lives from 3 to 2, 1 and 0 while the level stays at 1; the fourth
		// wide swipe ends the game.
		for ( int lives = 2; lives >= 0; lives-- )
		{
			scene.Flick( new Vector3( 1250, 330, 0 ) );
			Assert.Equal( "miss", scene.PlayRound() );
			Assert.Equal( lives, scene.Game.Lives );
			Assert.Equal( 1, scene.Game.Level );
		}
		scene.Flick( new Vector3( 1250, 330, 0 ) );
		scene.PlayRound();

		// Messages keeps every round's text in order: index 0 is the goal, 1 to 3 are the three
		// misses (the third showing the last-life text once lives reach 0), and 4 is game over
		// with the high score 1 on its last line.
		Assert.Contains( scene.Messages[1], Texts( scene.Emblem.MissText ) );
		Assert.Equal( Texts( scene.Emblem.LastLife )[0], scene.Messages[3] );
		Assert.Equal( string.Join( "\n", Texts( scene.Emblem.GameOverText[0], scene.Emblem.NewHighScoreText ) ) + "\n1", scene.Messages[4] );
		Assert.Equal( 1, PlayerPrefs.GetInt( "Score", 0 ) );
		// After game over the level and score go back to 0 and lives to 3.
		Assert.Equal( new[] { 0, 0, 3 }, new[] { scene.Game.Level, scene.Game.Score, scene.Game.Lives } );
	}

	[Fact]
	public void KeeperCatchesABallAtItsHandsAndThrowsItBack()
	{
		SoccerScene scene = Start();
		Animator keeper = scene.KeeperAnimator;
		// The aim is 1.2 units above the keeper's position, so the keeper blocks.
		scene.Flick( SoccerScene.ScreenPoint( scene.Keeper.transform.position + Vector3.up * 1.2f ) );
		PlayUntil( scene, scene.Keeper.IsBlocking );
		// The ball is placed midway between the keeper's hands and stopped, so the next frame
		// registers a catch whatever path the flight took.
		scene.Ball.transform.position = ( keeper.GetBoneTransform( HumanBodyBones.LeftHand ).position + keeper.GetBoneTransform( HumanBodyBones.RightHand ).position ) / 2;
		scene.Ball.rigidbody.velocity = Vector3.zero;
		scene.Frame();

		// A caught ball counts as missed, costs one life (3 to 2) and is held kinematic.
		Assert.True( scene.Ball.IsMissed() );
		Assert.True( scene.Ball.rigidbody.isKinematic );
		Assert.Equal( 2, scene.Game.Lives );
		PlayUntil( scene, () => !scene.Ball.rigidbody.isKinematic );
		Vector3 toPlayer = scene.Game.Player.transform.position - scene.Keeper.transform.position;
		// Once released, the ball must move toward the player and upward: thrown back.
		Assert.True( Vector3.Dot( scene.Ball.rigidbody.velocity, toPlayer ) > 0 );
		Assert.True( scene.Ball.rigidbody.velocity.y > 0 );
		Assert.Equal( "saved", scene.PlayRound() );
	}

	[Fact]
	public void LevelLoadBuildsObstaclesTurnedToTheBallAndShowsTheTutorial()
	{
		SoccerScene scene = Start( 1, 0 );
		SoccerLevel level = scene.Game.Levels[0];
		SoccerTarget target = UnityEngine.Object.FindObjectOfType<SoccerTarget>();
		Vector3 toBall = level.BallPosition - target.transform.position;
		// With y zeroed, the facing check compares only horizontal directions; a dot of 1 means
		// the target faces the ball.
		toBall.y = 0;

		Assert.Equal( level.Obstacles[0].Position, target.transform.position );
		Assert.Equal( 1, Vector3.Dot( target.transform.forward, toBall.normalized ), 3 );
		Assert.True( target.rigidbody.isKinematic );
		Assert.Equal( level.ReactionLag, scene.Keeper.ReactionLag );
		Assert.Equal( level.BallPosition, scene.Ball.transform.position );
		Assert.True( scene.Tutorial.TutorialLabel.gameObject.activeSelf );
		Assert.Equal( Texts( scene.Tutorial.ShootText )[0], scene.Tutorial.TutorialLabel.text );
		scene.Flick( GoalPoint( scene ) );
		Assert.False( scene.Tutorial.TutorialImage.gameObject.activeSelf );
		Assert.False( target.rigidbody.isKinematic );
		// The same level data with index 1 hides the label, so whether the tutorial shows depends
		// on the index and not on the level.
		scene.Tutorial.OnLevelLoad( 1, level );
		Assert.False( scene.Tutorial.TutorialLabel.gameObject.activeSelf );
	}

	[Fact]
	public void GoalOnTheLastLevelCompletesTheGame()
	{
		// Level 3 becomes the only level, so one goal completes the game.
		SoccerScene scene = Start( 3 );
		scene.Flick( GoalPoint( scene ) );
		scene.PlayRound();

		Assert.Equal( string.Join( "\n", Texts( scene.Emblem.GameCompleted, scene.Emblem.NewHighScoreText ) ) + "\n1", scene.Messages.Single() );
		Assert.Equal( 1, PlayerPrefs.GetInt( "Score", 0 ) );
		// The high score of 1 is saved while the running score goes back to 0.
		Assert.Equal( 0, scene.Game.Score );
	}

	[Fact]
	public void ArabicMessageComesReversedInItsFont()
	{
		SoccerScene scene = Start();
		I2.Loc.LocalizationManager.CurrentLanguage = "Arabic";
		scene.Flick( new Vector3( 1250, 330, 0 ) );
		scene.PlayRound();

		// The round's single message must equal one of these two strings, and the emblem must
		// switch to the font named ArabicFont.
		Assert.Contains( scene.Messages.Single(), new[] { "!ةعئاض", "!ادج ةبيرق" } );
		Assert.Equal( "ArabicFont", scene.Emblem.EmblemText.ambigiousFont.name );
	}

	[Fact]
	public async Task LeaderboardRowShowsTheOwnRowAndLoadsItsPicture()
	{
		// Binding port 0 makes the system pick a free port; it is released at once so HttpListener
		// can take it.
		TcpListener free = new TcpListener( IPAddress.Loopback, 0 );
		free.Start();
		string url = "http://127.0.0.1:" + ( (IPEndPoint)free.LocalEndpoint ).Port + "/";
		free.Stop();
		using HttpListener server = new HttpListener();
		server.Prefixes.Add( url );
		server.Start();
		// Waits for the next request and answers with the given number of zero bytes, so the size
		// of the shown picture tells which download it came from.
		Func<int, Task> serve = bytes => server.GetContextAsync().ContinueWith( t =>
		{
			t.Result.Response.OutputStream.Write( new byte[bytes] );
			t.Result.Response.Close();
		} );
		SoccerScene.Build();

		Task served = serve( 321 );
		// A time of 3725.5 is expected as 01:02:05: 3725 = 1×3600 + 2×60 + 5, with the half
		// dropped. The own-row flag is true, which the yellow name checks.
		TopTenUserUI row = SoccerScene.ShowRow( 1, "Ana", 12, 3725.5f, true, url + "ana.png" );
		Func<int> picture = () => ( (Texture2D)row.Image.sprite.material.mainTexture ).bytes.Length;
		await served;

		Assert.Equal( "01:02:05", row.Time.text );
		Assert.Equal( Color.yellow, row.Name.color );
		Assert.Equal( 1, CloudManager.Rank );
		Assert.Equal( 321, picture() );

		// The row is filled again, as a refreshed leaderboard does: its new picture loads.
		serve( 123 );
		row.Intialize( 2, "Bo", 3, 10, false, url + "bo.png" );
		SoccerScene.Wait( 1000, () => picture() == 123 );
		Assert.Equal( 123, picture() );

		// Filled again while the previous picture still downloads: that one, coming last, is not shown.
		Task<HttpListenerContext> slow = server.GetContextAsync();
		row.Intialize( 2, "Bo", 3, 10, false, url + "old.png" );
		// Once awaited, the request for old.png has arrived and is held unanswered.
		HttpListenerContext old = await slow;
		serve( 45 );
		row.Intialize( 2, "Bo", 3, 10, false, url + "new.png" );
		SoccerScene.Wait( 1000, () => picture() == 45 );
		// The old picture is answered only after the new one is shown; the 50 wait with a
		// condition that is never true just gives that late download time to land, and the picture
		// must stay at 45.
		old.Response.OutputStream.Write( new byte[67] );
		old.Response.Close();
		SoccerScene.Wait( 50, () => false );
		Assert.Equal( 45, picture() );
	}

	[Fact]
	public void BannerScrollsAndFlagWaves()
	{
		SoccerScene scene = Start();
		float[] yaws = new float[60];
		for ( int i = 0; i < yaws.Length; i++ )
		{
			scene.Frame();
			yaws[i] = scene.Flag.transform.eulerAngles.y;
		}

		// Sixty-one frames have run (one in Start, 60 here), so the offset is expected to grow by
		// ScrollSpeed/60 each frame.
		Assert.Equal( scene.Banner.ScrollSpeed * 61 / 60, scene.Banner.renderer.material.GetTextureOffset( "_MainTex" ).x, 3 );
		// Over 60 frames the flag's yaw must dip into 20 to 29 and rise into 31 to 40, swinging to
		// both sides of 30.
		Assert.InRange( yaws.Min(), 20, 29 );
		Assert.InRange( yaws.Max(), 31, 40 );
	}
}
