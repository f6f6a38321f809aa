/*
 * Shakes the camera sideways: each frame alternates +shakeAmount and -shakeAmount on local x, then
 * restores the position saved at the start, for example ten frames of 0.2 either way.
 */
using UnityEngine;
using System.Collections;

public class HBCameraController : MonoBehaviour {
	public float shakeAmount = 0.2f;
	public int shakeFrames = 10;

	public void ShakeCamera(bool _isShake)
	{
		if(_isShake)
		{
			StartCoroutine(Shake());
		}
	}

	IEnumerator Shake()
	{
		Vector3 origin = transform.localPosition;
		for(int i = 0; i < shakeFrames; i++)
		{
			transform.localPosition = origin + new Vector3(i % 2 == 0 ? shakeAmount : -shakeAmount, 0, 0);
			yield return null;
		}
		transform.localPosition = origin;
	}
}
