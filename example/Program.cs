/*
 * Builds the scene and plays commands read from standard input until input ends. A swipe drags
 * from the ball to a screen point, plays the round out, then prints the new emblem messages, the
 * result, the game state and the next aim. lang switches the language, and row fills one
 * leaderboard row and prints what it shows.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: builds the scene, then plays the commands typed on standard input.
/// </summary>
public static class Program
{
	const string Usage = "usage: swipe X Y [BX BY] | lang NAME | row RANK NAME SCORE SECONDS me|other URL";

	public static void Main()
	{
		SoccerScene scene = SoccerScene.Build();
		// The first frame runs Awake and Start, which load the first level before the aim is
		// printed.
		scene.Frame();
		PrintAim( scene );
		string line;
		while ( ( line = Console.ReadLine() ) != null )
		{
			string[] words = line.Split( ' ', StringSplitOptions.RemoveEmptyEntries );
			try
			{
				if ( ( words.Length == 3 || words.Length == 5 ) && words[0] == "swipe" )
				{
					Vector3 to = new Vector3( Number( words[1] ), Number( words[2] ), 0 );
					Vector3? through = words.Length == 5 ? new Vector3( Number( words[3] ), Number( words[4] ), 0 ) : (Vector3?)null;
					Swipe( scene, to, through );
				}
				else if ( words.Length == 2 && words[0] == "lang" )
				{
					I2.Loc.LocalizationManager.CurrentLanguage = words[1];
				}
				else if ( words.Length == 7 && words[0] == "row" )
				{
					Row( int.Parse( words[1] ), words[2], int.Parse( words[3] ), Number( words[4] ), words[5] == "me", words[6] );
				}
				else if ( words.Length > 0 )
				{
					// Only blank lines are skipped silently; any other unmatched line shows the
					// usage.
					Console.WriteLine( Usage );
				}
			}
			catch ( FormatException )
			{
				// Only parse failures are caught; any other exception still ends the program.
				Console.WriteLine( Usage );
			}
		}
	}

	static float Number( string word )
	{
		// Invariant culture, so 0.5 parses the same whatever the system locale.
		return float.Parse( word, CultureInfo.InvariantCulture );
	}

	static void Swipe( SoccerScene scene, Vector3 to, Vector3? through )
	{
		// Messages from earlier swipes are skipped, so only this round's are printed.
		int seen = scene.Messages.Count;
		scene.Flick( to, through );
		string result = scene.PlayRound();
		foreach ( string message in scene.Messages.GetRange( seen, scene.Messages.Count - seen ) )
		{
			Console.WriteLine( "emblem: " + message.Replace( "\n", " / " ) );
		}
		SoccerGame game = scene.Game;
		Console.WriteLine( "{0}: level {1}, score {2}, lives {3}", result, game.Level, game.Score, game.Lives );
		PrintAim( scene );
	}

	static void PrintAim( SoccerScene scene )
	{
		Vector3 ball = SoccerScene.ScreenPoint( scene.Ball.transform.position );
		Vector3 goal = SoccerScene.ScreenPoint( scene.Game.Goal.transform.position );
		// Whole pixels, ready to reuse as the next swipe's X Y.
		Console.WriteLine( "ball at {0:F0} {1:F0}, goal at {2:F0} {3:F0}", ball.x, ball.y, goal.x, goal.y );
	}

	static void Row( int rank, string name, int score, float seconds, bool mine, string url )
	{
		TopTenUserUI row = SoccerScene.ShowRow( rank, name, score, seconds, mine, url );
		foreach ( UILabel label in new[] { row.Rank, row.Name, row.Score, row.Time } )
		{
			Console.WriteLine( "{0}: {1} {2}", label.name, label.text, label.color );
		}
		Console.WriteLine( "CloudManager.Rank: {0}", CloudManager.Rank );
		Material picture = row.Image.sprite.material;
		// No material means the picture did not load within ShowRow's wait.
		Console.WriteLine( "picture: {0}", picture == null ? "not loaded" : ( (Texture2D)picture.mainTexture ).bytes.Length + " bytes" );
	}
}
