/// <summary>
/// Plain leaderboard row holding a name, score and position, set through the constructor.
/// </summary>
public class LeaderboardData
{
	public string name;

	public int score;

	public int pos;

	public LeaderboardData(string name, int score, int pos)
	{
		this.name = name;
		this.score = score;
		this.pos = pos;
	}
}
