/// <summary>
/// Carries a blocking time, an infinite-block flag and a resume flag; the constructor sets them to
/// -1, false and false.
/// </summary>
public class GameResult
{
	public float blockingTime;
	public bool infiniteBlock;

	public bool shouldResume;
	public GameResult()
	{
		blockingTime = -1;
		shouldResume = false;
		infiniteBlock = false;
	}
}
