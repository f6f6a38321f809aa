// The start: dotnet run --project example -- [scene]. Builds the scene (HumanLevel by default), starts the game
// server stand-in on 127.0.0.1, then plays each line of standard input into the frames, one after the other.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	public static void Main (string[] args)
	{
		Scenes.Start (args.Length > 0 ? args [0] : "HumanLevel");
		Host.Frame ();
		string line;
		while ((line = Console.ReadLine ()) != null)
			Play (line);
	}

	// key NAME, tap PATH, click X Y, wait SECONDS, pause, resume, send PATH NAME [ARG...], load SCENE, show.
	public static void Play (string line)
	{
		string[] w = line.Split (new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		try {
			switch (w [0]) {
			case "key":
				Host.PressKey ((KeyCode)Enum.Parse (typeof(KeyCode), w [1]));
				Host.Frame ();
				break;
			case "tap":
				GameObject go = GameObject.Find (w [1]);
				tk2dUIItem item = go == null ? null : go.GetComponent<tk2dUIItem> ();
				if (item == null || (item.collider != null && !item.collider.enabled))
					throw new ArgumentException ("nothing to tap there");
				item.SimulateClick ();
				break;
			case "click":
				Host.Click (Number (w [1]), Number (w [2]));
				break;
			case "wait":
				Host.Run (Number (w [1]));
				return;
			case "pause":
			case "resume":
				Host.PauseApplication (w [0] == "pause");
				break;
			case "send":
				Send (Host.Find (w [1]), w [2], w.Skip (3).ToArray ());
				break;
			case "load":
				Application.LoadLevel (w [1]);
				break;
			case "show":
				Show ();
				return;
			default:
				throw new ArgumentException ("unknown command");
			}
			Host.Frame ();
		} catch (Exception e) {
			Console.WriteLine ("? " + line + ": " + (e.InnerException ?? e).Message);
		}
	}

	static float Number (string s)
	{
		return float.Parse (s, CultureInfo.InvariantCulture);
	}

	// Calls the method NAME of the object or of one of its components, or sets its public field NAME:
	// what code or settings outside these scripts would do. An argument that is a path stands for that object,
	// or for its last component of the parameter's type.
	static void Send (GameObject go, string name, string[] args)
	{
		foreach (object target in go.GetComponents<Component> ().Prepend<object> (go)) {
			MethodInfo m = target.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault (method => method.Name == name && method.GetParameters ().Length == args.Length);
			FieldInfo f = target.GetType ().GetField (name);
			if (m != null) {
				IEnumerator routine = m.Invoke (target, m.GetParameters ().Select ((p, i) => Argument (p.ParameterType, args [i])).ToArray ()) as IEnumerator;
				if (routine != null)
					((MonoBehaviour)target).StartCoroutine (routine);
				return;
			}
			if (f != null && args.Length == 1) {
				f.SetValue (target, Argument (f.FieldType, args [0]));
				return;
			}
		}
		throw new ArgumentException ("no " + name + " there");
	}

	static object Argument (Type type, string s)
	{
		if (s == "null")
			return null;
		if (type == typeof(GameObject))
			return Host.Find (s);
		if (typeof(Component).IsAssignableFrom (type))
			return Host.Find (s).GetComponents<Component> ().Last (type.IsInstanceOfType);
		return type.IsEnum ? Enum.Parse (type, s) : Convert.ChangeType (s, type, CultureInfo.InvariantCulture);
	}

	// The active objects by path with what a player would see or hear, then the OnGUI buttons drawn.
	static void Show ()
	{
		Console.WriteLine ("level " + Application.loadedLevelName + ", time " + Time.time.ToString ("F2") + ", timeScale " + Time.timeScale
			+ ", screen " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " full screen" : " windowed"));
		foreach (GameObject go in Host.Objects ())
			if (go.activeInHierarchy)
				Console.WriteLine (PathOf (go.transform) + string.Concat (go.GetComponents<Component> ().Select (Describe)));
		foreach (string button in GUI.drawn)
			Console.WriteLine ("button " + button);
	}

	static string PathOf (Transform t)
	{
		return t.parent == null ? t.name : PathOf (t.parent) + "/" + t.name;
	}

	static string Describe (Component c)
	{
		if (c is EasyFontTextMesh) {
			EasyFontTextMesh text = (EasyFontTextMesh)c;
			return " text \"" + text.Text + "\" size " + text.Size + " " + text.FillColorStyle;
		}
		if (c is tk2dUIProgressBar)
			return " value " + ((tk2dUIProgressBar)c).Value.ToString ("F2");
		if (c is tk2dSprite)
			return " sprite " + ((tk2dSprite)c).spriteName + " alpha " + ((tk2dSprite)c).color.a.ToString ("F2");
		if (c is tk2dUIToggleButton)
			return ((tk2dUIToggleButton)c).IsOn ? " on" : " off";
		if (c is tk2dSpriteAnimator)
			return ((tk2dSpriteAnimator)c).Playing ? " animating" : "";
		if (c is SpriteRenderer)
			return " alpha " + ((SpriteRenderer)c).color.a.ToString ("F2");
		if (c is Renderer || c is Collider)
			return " " + c.GetType ().Name + (((Behaviour)c).enabled ? " on" : " off");
		if (c is EasyJoystick)
			return ((EasyJoystick)c).isActivated ? " joystick on" : " joystick off";
		if (c is HBMonoDevelopSingleton)
			return " message \"" + ((HBMonoDevelopSingleton)c).waitingScreenMessage + "\"";
		AudioSource audio = c as AudioSource;
		if (audio != null)
			return " audio " + (audio.clip == null ? "" : audio.clip.name + (audio.isPlaying ? " playing" : "")) + (audio.mute ? " muted" : "")
				+ " played [" + string.Join (",", audio.played.Select (clip => clip.name)) + "]";
		return "";
	}
}
