using UnityEngine;

public class HBPlayerSwitchController : MonoBehaviour {
	public string playername;
	public GameObject indicator;

	// The marker over the controlled character.
	public void ActivateIndicator(bool _isActive)
	{
		indicator.SetActive(_isActive);
	}
}
