using UnityEngine;

public class HBGenericPlayerHealth : MonoBehaviour {
	public float totalHealth = 1000f;
	public float totalHealthOfPlayer = 1000f;
	public float currentMarker = 1000f;

	// The health regenerates up to this point.
	public void GenerateNewMarkerValue()
	{
		currentMarker = totalHealth;
	}
}
