/// <summary>
/// The player's own rank on the leaderboard, as the last shown row gave it.
/// </summary>
public static class CloudManager
{
	public static int Rank;
}
