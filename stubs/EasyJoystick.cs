// Stand-in for the EasyJoystick Unity asset: the on-screen joystick, on or off.
using UnityEngine;

public class EasyJoystick : MonoBehaviour
{
	public bool isActivated = true;
}
