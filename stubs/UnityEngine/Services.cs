// Stand-in for the Unity engine's services and built-in components: Time, Input, Debug, PlayerPrefs (in memory),
// Application, Screen, WWW (a real HTTP GET, done at once), GUI, Resources, renderers, colliders, audio and Animator.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }

		public static float deltaTime { get; private set; }

		public static float unscaledDeltaTime { get { return Host.step; } }

		public static int frameCount { get; private set; }

		public static float timeScale = 1f;

		internal static void Advance ()
		{
			frameCount++;
			deltaTime = Host.step * timeScale;
			time += deltaTime;
		}

		internal static void Reset ()
		{
			time = deltaTime = 0;
			timeScale = 1f;
		}
	}

	// A key pressed by the host is down on the next frame and up on the one after.
	public static class Input
	{
		static HashSet<KeyCode> pressed = new HashSet<KeyCode> (), down = new HashSet<KeyCode> (), up = new HashSet<KeyCode> ();

		public static bool GetKeyDown (KeyCode key)
		{
			return down.Contains (key);
		}

		public static bool GetKeyUp (KeyCode key)
		{
			return up.Contains (key);
		}

		internal static void Press (KeyCode key)
		{
			pressed.Add (key);
		}

		internal static void Advance ()
		{
			up = down;
			down = pressed;
			pressed = new HashSet<KeyCode> ();
		}

		internal static void Reset ()
		{
			pressed.Clear ();
			down.Clear ();
			up.Clear ();
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}

		public static void LogWarning (object message)
		{
			Console.WriteLine ("Warning: " + message);
		}

		public static void LogError (object message)
		{
			Console.WriteLine ("Error: " + message);
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs = new Dictionary<string, object> ();

		static T Get<T> (string key, T defaultValue)
		{
			object value;
			return prefs.TryGetValue (key, out value) && value is T ? (T)value : defaultValue;
		}

		public static int GetInt (string key, int defaultValue = 0)
		{
			return Get (key, defaultValue);
		}

		public static float GetFloat (string key, float defaultValue = 0)
		{
			return Get (key, defaultValue);
		}

		public static string GetString (string key, string defaultValue = "")
		{
			return Get (key, defaultValue);
		}

		public static void SetInt (string key, int value)
		{
			prefs [key] = value;
		}

		public static void SetFloat (string key, float value)
		{
			prefs [key] = value;
		}

		public static void SetString (string key, string value)
		{
			prefs [key] = value;
		}

		public static bool HasKey (string key)
		{
			return prefs.ContainsKey (key);
		}

		public static void DeleteKey (string key)
		{
			prefs.Remove (key);
		}

		public static void DeleteAll ()
		{
			prefs.Clear ();
		}
	}

	public static class Application
	{
		// Kept until the end of the frame in which LoadLevel is called.
		public static string loadedLevelName { get; internal set; }

		public static void LoadLevel (string name)
		{
			Host.RequestLoad (name);
		}
	}

	public static class Screen
	{
		public static bool fullScreen = true;
		public static int width = 1920, height = 1080;

		public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }

		public static void SetResolution (int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
		}
	}

	public class WWW
	{
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds (10) };
		public string text = "";
		public string error;

		public WWW (string url)
		{
			try {
				HttpResponseMessage response = client.GetAsync (url).Result;
				text = response.Content.ReadAsStringAsync ().Result;
				if (!response.IsSuccessStatusCode)
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
			} catch (Exception e) {
				error = e.GetBaseException ().Message;
			}
		}

		public static string EscapeURL (string s)
		{
			return WebUtility.UrlEncode (s);
		}

		public static string UnEscapeURL (string s)
		{
			return WebUtility.UrlDecode (s);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	// A click from the host makes the button whose rect holds it true in the next OnGUI pass.
	public static class GUI
	{
		internal static Vector3? click;
		public static readonly List<string> drawn = new List<string> ();

		internal static void Begin ()
		{
			drawn.Clear ();
		}

		internal static void End ()
		{
			click = null;
		}

		public static bool Button (Rect position, string text)
		{
			drawn.Add ("\"" + text + "\" " + position);
			if (click == null || !position.Contains (click.Value))
				return false;
			click = null;
			return true;
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	// Loads Resources/<path>.* beside the program.
	public static class Resources
	{
		public static Object Load (string path)
		{
			string[] files = Directory.GetFiles (Path.Combine (AppContext.BaseDirectory, "Resources"), path + ".*");
			return files.Length == 0 ? null : new TextAsset { name = path, text = File.ReadAllText (files [0]) };
		}
	}

	public class Renderer : Behaviour
	{
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	public class Collider : Behaviour
	{
	}

	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool> ();

		/// <summary>
		/// Any name is accepted and stored, while Unity warns on a parameter the controller does
		/// not have.
		/// </summary>
		public void SetBool (string name, bool value)
		{
			bools [name] = value;
		}

		public bool GetBool (string name)
		{
			return bools.ContainsKey (name) && bools [name];
		}
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		// Clips here are blank: only their name and length.
		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	// Nothing is heard: the source keeps what it plays, and the clips its one-shots played.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		public readonly List<AudioClip> played = new List<AudioClip> ();

		public bool isPlaying { get; private set; }

		/// <summary>
		/// isPlaying never turns false in this stub; in Unity it does once a non-looping clip ends.
		/// </summary>
		public void Play ()
		{
			isPlaying = true;
		}

		public void PlayOneShot (AudioClip clip)
		{
			played.Add (clip);
		}
	}
}
