/*
 * Shows a localized tutorial label and an animated image on three configured level indexes, and
 * hides both on any other level. OnLevelLoad picks the text and animation for the level, while
 * FlickStart hides only the image and leaves the label up.
 */
using UnityEngine;

public class SoccerTutorial : MonoBehaviour {

	public UILabel TutorialLabel;
	public Transform TutorialImage;
	public string SweveAnimation;
	public string Sweve2Animation;
	public string ShootAnimation;
	public string ShootText;
	public string SwerveText;
	/// <summary>
	/// With no initializer this defaults to 0, so level index 0 gets the shoot tutorial unless set
	/// in the inspector.
	/// </summary>
	public int ShootLevel;
	public int SwerveLevel = 9;
	public int Swerve2Level = 19;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnLevelLoad(int levelIndex, SoccerLevel level)
	{
		// The checks run in order, so if ShootLevel were also 9, level 9 would show the shoot
		// tutorial, not the swerve one.
		if (levelIndex == ShootLevel)
		{
			TutorialLabel.gameObject.SetActive(true);
			TutorialImage.gameObject.SetActive(true);
			TutorialLabel.text = SoccerEmblem.GetFinalLocalizedString(ShootText);
			TutorialLabel.ambigiousFont = I2.Loc.LocalizationManager.FindAsset(I2.Loc.ScriptLocalization.MenuFont);
			TutorialLabel.animation.Play();
			TutorialImage.animation.Play(ShootAnimation);
		}
		else if (levelIndex == SwerveLevel)
		{
			TutorialLabel.gameObject.SetActive(true);
			TutorialImage.gameObject.SetActive(true);
			TutorialLabel.text = SoccerEmblem.GetFinalLocalizedString(SwerveText);
			TutorialLabel.ambigiousFont = I2.Loc.LocalizationManager.FindAsset(I2.Loc.ScriptLocalization.MenuFont);
			TutorialLabel.animation.Play();
			TutorialImage.animation.Play(SweveAnimation);
		}
		else if (levelIndex == Swerve2Level)
		{
			TutorialLabel.gameObject.SetActive(true);
			TutorialImage.gameObject.SetActive(true);
			// Reuses SwerveText; only the image animation differs from the first swerve level.
			TutorialLabel.text = SoccerEmblem.GetFinalLocalizedString(SwerveText);
			TutorialLabel.ambigiousFont = I2.Loc.LocalizationManager.FindAsset(I2.Loc.ScriptLocalization.MenuFont);
			TutorialLabel.animation.Play();
			TutorialImage.animation.Play(Sweve2Animation);
		}
		else
		{
			TutorialImage.gameObject.SetActive(false);
			TutorialLabel.gameObject.SetActive(false);
		}
	}

	public void FlickStart()
	{
		TutorialImage.gameObject.SetActive(false);
	}
}
