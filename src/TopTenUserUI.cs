using UnityEngine;

public class TopTenUserUI : MonoBehaviour {

	public UILabel Rank;
	public UILabel Name;
	public UILabel Score;
	public UILabel Time;
	public WebImageDisplay Image;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Intialize(int rank, string name, int score, float time, bool isMine, string imageUrl)
	{
		// isMine marks the player's own row, which is highlighted and whose rank is stored in
		// CloudManager.Rank.
		if (isMine)
		{
			Score.color = Color.yellow;
			Rank.color = Color.yellow;
			Name.color = Color.yellow;
			Time.color = Color.yellow;
			CloudManager.Rank = rank;
		}
		else
		{
			// Resetting to white stops a row that was highlighted earlier from staying yellow.
			Score.color = Color.white;
			Rank.color = Color.white;
			Name.color = Color.white;
			Time.color = Color.white;
		}

		Rank.text = rank.ToString();
		Name.text = name;
		Score.text = score.ToString();

		// A null or empty URL keeps the current imageUrl.
		if (!string.IsNullOrEmpty(imageUrl))
		{
			Image.SetImageUrl(imageUrl);
		}
		// Seconds to milliseconds, e.g. 3725.5 shows "01:02:05". Whole days are not shown.
		System.TimeSpan t = new System.TimeSpan(0, 0, 0, 0, (int)(time * 1000f));
		Time.text = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
	}
}
