using UnityEngine;

public class HBOnPauseMenu : MonoBehaviour {
	// The back key works again once the menu has opened.
	void OnEnable()
	{
		HBBattleManager.instance.gameplayUiController.isAndBackbuttonClicked = false;
	}

	public void OnClickResumButton()
	{
		Time.timeScale = 1f;
		gameObject.SetActive(false);
		HBBattleManager.instance.gameplayUiController.joystickScript.isActivated = true;
		HBArrowHandler.ToggleArrowVisibility(true);
		HBBattleManager.instance.gameplayUiController.isAndBackbuttonClicked = false;
	}
}
