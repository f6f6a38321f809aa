// Stand-in for the 2D Toolkit (tk2d) Unity asset: sprites keep their sprite name and colour, bars their value,
// animators whether they play; a tap on a UI item sends its method to its target.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
	public Color color = Color.white;

	public string spriteName { get; private set; }

	public void SetSprite (string name)
	{
		spriteName = name;
	}
}

public class tk2dClippedSprite : tk2dSprite
{
}

public class tk2dUIProgressBar : MonoBehaviour
{
	public tk2dClippedSprite clippedSpriteBar;
	float percent;

	public float Value {
		get { return percent; }
		set { percent = value < 0 ? 0 : value > 1 ? 1 : value; }
	}
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public bool Playing { get; private set; }

	public void Play ()
	{
		Playing = true;
	}

	public void Stop ()
	{
		Playing = false;
	}
}

public static class tk2dUITime
{
	// Unscaled by Time.timeScale.
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";

	// A tap: the host calls it for the item under the finger.
	public virtual void SimulateClick ()
	{
		if (sendMessageTarget != null && SendMessageOnClickMethodName != "")
			sendMessageTarget.SendMessage (SendMessageOnClickMethodName, this);
	}
}

// A tap flips IsOn, then sends the method with the toggle.
public class tk2dUIToggleButton : tk2dUIItem
{
	public bool IsOn;

	public override void SimulateClick ()
	{
		IsOn = !IsOn;
		base.SimulateClick ();
	}
}
