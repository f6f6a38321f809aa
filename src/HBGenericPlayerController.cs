/*
 * Plays a special attack by holding an Animator bool true for specialAttackAnimationTime seconds,
 * then sets the time scale back to 1 and tells the gameplay UI that the attack has ended.
 */
using UnityEngine;
using System.Collections;

public class HBGenericPlayerController : MonoBehaviour {
	public bool isGotKilled;
	public float specialAttackAnimationTime = 1f;
	
	Animator animator;

	void Awake()
	{
		animator = GetComponent<Animator>();
	}

	public void DoSpecialAttackAnimation(int _hitCount)
	{
		Debug.Log("Special attack animation, hits " + _hitCount);
		StartCoroutine(PlaySpecialAttack("SpecialAttack"));
	}

	public void DoSpecialAttackBowAnimation(float _barValue)
	{
		Debug.Log("Special bow attack animation, bar " + _barValue);
		StartCoroutine(PlaySpecialAttack("SpecialAttackBow"));
	}

	// Once played, the game runs at normal speed again and the glow fades.
	IEnumerator PlaySpecialAttack(string _animState)
	{
		animator.SetBool(_animState, true);
		// WaitForSeconds counts scaled time, so a slowed timeScale stretches this wait.
		yield return new WaitForSeconds(specialAttackAnimationTime);
		animator.SetBool(_animState, false);
		Time.timeScale = 1f;
		HBBattleManager.instance.gameplayUiController.SpecialAttackEnd();
	}
}
