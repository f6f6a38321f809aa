// What the tests share: the example's scenes and typed input, and lookups by path.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public abstract class HBTest
{
	/// <summary>
	/// Two frames run after loading, so the scene's first-frame setup is done before a test looks.
	/// </summary>
	protected static void Start (string level)
	{
		Scenes.Start (level);
		Host.Frame ();
		Host.Frame ();
	}

	protected static void Play (params string[] lines)
	{
		foreach (string line in lines)
			Program.Play (line);
	}

	protected static T Get<T> (string path) where T : class
	{
		return Host.Find (path).GetComponent<T> ();
	}

	protected static bool Active (string path)
	{
		return Host.Find (path).activeInHierarchy;
	}

	protected static HBMonoDevelopSingleton Game { get { return Singleton<HBMonoDevelopSingleton>.Instance; } }

	protected static HBGameplayUIController Hud { get { return Get<HBGameplayUIController> ("HBUI/Gameplay"); } }

	protected static void HeroJoins (string hero)
	{
		Play ("send " + hero + " SetActive True", "send Managers heroEnteredTheGameScene True", "send HBUI/Gameplay MainCharacterJoined " + hero, "wait 5");
	}

	protected static void LogIn ()
	{
		Start ("LevelComplete");
		// Clicking the same point again logs out (see Job18). The wait lets the sign-in reply
		// arrive.
		Play ("click 20 10", "wait 0.1");
	}
}
