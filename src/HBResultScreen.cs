/*
 * Shows the outcome of sharing the score as a two-second waiting-screen message.
 */
using UnityEngine;

public class HBResultScreen : MonoBehaviour {
	public GameObject object_Leaderboard;

	public void ShareResponse(bool _isShared)
	{
		Singleton<HBMonoDevelopSingleton>.Instance.WaitingScreenActivate(true, _isShared ? "SCORE SHARED!" : "SHARE FAILED!", 2);
	}
}
