/*
 * Holds game-wide state in one object reached through Singleton, and shows short messages on a
 * waiting screen. Awake reads the HBLocalization text resource as JSON into a dictionary.
 * WaitingScreenActivate sets waitingScreenMessage and starts a coroutine that clears it after the
 * given seconds; the login, posting and sharing callbacks report their outcome through it, and the
 * leaderboard callbacks keep the details they receive and log them row by row.
 */
using UnityEngine;
using System.Collections;
using MiniJSONHobbit3;

public class HBMonoDevelopSingleton : Singleton<HBMonoDevelopSingleton>
{
	public string gameVersionString = "1.0";
	public bool isPreviousLoadingScene;
	public string sceneToLoad = string.Empty;
	public bool canGamestart;
	public bool isGameRestarted;
	public bool isGameOver;
	public float totalTimePlayed;
	public int overallscore;
	public int finalscore;
	public int previousScore;
	public bool isCheckPointSaveNeedToBeReset;
	public bool isBonusCoinCollected;
	public float remainingHealth;
	public float actualTotalHealth;
	public string scenePreviouslyPlayed = string.Empty;
	public string currentLanguage = "EN";
	public IDictionary HBLocalizationDict;
	
	public string waitingScreenMessage = string.Empty;
	public IDictionary leaderboardDetails;
	public IDictionary allLeaderboardDetails;

	void Awake ()
	{
		TextAsset localization = Resources.Load ("HBLocalization") as TextAsset;
		// Resources.Load gives null for a missing resource, and reading text then throws; the cast
		// expects a JSON object at the top level.
		HBLocalizationDict = (IDictionary)Json.Deserialize (localization.text);
	}

	public string ConvertCodeToWord (string languageCode)
	{
		return languageCode.ToUpper () == "EN" ? "English" : languageCode;
	}

	public string UppercaseWholeString (string s)
	{
		return s.ToUpper ();
	}

	// "RRGGBB" or "RRGGBBAA"
	public Color32 ParseColor32 (string hex)
	{
		// Example: "FF8000" gives (255, 128, 0, 255) and "FF800080" gives alpha 128; a string
		// shorter than six characters makes Substring throw.
		byte a = hex.Length >= 8 ? System.Convert.ToByte (hex.Substring (6, 2), 16) : (byte)255;
		return new Color32 (System.Convert.ToByte (hex.Substring (0, 2), 16), System.Convert.ToByte (hex.Substring (2, 2), 16), System.Convert.ToByte (hex.Substring (4, 2), 16), a);
	}

	public void SoundSettingMute (bool _isMute)
	{
		PlayerPrefs.SetInt ("SoundMute", _isMute ? 1 : 0);
	}

	public void WaitingScreenActivate (bool _show, string _message, float _seconds)
	{
		// Hiding clears the message at once and starts no timer.
		waitingScreenMessage = _show ? _message : string.Empty;
		if (_show)
		{
			Debug.Log ("Waiting screen: " + _message);
			StartCoroutine (HideWaitingScreenAfterSeconds (_message, _seconds));
		}
	}

	IEnumerator HideWaitingScreenAfterSeconds (string _message, float _seconds)
	{
		yield return new WaitForSeconds (_seconds);
		// Clears only if the same message is still shown, so a newer message started meanwhile
		// keeps its own full time.
		if (waitingScreenMessage == _message)
			waitingScreenMessage = string.Empty;
	}

	public void AfterLogInToFacebook (bool _isLoggedIn)
	{
		WaitingScreenActivate (true, _isLoggedIn ? "LOGGED IN!" : "LOGIN FAILED!", 2);
	}

	public void PostScoreToServerCallback (bool _isPosted)
	{
		WaitingScreenActivate (true, _isPosted ? "SCORE POSTED!" : "SCORE NOT POSTED!", 2);
	}

	public void GetTopTenLeaderboardScoreDetailsCallback (IDictionary _details, bool _isSuccess)
	{
		leaderboardDetails = _details;
		// Null means no details came; the field is overwritten with null all the same.
		if (_details == null)
		{
			Debug.Log ("Leaderboard not available");
			return;
		}
		// Expects the keys type, rank and topTen.
		Debug.Log ("Leaderboard " + _details ["type"] + ", your rank " + _details ["rank"]);
		LogRows ((IList)_details ["topTen"]);
	}

	public void GetAllLeaderboardScoreDetailsCallback (IDictionary _details, bool _isSuccess)
	{
		allLeaderboardDetails = _details;
		if (_details == null)
		{
			Debug.Log ("Leaderboards not available");
			return;
		}
		// Each entry maps one leaderboard type to its list of rows.
		foreach (DictionaryEntry leaderboard in _details)
		{
			Debug.Log ("Leaderboard " + leaderboard.Key);
			LogRows ((IList)leaderboard.Value);
		}
	}

	void LogRows (IList _rows)
	{
		// Each row is expected to carry rank, name and score.
		foreach (IDictionary row in _rows)
			Debug.Log (row ["rank"] + ". " + row ["name"] + " " + row ["score"]);
	}
}
