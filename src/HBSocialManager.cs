/*
 * A Unity component that draws a test menu on top of the social singleton. Start calls initialise
 * once. Each OnGUI pass checks for an access token and shows Login or Logout to match. While a
 * token is present, four buttons post a fixed score for level IDs 1–4 and store that score in
 * PlayerPrefs under a key for each race. The leaderboard buttons read those keys back.
 */
using UnityEngine;
using MiniJSONHobbit3;
using Facebook;

public class HBSocialManager : MonoBehaviour
{
	/// <summary>
	/// Initialisation runs once, when the component starts.
	/// </summary>
	void Start ()
	{
		HBSocialManagerSingleton.Instance.initialise ();
	}

	void Update ()
	{
	}

	void OnGUI ()
	{
		// The token is checked again on every GUI pass, so the button flips as soon as the login
		// state changes.
		if (HBSocialManagerSingleton.Instance.IsAccessTokenAvailable ()) {
			if (GUI.Button (new Rect (10, 0, 150, 50), "Logout")) {
				HBSocialManagerSingleton.Instance.Logout ();
			}
		} else {
			if (GUI.Button (new Rect (10, 0, 150, 50), "Login")) {
				HBSocialManagerSingleton.Instance.Login ();
			}
		}
		
		if (HBSocialManagerSingleton.Instance.IsAccessTokenAvailable ()) {
			if (GUI.Button (new Rect (10, 60, 150, 50), "Post Score to Humans ")) {
				// For example, level ID 1 is posted with score 101, and that same 101 is saved
				// locally so the matching leaderboard button can send it later.
				HBSocialManagerSingleton.Instance.PostScoreToServerForLevelID (1, 101);
				PlayerPrefs.SetInt ("HumansLvlHighScore", 101);
			}
			if (GUI.Button (new Rect (10, 120, 150, 50), "Post Score to Orcs ")) {
				HBSocialManagerSingleton.Instance.PostScoreToServerForLevelID (2, 102);
				PlayerPrefs.SetInt ("OrcsLvlHighScore", 102);
			}
			if (GUI.Button (new Rect (10, 180, 150, 50), "Post Score to Elves ")) {
				HBSocialManagerSingleton.Instance.PostScoreToServerForLevelID (3, 103);
				PlayerPrefs.SetInt ("ElvesLvlHighScore", 103);
			}
			
			if (GUI.Button (new Rect (10, 240, 150, 50), "Post Score to Dwarfs ")) {
				HBSocialManagerSingleton.Instance.PostScoreToServerForLevelID (4, 104);
				PlayerPrefs.SetInt ("DwarfsLvlHighScore", 104);
			}
		}
		
		// These buttons show even without a token. If no score was ever stored for a race,
		// PlayerPrefs.GetInt returns 0 and that 0 is sent.
		if (GUI.Button (new Rect (200, 0, 300, 50), "Get Leaderboard score Details for Humans")) {
			HBSocialManagerSingleton.Instance.GetLeaderboardScoresForLevel (1, PlayerPrefs.GetInt ("HumansLvlHighScore"));
		}
		if (GUI.Button (new Rect (200, 60, 300, 50), "Get Leaderboard score Details for Orcs")) {
			HBSocialManagerSingleton.Instance.GetLeaderboardScoresForLevel (2, PlayerPrefs.GetInt ("OrcsLvlHighScore"));
		}
		if (GUI.Button (new Rect (200, 120, 300, 50), "Get Leaderboard score Details for Elves")) {
			HBSocialManagerSingleton.Instance.GetLeaderboardScoresForLevel (3, PlayerPrefs.GetInt ("ElvesLvlHighScore"));
		}
		if (GUI.Button (new Rect (200, 180, 300, 50), "Get Leaderboard score Details for Dwarfs")) {
			HBSocialManagerSingleton.Instance.GetLeaderboardScoresForLevel (4, PlayerPrefs.GetInt ("DwarfsLvlHighScore"));
		}
		
		if (GUI.Button (new Rect (200, 240, 300, 50), "Get All Leaderboard Score Details")) {
			HBSocialManagerSingleton.Instance.GetAllLeaderboardScoreDetails ();
		}
		
		if (GUI.Button (new Rect (10, 300, 150, 50), "Share Score on FB")) {
			// The message takes finalscore from another singleton, joined into the text as it is.
			HBSocialManagerSingleton.Instance.ShareScoreInFacebook ("I scored " + Singleton<HBMonoDevelopSingleton>.Instance.finalscore + " points!");
		}
	}
}
