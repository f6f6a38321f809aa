// Stand-in for the Facebook SDK for Unity (namespace Facebook). A sign-in service is not rebuilt: one local account,
// answered at once; Login before Init fails; Feed posts only when logged in.
using System.Collections.Generic;

namespace Facebook
{
	public delegate void InitDelegate ();

	public delegate void HideUnityDelegate (bool isUnityShown);

	public delegate void FacebookDelegate (FBResult result);

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public class FBResult
	{
		public string Error { get; private set; }

		public string Text { get; private set; }

		public FBResult (string text, string error = null)
		{
			Text = text;
			Error = error;
		}
	}

	public static class FB
	{
		public const string UserId = "100001", UserName = "Local Player", PictureUrl = "http://127.0.0.1/local-player.png";
		static int posts;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn { get; private set; }

		internal static void Reset ()
		{
			IsInitialized = IsLoggedIn = false;
		}

		public static void Init (InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
		{
			IsInitialized = true;
			onInitComplete ();
		}

		public static void Login (string scope, FacebookDelegate callback)
		{
			if (!IsInitialized) {
				callback (new FBResult ("", "FB.Init has not been called"));
				return;
			}
			IsLoggedIn = true;
			callback (new FBResult ("{\"is_logged_in\":true,\"user_id\":\"" + UserId + "\"}"));
		}

		public static void Logout ()
		{
			IsLoggedIn = false;
		}

		// Only the account's own "me" query is answered.
		public static void API (string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData)
		{
			// The method and formData arguments are ignored, unlike the real FB.API, which sends
			// them with the Graph API request.
			if (!IsLoggedIn || !query.StartsWith ("me"))
				callback (new FBResult ("", IsLoggedIn ? "Unsupported query" : "not logged in"));
			else
				callback (new FBResult ("{\"id\":\"" + UserId + "\",\"name\":\"" + UserName + "\",\"picture\":{\"data\":{\"url\":\"" + PictureUrl + "\"}}}"));
		}

		/// <summary>
		/// Every content argument is ignored and no share dialog opens, unlike the real FB.Feed.
		/// </summary>
		public static void Feed (string toId, string link, string linkName, string linkCaption, string linkDescription, string picture,
			string mediaSource, string actionName, string actionLink, string reference, Dictionary<string, string[]> properties, FacebookDelegate callback)
		{
			if (IsLoggedIn)
				callback (new FBResult ("{\"post_id\":\"" + UserId + "_" + ++posts + "\"}"));
			else
				callback (new FBResult ("{\"error\":\"not logged in\"}"));
		}
	}
}
