/*
 * Shows a short animated badge with localized text. Each Show method resets and replays the alpha
 * and scale tweens from zero scale with a random tilt, then sets the text and font; the alpha
 * tween's duration sets how long the badge shows. Goal messages show the cup and tilt one way,
 * while misses hide the cup and tilt the other. A new-high-score line is added when the current
 * score beats the stored "Score" preference, and exceptions are logged rather than thrown.
 */
using UnityEngine;

public class SoccerEmblem : MonoBehaviour
{
	
	public UILabel EmblemText;
	
	public string[] AwesomeText;
	public string[] GoodText;
	
	
	public string[] MissText;
	
	public string[] GameOverText;
	
	public string LastLife;
	public string NewHighScoreText;

	public string GameCompleted;
	
	public UITexture Cup;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void ShowHiScore( int score )
	{
		ShowMessage( GetFinalLocalizedString( NewHighScoreText ) + "\n" + SoccerGame.Instance().Score, 3 );	
	}
	
	public void ShowGameCompleted()
	{

		string text = GetFinalLocalizedString( GameCompleted );

		// The saved best score is only read here.
		int lastHighScore = PlayerPrefs.GetInt( "Score", 0 );
		
		if ( lastHighScore < SoccerGame.Instance().Score ) 
		{
			text += "\n" + GetFinalLocalizedString( NewHighScoreText ) + "\n" + SoccerGame.Instance().Score;
		}
		
		ShowMessage(  text, 4 );	
	}
	
	public void ShowMessage( bool awesome )
	{
		if ( awesome )
		{
			// Random.Range with int bounds excludes the upper bound, so every entry can be chosen;
			// the array must not be empty.
			ShowMessage( GetFinalLocalizedString( AwesomeText[Random.Range(0, AwesomeText.Length)] ), 2 );	
		}
		else
		{
			ShowMessage( GetFinalLocalizedString( GoodText[Random.Range(0, GoodText.Length)] ), 2 );	
		}
	}
	
	public void ShowMessage( string message, int duration )
	{
	
		try
		{
			
			Cup.enabled = true;
				
			Vector3 eulerAngles = transform.eulerAngles;
			eulerAngles.z = Random.Range( 0f, 15f );
			transform.eulerAngles = eulerAngles;
			GetComponent<UITexture>().color = Color.white;
			// The badge starts at zero scale so the scale tween grows it in.
			transform.localScale = new Vector3( 0, 0, 1 );
			GetComponent<TweenAlpha>().ResetToBeginning();
			
			
			GetComponent<TweenScale>().ResetToBeginning();
			GetComponent<TweenAlpha>().PlayForward();
			
			
			
			GetComponent<TweenScale>().PlayForward();
			
			GetComponent<TweenAlpha>().duration = duration;
			
			EmblemText.text = message;
			EmblemText.ambigiousFont = I2.Loc.LocalizationManager.FindAsset( I2.Loc.ScriptLocalization.Font );
			
            EmblemText.fontSize = 30;
		}
		catch ( System.Exception  e )
		{
			Debug.LogException( e );
		}
		
		
	}
	
	public void ShowMiss( bool gameOver )
	{
		
		try
		{
			
			
			Vector3 eulerAngles = transform.eulerAngles;
			eulerAngles.z = Random.Range( -15f, 0f );
			transform.eulerAngles = eulerAngles;
			Cup.enabled = false;
				
			GetComponent<UITexture>().color = Color.white;
			transform.localScale = new Vector3( 0, 0, 1 );
			
			GetComponent<TweenAlpha>().ResetToBeginning();
			GetComponent<TweenScale>().ResetToBeginning();
			GetComponent<TweenAlpha>().PlayForward();
			
			GetComponent<TweenScale>().PlayForward();
			
			
			
			// Game over takes priority: it shows for 5 s. Otherwise Lives == 0 shows the last-life
			// text for 3 s, and any other case shows a random miss text for 2 s.
			if ( gameOver )
			{
				GetComponent<TweenAlpha>().duration = 5;
				
				EmblemText.text = GetFinalLocalizedString( GameOverText[Random.Range(0, GameOverText.Length)]  );
				
				int lastHighScore = PlayerPrefs.GetInt( "Score", 0 );
				
				if ( lastHighScore < SoccerGame.Instance().Score ) 
				{
					EmblemText.text += "\n" + GetFinalLocalizedString( NewHighScoreText ) + "\n" + SoccerGame.Instance().Score;
				}
				EmblemText.ambigiousFont = I2.Loc.LocalizationManager.FindAsset( I2.Loc.ScriptLocalization.Font );
			
            	EmblemText.fontSize = 30;
			}
			else if ( SoccerGame.Instance().Lives == 0 )
			{
				GetComponent<TweenAlpha>().duration = 3;
				EmblemText.text = GetFinalLocalizedString( LastLife );
				
				EmblemText.ambigiousFont = I2.Loc.LocalizationManager.FindAsset( I2.Loc.ScriptLocalization.Font );
			
            	EmblemText.fontSize = 30;
				
			}
			else
			{
				GetComponent<TweenAlpha>().duration = 2;				
				
				
				EmblemText.text = GetFinalLocalizedString( MissText[Random.Range( 0, MissText.Length)] );
				EmblemText.ambigiousFont = I2.Loc.LocalizationManager.FindAsset( I2.Loc.ScriptLocalization.Font );
			
            	EmblemText.fontSize = 30;
				
			}
			 
			
		}
		catch ( System.Exception e )
		{
			Debug.LogException( e );
		}
	}
	
	/// <summary>
	/// Looks up the key in the localization tables; for right-to-left languages, the result is
	/// reshaped for Arabic display.
	/// </summary>
	public static string GetFinalLocalizedString( string text )
	{
		string converted = I2.Loc.ScriptLocalization.Get( text );
				
		if ( I2.Loc.LocalizationManager.IsRight2Left )
		{
			return I2.Loc.Localize.FixArabicText( converted );
		}
		
		
		return converted;
	}
}
