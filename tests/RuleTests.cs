using UnityEngine;
using Xunit;

/// <summary>
/// The rules and branches that the game rests on.
/// </summary>
public class RuleTests
{
	/// <summary>
	/// Shoots at a point on the keeper plane (X to the keeper's right, Y up) with the ball two units
	/// in front of it at the given speed, and lets the keeper pick its block.
	/// </summary>
	static Animator Block( SoccerScene scene, float x, float y, float reactionLag, float ballSpeed )
	{
		Transform keeper = scene.Keeper.transform;
		Vector3 target = keeper.position + keeper.right * x + keeper.up * y;
		scene.Keeper.ReactionLag = reactionLag;
		scene.Ball.transform.position = target + keeper.forward * 2;
		scene.Ball.rigidbody.velocity = -keeper.forward * ballSpeed;
		scene.Keeper.OnShot( scene.Ball, target );
		scene.Frame();
		scene.Frame();
		Assert.True( scene.Keeper.IsBlocking() );
		return scene.KeeperAnimator;
	}

	[Theory]
	[InlineData( -1.0f, 1.2f, -1, 1 )]  // covered by the left dive, though nearer the centre block
	[InlineData( 0, 2.3f, 0, 1 )]       // covered by none: the nearest
	public void KeeperBlocksWithTheFirstCoveringTargetElseTheNearest( float x, float y, int animationX, int animationY )
	{
		Animator keeper = Block( GameTests.Start(), x, y, 0.25f, 10 );

		Assert.Equal( animationX, keeper.GetInteger( "X" ) );
		Assert.Equal( animationY, keeper.GetInteger( "Y" ) );
	}

	[Theory]
	[InlineData( 0.25f, 10, 2 )]  // 0.9 / (2 / 10 + 0.25): inside the limits
	[InlineData( 0, 40, 3 )]      // above: the maximum
	[InlineData( 1, 10, 1 )]      // below: the minimum
	public void KeeperAnimationSpeedMeetsTheBallWithinItsLimits( float reactionLag, float ballSpeed, float speed )
	{
		Assert.Equal( speed, Block( GameTests.Start(), 0, 1.2f, reactionLag, ballSpeed ).speed, 3 );
	}

	[Fact]
	public void AimIsCappedSidewaysAndUpwardAndNeverBelowTheBall()
	{
		SoccerScene scene = GameTests.Start();
		SoccerGame game = scene.Game;
		Vector3 target = Vector3.zero;

		game.Ball.Get3DMousePosition( game, new Vector3( 1280, 330, 0 ), ref target );
		Assert.Equal( game.Ball.MaximumHorizontalDistance, Mathf.Abs( target.x - game.Goal.transform.position.x ), 3 );
		game.Ball.Get3DMousePosition( game, new Vector3( 640, 720, 0 ), ref target );
		Assert.Equal( game.Ball.MaximumVerticalDistance, target.y, 3 );
		game.Ball.Get3DMousePosition( game, new Vector3( 640, 0, 0 ), ref target, false );
		Assert.Equal( game.Ball.transform.position.y, target.y, 3 );
	}

	[Fact]
	public void NewHighScoreLineShowsOnlyWhenTheStoredScoreIsBeaten()
	{
		SoccerScene scene = GameTests.Start();
		scene.Flick( GameTests.GoalPoint( scene ) );
		GameTests.PlayUntil( scene, scene.Ball.IsGoal );
		string line = SoccerEmblem.GetFinalLocalizedString( scene.Emblem.NewHighScoreText );

		PlayerPrefs.SetInt( "Score", 1 );
		scene.Emblem.ShowMiss( true );
		Assert.DoesNotContain( line, scene.Emblem.EmblemText.text );
		PlayerPrefs.SetInt( "Score", 0 );
		scene.Emblem.ShowMiss( true );
		Assert.Contains( line, scene.Emblem.EmblemText.text );
	}
}
