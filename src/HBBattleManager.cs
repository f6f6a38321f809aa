/*
 * The last awakened battle manager is reachable through the static instance.
 */
using UnityEngine;

public class HBBattleManager : MonoBehaviour {
	public static HBBattleManager instance;
	
	public HBGameplayUIController gameplayUiController;

	void Awake()
	{
		instance = this;
	}
}
