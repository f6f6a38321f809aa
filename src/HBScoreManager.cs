using UnityEngine;

public class HBScoreManager : MonoBehaviour {
	public static HBScoreManager instance;
	
	public float totalTimePlayed;

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		if(Singleton<HBMonoDevelopSingleton>.Instance.canGamestart && !Singleton<HBMonoDevelopSingleton>.Instance.isGameOver)
		{
			totalTimePlayed += Time.deltaTime;
		}
	}

	// The score of the last attempt is carried into the new one.
	public void ScoreAfterAttemptMade(int _score)
	{
		Singleton<HBMonoDevelopSingleton>.Instance.overallscore = _score;
	}
}
