/*
 * Turns a share outcome into a two-second message on the waiting screen.
 */
using UnityEngine;

public class HBBattleCompleteLeaderboard : MonoBehaviour {
	public void ShareResponse(bool _isShared)
	{
		Singleton<HBMonoDevelopSingleton>.Instance.WaitingScreenActivate(true, _isShared ? "SCORE SHARED!" : "SHARE FAILED!", 2);
	}
}
