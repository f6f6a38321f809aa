/*
 * Shows the tutorial pop-ups: PopUpScreen activates the screen asked for, and separate methods
 * hide them. The special-attack pop-up shows at most once until CanShowSpecialAttack re-arms it;
 * the other two show on every call.
 */
using UnityEngine;

public class HBTutorial : MonoBehaviour {
	public enum TutorialControlScreen
	{
		HeroHasJoined,
		PlayerSwitchControls,
		SpecialAttackControls
	}
	
	public GameObject ui_heroHasJoined;
	public GameObject ui_playerSwitchControl;
	public GameObject ui_specialAttackControl;
	
	/// <summary>
	/// Starts true, so the first request shows the pop-up.
	/// </summary>
	bool canShowSpecialAttack = true;

	public void PopUpScreen(TutorialControlScreen _screen)
	{
		switch(_screen)
		{
		case TutorialControlScreen.HeroHasJoined: ui_heroHasJoined.SetActive(true); break;
		case TutorialControlScreen.PlayerSwitchControls: ui_playerSwitchControl.SetActive(true); break;
		case TutorialControlScreen.SpecialAttackControls:
			// Once a charge, until CanShowSpecialAttack.
			if(canShowSpecialAttack)
			{
				canShowSpecialAttack = false;
				ui_specialAttackControl.SetActive(true);
			}
			break;
		}
	}

	public void SwitchYourArmyScreenBackFromSwitch()
	{
		ui_playerSwitchControl.SetActive(false);
	}

	public void HideSpecialAttackPopUp()
	{
		ui_specialAttackControl.SetActive(false);
	}

	public void CanShowSpecialAttack()
	{
		canShowSpecialAttack = true;
	}
}
