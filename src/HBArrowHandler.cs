using UnityEngine;
using System.Collections.Generic;

// An arrow at the screen's edge that points at an enemy off screen.
public class HBArrowHandler : MonoBehaviour {
	static List<HBArrowHandler> arrows = new List<HBArrowHandler>();

	void Awake()
	{
		arrows.RemoveAll(arrow => arrow == null);
		arrows.Add(this);
	}

	public static void ToggleArrowVisibility(bool _isVisible)
	{
		foreach(HBArrowHandler arrow in arrows)
		{
			if(arrow != null)
			{
				arrow.gameObject.SetActive(_isVisible);
			}
		}
	}
}
