/*
 * Connects the game to a Facebook login and to a game server's sign-in and leaderboard API. Start
 * initialises the Facebook SDK, Login asks for the publish permission, and LoginCallback then
 * fetches the user's id, name and large picture so that LoginToServer can send them to the
 * server's user.signin method. On success the returned userId and access token are saved in
 * PlayerPrefs, and initialise copies them into the fields that the score and leaderboard requests
 * put into their query strings. Each server call builds a GET URL from ServerBaseURL and
 * ApplicationKey, waits for a WWW request in a coroutine, unescapes and parses the JSON reply,
 * treats responseCode 1 as success and reports to HBMonoDevelopSingleton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSONHobbit3;
using System;
using Facebook;

public class HBSocialManagerSingleton : Singleton<HBSocialManagerSingleton>
{
	/// <summary>
	/// Protected, so the class can't be created with new from outside its hierarchy; callers go
	/// through Singleton&lt;HBSocialManagerSingleton&gt;.Instance.
	/// </summary>
	protected HBSocialManagerSingleton ()
	{
	}
	
	public string ServerBaseURL = "https://game-server.example/API/index.php?";
	private string ApplicationKey = "YOUR_APPLICATION_KEY";
	
	/// <summary>
	/// Server user id; stays 0 until initialise reads it from PlayerPrefs, which happens only when
	/// an accessToken key is saved.
	/// </summary>
	private int userID;
	/// <summary>
	/// Filled only by initialise; PostScoreToServerForLevelID sends whatever value it last loaded.
	/// </summary>
	public string accessToken = string.Empty;
	
	//Used for FB Plugin
	public bool isFBInitialised;
	/// <summary>
	/// Copies of the SDK state, refreshed in Start, OnInitComplete, LoginCallback and Logout only.
	/// </summary>
	public bool isFBLoggedIn;
	
	public string url_visitSite = "http://promo-site.example";
	public string url_visitSiteUk="http://promo-site.example/intl/uk/";
	public string url_Googleplay = "https://play.google.com/store/apps/details?id=com.example.game";
	public string url_appstoreiOS = "https://itunes.apple.com/us/app/example-game/id000000000?ls=1&mt=8";
	public string location;
	
	/// <summary>
	/// Loads the saved server session into userID and accessToken; if no token is saved, both
	/// fields keep their previous values.
	/// </summary>
	public void initialise ()
	{
		if (IsAccessTokenAvailable ()) {
			accessToken = PlayerPrefs.GetString ("accessToken");
			userID = PlayerPrefs.GetInt ("userId");
		}
	}
	
	#region Facebook Plugin Functions
	
	/// <summary>
	/// FB.Init reports completion through OnInitComplete, which refreshes both SDK flags again
	/// after the read here.
	/// </summary>
	void Start ()
	{
		CallFBInit ();
		isFBLoggedIn = FB.IsLoggedIn;
		location = "che";
	}
	
	//Checks if the accessTocket in server is available
	public bool IsAccessTokenAvailable ()
	{
		// Only the presence of the key is checked; the stored token itself is not tested.
		if (PlayerPrefs.HasKey ("accessToken")) {
			return true;
		}
		return false;
	}
	
	private void CallFBInit ()
	{
		FB.Init (OnInitComplete, OnHideUnity);
	}
	
	private void OnInitComplete ()
	{
		Debug.Log ("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		Debug.Log ("FB.IsInitialized" + FB.IsInitialized);
		isFBInitialised = FB.IsInitialized;
		isFBLoggedIn = FB.IsLoggedIn;
	}
	
	private void OnHideUnity (bool isGameShown)
	{
	}	
	
	public void Login ()
	{
		
		// The outcome arrives later in LoginCallback.
		FB.Login ("publish_actions", LoginCallback);
	
	}


	
	/// <summary>
	/// A result without an error can still leave FB.IsLoggedIn false, so both are checked before
	/// the profile request is made.
	/// </summary>
	private void LoginCallback (FBResult result)
	{
	
		isFBLoggedIn = FB.IsLoggedIn;
		
		if (result.Error != null) {
			Debug.Log ("Handle Login Failed");
			Singleton<HBMonoDevelopSingleton>.Instance.WaitingScreenActivate (true, "LOGIN FAILED!", 2);
			
		} else if (!FB.IsLoggedIn) {
			Debug.Log ("Handle Login Failed");
			Singleton<HBMonoDevelopSingleton>.Instance.WaitingScreenActivate (true, "LOGIN FAILED!", 2);
		} else {
			// FacebookAPICallback parses the reply to this profile request.
			FB.API ("me?fields=id,name,picture.type(large)", HttpMethod.GET, FacebookAPICallback, null);
		}
		
	}
	
	private void FacebookAPICallback (FBResult inFBAPIResult)
	{
		if (inFBAPIResult.Error != null) {
			Debug.Log ("Handle Login Failed");
			Singleton<HBMonoDevelopSingleton>.Instance.WaitingScreenActivate (true, "LOGIN FAILED!", 2);
			return;
		}
		// The reply is read as {"id":..., "name":..., "picture":{"data":{"url":...}}}, and the
		// nested picture.data.url becomes the thumbnail sent to the server.
		IDictionary jsonResult =	(IDictionary)Json.Deserialize (inFBAPIResult.Text);
		string fbUserId = (string)jsonResult ["id"];
		string fbUserName = (string)jsonResult ["name"];
		IDictionary ProfilePic = (IDictionary)jsonResult ["picture"];
		IDictionary Profilepicdata = (IDictionary)ProfilePic ["data"];
		string fbUserthumbnail = (string)Profilepicdata ["url"];
		LoginToServer (fbUserId, fbUserName, fbUserthumbnail);
	}
	
	/// <summary>
	/// Takes a comma-separated string whose first two items are id and name, e.g. "123,Player"
	/// gives user_id "123" and user_name "Player", and signs in with a fixed thumbnail URL.
	/// </summary>
	public void GetCurrentUserComplete (string fbdata)
	{
		string[]	fbDatas =	fbdata.Split (',');
		string	user_id =	fbDatas [0];
		string	user_name =	fbDatas [1];
		Debug.Log ("user_id" + user_id);
		Debug.Log ("user_name" + user_name);
		LoginToServer (user_id, user_name, "http://www.google.com");
	}
	/// <summary>
	/// Deleting the keys makes IsAccessTokenAvailable return false afterwards; the userID and
	/// accessToken fields keep their values in memory.
	/// </summary>
	public void Logout ()
	{
		FB.Logout ();
		isFBLoggedIn = FB.IsLoggedIn;
		
		PlayerPrefs.DeleteKey ("accessToken");
		PlayerPrefs.DeleteKey ("name");
		PlayerPrefs.DeleteKey ("userId");
		
	}
	
	/*
	call back from FB plugin after login is complete
	we should add the following data to server
	FB user id, Name of the user, FB user image URL
	*/
	
	private void LoginToServer (string inUserFBID, string inUserName, string inThumbnailUrl)
	{
		// Name and thumbnail URL go into the query string, so both are escaped; the Facebook id is
		// appended as given.
		inUserName = WWW.EscapeURL (inUserName);
		inThumbnailUrl = WWW.EscapeURL (inThumbnailUrl);
	
		// ServerBaseURL already ends in '?', so the first parameter needs no separator.
		string url = ServerBaseURL + "applicationKey=" + ApplicationKey + "&facebookId=" + inUserFBID + "&name=" + inUserName + "&thumbnail=" + inThumbnailUrl + "&methodName=user.signin";
		
		Debug.Log ("API url is " + url);
		WWW www = new WWW (url);
		// The WWW constructor starts the request; the coroutine only waits for it and handles the
		// reply.
		StartCoroutine (callBackLoginWithServer (www));
	}
	
	
	IEnumerator callBackLoginWithServer (WWW www)
	{
		// Yielding the WWW suspends the coroutine until the download finishes.
		yield return www;
		
		if (www.error == null) {
			Debug.Log ("WWW resultForSignIntoServer Ok!");
			
			// The body is URL-unescaped before it is parsed as JSON.
			string serverResponseUnEsc = WWW.UnEscapeURL (www.text);
			
			IDictionary resultDict = (IDictionary)Json.Deserialize (serverResponseUnEsc);
			// Formatting to a string first lets int.Parse accept the code whether the JSON parser
			// returns it as a number or as a string.
			int responseCode = int.Parse (string.Format ("{0}", resultDict ["responseCode"]));
			
			// Only 1 counts as success; any other code shows the error screen.
			if (responseCode == 1) {
				IDictionary responseMsgDict = (IDictionary)resultDict ["responseMsg"];
				
				int userId = int.Parse (string.Format ("{0}", responseMsgDict ["userId"]));
				string _accessToken = (string)responseMsgDict ["access_token"];
				
				// PlayerPrefs must be written first: initialise reads the values back only when
				// the accessToken key exists, so this order fills both fields before
				// AfterLogInToFacebook runs.
				PlayerPrefs.SetInt ("userId", userId);
				PlayerPrefs.SetString ("accessToken", _accessToken);
				
				initialise ();
				Singleton<HBMonoDevelopSingleton>.Instance.AfterLogInToFacebook (true);
				
			} else {
				Singleton<HBMonoDevelopSingleton>.Instance.WaitingScreenActivate (true, "ERROR LOGGING TO SERVER!", 2);
			}
			
		} else {
			Debug.Log ("WWW Error: " + www.error);
			Singleton<HBMonoDevelopSingleton>.Instance.WaitingScreenActivate (true, "ERROR LOGGING TO SERVER!", 2);
		}
	}
	
	#endregion
	
	#region Leaderboard
	
	/// <summary>
	/// Numbering starts at 1, so HumansLevel is 1 through DwarfsLevel 4.
	/// </summary>
	private enum Level {
		HumansLevel = 1,
		OrcsLevel,
		ElvesLevel,
		DwarfsLevel}
	;
	
	/// <summary>
	/// Sends the session userID and accessToken loaded by initialise; e.g. level 2 and score 500
	/// add &amp;type=2&amp;value=500.
	/// </summary>
	public void PostScoreToServerForLevelID (int inLevelID, int inScoreValue)
	{
		
		string url = ServerBaseURL + "applicationKey=" + ApplicationKey + "&userId=" + userID + "&accessToken=" + accessToken + "&type=" + inLevelID + "&value=" + inScoreValue + "&methodName=leaderboard.saveScore";

		WWW www = new WWW (url);
		StartCoroutine (callBackPostScoreToServer (www));
	}
	
	/// <summary>
	/// Reports true only for responseCode 1; both a network error and any other code report false.
	/// </summary>
	IEnumerator callBackPostScoreToServer (WWW www)
	{
		yield return www;
		if (www.error == null) {
			
			string serverResponseUnEsc = WWW.UnEscapeURL (www.text);
			
			IDictionary resultDict = (IDictionary)Json.Deserialize (serverResponseUnEsc);
			int responseCode = int.Parse (string.Format ("{0}", resultDict ["responseCode"]));
            
			if (responseCode == 1) {
				Debug.Log("Score Post Success");	
				Singleton<HBMonoDevelopSingleton>.Instance.PostScoreToServerCallback (true);
			} else {
				Debug.Log("Score Post Fail");	
				Singleton<HBMonoDevelopSingleton>.Instance.PostScoreToServerCallback (false);
			}
			
		} else {
			Debug.Log ("WWW Error: " + www.error);
			Debug.Log ("Score Post Fail");
			Singleton<HBMonoDevelopSingleton>.Instance.PostScoreToServerCallback (false);
		}
	}
	
	
	/// <summary>
	/// With a saved session the query carries userId and empty score and location; without one it
	/// carries inLocalHighScore, with location=ch when currentLanguage upper-cased is "CN",
	/// otherwise an empty location and userId.
	/// </summary>
	public void GetLeaderboardScoresForLevel (int inLevelTypeID, int inLocalHighScore)
	{
		
		string url = ServerBaseURL + "applicationKey=" + ApplicationKey + "&type=" + inLevelTypeID + "&methodName=leaderboard.detail";
		if (IsAccessTokenAvailable ()) {
			url += "&userId=" + userID + "&score=&location=";
		} else {
			if (Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage.ToUpper () == "CN") {
				url += "&score=" + inLocalHighScore + "&location=ch";
			} else {
				url += "&score=" + inLocalHighScore + "&location=&userId=";
			}
		}
		Debug.Log ("API url is " + url);
		WWW www = new WWW (url);
		StartCoroutine (callBackGetLeaderboardScoresForLevel (www));
	}
	
	/// <summary>
	/// On code 1 the responseMsg dictionary is passed on with true; every failure path passes null
	/// with false.
	/// </summary>
	IEnumerator callBackGetLeaderboardScoresForLevel (WWW www)
	{
		yield return www;
		if (www.error == null) {
			
			Debug.Log ("callBackGetLeaderboardScoresForLevel" + www.text);
			
			string serverResponseUnEsc = WWW.UnEscapeURL (www.text);
			Debug.Log ("LLLLL " + serverResponseUnEsc);
			
			IDictionary resultDict = (IDictionary)Json.Deserialize (serverResponseUnEsc);
			int responseCode = int.Parse (string.Format ("{0}", resultDict ["responseCode"]));
			if (responseCode == 1) {
				
				IDictionary leaderBoardListDetails = (IDictionary)resultDict ["responseMsg"];
				Singleton<HBMonoDevelopSingleton>.Instance.GetTopTenLeaderboardScoreDetailsCallback (leaderBoardListDetails, true);
				
			} else {
				Debug.Log ("WWW Error: " + www.error);
				Singleton<HBMonoDevelopSingleton>.Instance.GetTopTenLeaderboardScoreDetailsCallback (null, false);
			}
		} else {
			Debug.Log ("WWW Error: " + www.error);
			Singleton<HBMonoDevelopSingleton>.Instance.GetTopTenLeaderboardScoreDetailsCallback (null, false);
		}
}
	
	/// <summary>
	/// No user data is needed: only the application key and methodName=leaderboard.get are sent.
	/// </summary>
	public	void	GetAllLeaderboardScoreDetails ()
	{
		
		string url = ServerBaseURL + "applicationKey=" + ApplicationKey + "&methodName=leaderboard.get";
		
		Debug.Log ("API url is " + url);
		WWW www = new WWW (url);
		StartCoroutine (callBackGetAllLeaderboardScoreDetails (www));
		
	}
	
	/// <summary>
	/// Same pattern as the other callbacks: responseMsg with true on code 1, otherwise null with
	/// false.
	/// </summary>
	IEnumerator callBackGetAllLeaderboardScoreDetails (WWW www)
	{
		yield return www;
		
		if (www.error == null) {
			
			string serverResponseUnEsc = WWW.UnEscapeURL (www.text);
			Debug.Log ("WWW Error: " + serverResponseUnEsc);
			
			IDictionary resultDict = (IDictionary)Json.Deserialize (serverResponseUnEsc);
			int responseCode = int.Parse (string.Format ("{0}", resultDict ["responseCode"]));
			
			if (responseCode == 1) {
				IDictionary responseMsgDict = (IDictionary)resultDict ["responseMsg"];
				Singleton<HBMonoDevelopSingleton>.Instance.GetAllLeaderboardScoreDetailsCallback (responseMsgDict, true);
			} else {
				Singleton<HBMonoDevelopSingleton>.Instance.GetAllLeaderboardScoreDetailsCallback (null, false);
			}
		} else {
			Debug.Log ("WWW Error: " + www.error);
			Singleton<HBMonoDevelopSingleton>.Instance.GetAllLeaderboardScoreDetailsCallback (null, false);
		}
	}
	
	
	/// <summary>
	/// Posts _message through FB.Feed; the outcome is handled in ShareFacebookCallback.
	/// </summary>
	public void ShareScoreInFacebook (string _message)
	{
		
		FB.Feed (
			"",
			"http://game.example",
			_message,
			"GAME.EXAMPLE",
			"",
			"http://game.example/images/Icon144.png",
			"",
			"",
			"",
			"",
			null,
			ShareFacebookCallback
		);
		
	}
	
	/// <summary>
	/// Each outcome goes to HBBattleCompleteLeaderboard when object_Leaderboard is active in the
	/// hierarchy, and to HBResultScreen itself otherwise.
	/// </summary>
	private void ShareFacebookCallback (FBResult response)
	{
		Debug.Log ("ShareFacebookCallback " + response.Text);
		IDictionary jsonResult =	(IDictionary)Json.Deserialize (response.Text);
		HBResultScreen resultScreen = UnityEngine.Object.FindObjectOfType<HBResultScreen> ();
		if (response.Error == null) {
			// Checked in order: cancelled true, then error "not logged in", then post_id or id as
			// success; any other reply counts as a failed share.
			if (jsonResult.Contains ("cancelled") && (bool)jsonResult ["cancelled"]) {
				
				if (resultScreen.object_Leaderboard.activeInHierarchy) {
					resultScreen.object_Leaderboard.GetComponent<HBBattleCompleteLeaderboard> ().ShareResponse (false);
				} else {
					resultScreen.ShareResponse (false);
				}
				
				
				
			} else if ((jsonResult ["error"] as string) == "not logged in") {
				
				if (resultScreen.object_Leaderboard.activeInHierarchy) {
					resultScreen.object_Leaderboard.GetComponent<HBBattleCompleteLeaderboard> ().ShareResponse (false);
				} else {
					resultScreen.ShareResponse (false);
				}
			} else if(jsonResult.Contains("post_id")){
				//check share or share & get points
				if (resultScreen.object_Leaderboard.activeInHierarchy) {
					resultScreen.object_Leaderboard.GetComponent<HBBattleCompleteLeaderboard> ().ShareResponse (true);
				} else {
					resultScreen.ShareResponse (true);
				}
			}else if(jsonResult.Contains("id")){
				if (resultScreen.object_Leaderboard.activeInHierarchy) {
					resultScreen.object_Leaderboard.GetComponent<HBBattleCompleteLeaderboard> ().ShareResponse (true);
				} else {
					resultScreen.ShareResponse (true);
				}
			}
			
			else {
				if (resultScreen.object_Leaderboard.activeInHierarchy) {
					resultScreen.object_Leaderboard.GetComponent<HBBattleCompleteLeaderboard> ().ShareResponse (false);
				} else {
					resultScreen.ShareResponse (false);
				}
			}
			
		} else {
			// Any SDK error is shown as a cancelled share and reported as failure.
			Singleton<HBMonoDevelopSingleton>.Instance.WaitingScreenActivate (true, "SHARE CANCELLED!", 2);
			
			if (resultScreen.object_Leaderboard.activeInHierarchy) {
				resultScreen.object_Leaderboard.GetComponent<HBBattleCompleteLeaderboard> ().ShareResponse (false);
			} else {
				resultScreen.ShareResponse (false);
			}
		}
	
	}
	
	
	
	/// <summary>
	/// Must be run with StartCoroutine; when the request to the fixed page ends, callbackMethod is
	/// sent to callbackGameobject with true if there was no error and false otherwise.
	/// </summary>
	public IEnumerator CheckInternetConnection(GameObject callbackGameobject,string callbackMethod)
	{// default callback google checking
		WWW googleURLCheck = new WWW("http://www.google.com");
		yield return googleURLCheck;
		Debug.Log(googleURLCheck.text);
		
		if(googleURLCheck.error == null) {
			
			Debug.Log("done checking internet connection found");
			
			callbackGameobject.SendMessage(callbackMethod,true);
			
		} else {
			
			Debug.Log("error in internet");
			
			
			
			callbackGameobject.SendMessage(callbackMethod,false);
		
		}
		
		// Waits one more frame, then the coroutine ends.
		yield return null;
	}
	
	#endregion
}
