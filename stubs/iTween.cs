// Stand-in for the iTween Unity asset: a tween is a component on its object that moves a value, the scale or the
// position over frames and calls onstart, onupdate and oncomplete on their targets by SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInSine
	}

	string type, tweenName;
	Hashtable args;
	Vector3 from, to;
	float duration, elapsed;

	public static void ValueTo (GameObject target, Hashtable args)
	{
		Launch (target, args, "value");
	}

	public static void ScaleTo (GameObject target, Hashtable args)
	{
		Launch (target, args, "scale");
	}

	public static void MoveTo (GameObject target, Hashtable args)
	{
		Launch (target, args, "position");
	}

	public static void Stop (GameObject target)
	{
		StopByName (target, null);
	}

	public static void StopByName (GameObject target, string name)
	{
		foreach (MonoBehaviour b in Host.Behaviours (target)) {
			iTween tween = b as iTween;
			if (tween != null && (name == null || tween.tweenName == name))
				Destroy (tween);
		}
	}

	static void Launch (GameObject target, Hashtable args, string type)
	{
		iTween tween = target.AddComponent<iTween> ();
		tween.type = type;
		tween.args = args;
		tween.tweenName = args ["name"] as string;
	}

	// Numbers in the table may be int, double or float.
	float Number (string key)
	{
		return Convert.ToSingle (args [key]);
	}

	bool Flag (string key)
	{
		return args.Contains (key) && (bool)args [key];
	}

	void Callback (string key, object value)
	{
		if (!args.Contains (key))
			return;
		GameObject target = args [key + "target"] as GameObject ?? gameObject;
		target.SendMessage ((string)args [key], value ?? args [key + "params"]);
	}

	void Start ()
	{
		if (type == "value") {
			from = new Vector3 (Number ("from"), 0, 0);
			to = new Vector3 (Number ("to"), 0, 0);
		} else if (type == "scale") {
			from = transform.localScale;
			to = (Vector3)args ["scale"];
		} else {
			from = Flag ("islocal") ? transform.localPosition : transform.position;
			to = (Vector3)args ["position"];
		}
		// With a speed, the time is the distance over the speed.
		duration = args.Contains ("speed") ? (to - from).magnitude / Number ("speed") : Number ("time");
		Callback ("onstart", null);
	}

	void Update ()
	{
		elapsed += Flag ("ignoretimescale") ? Time.unscaledDeltaTime : Time.deltaTime;
		float percent = duration <= 0 ? 1 : Math.Min (1, elapsed / duration);
		if (args ["easetype"] is EaseType && (EaseType)args ["easetype"] == EaseType.easeInSine)
			percent = 1 - (float)Math.Cos (percent * Math.PI / 2);
		Vector3 value = Vector3.Lerp (from, to, percent);
		if (type == "value")
			Callback ("onupdate", value.x);
		else if (type == "scale")
			transform.localScale = value;
		else if (Flag ("islocal"))
			transform.localPosition = value;
		else
			transform.position = value;
		if (elapsed >= duration) {
			Destroy (this);
			Callback ("oncomplete", null);
		}
	}
}
