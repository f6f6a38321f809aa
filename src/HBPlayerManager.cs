/*
 * Tracks the battle's characters: the hero, the helper group and the one under control, which
 * SwitchtoUserControlledPlayer replaces; Awake publishes the static instance.
 */
using UnityEngine;

public class HBPlayerManager : MonoBehaviour {
	public static HBPlayerManager instance;
	
	public Transform heroCharecter;
	public bool heroEnteredTheGameScene;
	public Transform[] helperPlayerGroup;
	public Transform mainPlayerCharecter;
	public HBCameraController playerMainCamera;

	void Awake()
	{
		instance = this;
	}

	public void SwitchtoUserControlledPlayer(Transform _player)
	{
		mainPlayerCharecter = _player;
	}
}
