/*
 * Drives one player's HUD indicator: the health bars, the regeneration marker, the special-attack
 * charge bar and glow, and the avatar name and icon. Each Update reads the player's
 * HBGenericPlayerHealth, turns totals into fractions of totalHealthOfPlayer and writes them to the
 * bars inverted, so each bar shows the share lost. Charge comes in through SpecialAttackProgress;
 * when it is full the attack is flagged ready, and SpecialAttackInput or UseSpecialAttack starts
 * it. In mace mode, Update times the attack and then calls SpecialAttackComplete. In the other
 * mode, iTween sweeps a value 0→1→0 in a loop until SpecialAttackComplete stops it, and the flag
 * specialattack_CanStartTimeCount marks a running attack in both modes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HBPlayerIndicator : MonoBehaviour 
{
	/// <summary>
	/// Seconds the mace attack runs, summed from tk2dUITime.deltaTime in Update, before
	/// SpecialAttackComplete is called automatically.
	/// </summary>
	public float speicalattack_maceAttackTime = 3.0f;
	/// <summary>
	/// iTween speed of each arrow-strike sweep, both 0→1 and 1→0.
	/// </summary>
	public float animationSpeed = 1.5f;
	/// <summary>
	/// iTween speed of the glow pulse; ShowArrowAttackProgressBar sets it to 0.5 at the prompt, and
	/// later pulses use that speed.
	/// </summary>
	public float glowEffectsSpeed = 2.0f;
		
	/// <summary>
	/// The character this indicator shows; OnEnable, Update and PlayerSwitched take its
	/// HBGenericPlayerHealth.
	/// </summary>
	public Transform player;
	
	public Transform allProgressBar;
	public Transform healthBar;
	public Transform healthBarStop;
	/// <summary>
	/// playerHealthBar and lastHealthBar both receive 1 minus the health fraction; recoverHealthBar
	/// receives 1 minus the marker fraction.
	/// </summary>
	public tk2dUIProgressBar playerHealthBar;
	public tk2dUIProgressBar recoverHealthBar;
	public tk2dUIProgressBar lastHealthBar;

	public tk2dSprite blackHealthBar;
	public tk2dSprite specialFillGlow;
	public tk2dUIProgressBar specialAttackBar;
	public tk2dSprite playerImage;
	public tk2dSprite playerBorderImage;

	public EasyFontTextMesh playername;
	public EasyFontTextMesh keyText;
	
	public Color healthDecreased;
	public Color healthNormal;
	public GameObject keyNumber;
	
	/// <summary>
	/// Only the main-player indicator shows specialAttackBar and accepts charge in
	/// SpecialAttackProgress.
	/// </summary>
	public bool isMainPlayer;
	public KeyCode keyCode;
	/// <summary>
	/// Incremented by each input press while a non-mace attack runs; in mace mode
	/// SpecialAttackComplete passes it to DoSpecialAttackAnimation and then zeroes it.
	/// </summary>
	public int specialattack_HitCount = 0;
	
	public HBGameplayUIController gameplayUiClass;
	public HBTutorial tutorialClass;
	 
	/// <summary>
	/// Chosen by scene name in OnEnable; mace mode shows and hides it and drives its child
	/// "MaceAttackSprite".
	/// </summary>
	GameObject specialAttackGameobject;
	
	HBGenericPlayerHealth playerHealth;	
	tk2dSpriteAnimator spriteAnimator;
	
	float tutorial_specialattacktime;
	/// <summary>
	/// Accumulated charge, clamped to at most 1.0; it is zeroed on completion.
	/// </summary>
	float _percentage;
	float specialattack_TimeCount = 0.0f;
	/// <summary>
	/// Latest swept arrow value, handed to DoSpecialAttackBowAnimation when the attack completes.
	/// </summary>
	float arrowstrikeProgressValue = 0.0f;
	
	bool isSwitchTutorialOn = false;
	bool isSpecialattackReady;
	/// <summary>
	/// True while a special attack runs. Mace mode sets it in UseSpecialAttack, and arrow mode sets
	/// it in OnStartArrowStrike. SpecialAttackComplete clears it. While it is set, UseSpecialAttack
	/// returns early and a full charge does not re-arm readiness.
	/// </summary>
	bool specialattack_CanStartTimeCount = false;
	bool canStartArrowStrikeProgress = false;
	
	/// <summary>
	/// Set in Start to totalHealthOfPlayer × 33 / 1000; for example, 300 gives 9.9.
	/// </summary>
	float lasthealthPoint;
	
	
	public float testspecial = 0;
	
	/// <summary>
	/// Keeps a second glow pulse from starting while one runs; it is cleared when the pulse ends or
	/// when the attack completes.
	/// </summary>
	bool isGloweffectsPlaying = false;
	
	/// <summary>
	/// Starts at 0, so the first switch-tutorial popup is scheduled with no wait; after that it is
	/// set to 2 seconds.
	/// </summary>
	float call_waitTime;
	bool canShowSpecialFillGlow;
	
	/// <summary>
	/// Latches the ready popup and sound to once per full charge; SpecialAttackComplete resets it.
	/// </summary>
	bool isSpecialPopAppeared = false;
	
	/// <summary>
	/// isIncreasing gives the direction of the current arrow sweep. isPlaying lets the prompt fire
	/// once per rising sweep and is reset at each ArrowAttackProgressIncrement.
	/// </summary>
	bool isIncreasing = false;
	bool isPlaying = false;
	
	bool isAvatarIconSet = false;
	
	void OnEnable()
	{
		
		// The bar is realigned and the warning bar hidden before anything else updates them.
		AllignHealthBarSprite();
		lastHealthBar.transform.GetComponent<MeshRenderer>().enabled = false;
		
		// OrcLevel uses the mace mesh and HumanLevel the Bard object; every other scene falls back
		// to the sword-slash object.
		if(Application.loadedLevelName == "OrcLevel")
		{
			specialAttackGameobject =  gameplayUiClass.specialattack_meshMobile;
		}
		else if (Application.loadedLevelName == "HumanLevel")
		{
			specialAttackGameobject =  gameplayUiClass.specialattack_BardMashMobile;
		}
		else
		{
			specialAttackGameobject =  gameplayUiClass.specialattack_swordSlashMobile;
		}
		
		keyNumber.SetActive(false);
		
		if(player != null)
		{
			playerHealth = player.transform.GetComponent<HBGenericPlayerHealth>();
		}
		AssignKeyCode();
	}
	
	/// <summary>
	/// Runs after OnEnable, once player is assigned, and derives lasthealthPoint from the player's
	/// full health.
	/// </summary>
	void Start()
	{
		lasthealthPoint = player.GetComponent<HBGenericPlayerHealth>().totalHealthOfPlayer * 33f / 1000f;

	}
	
	/// <summary>
	/// Zeroes the bar group's rotation and hides the stop marker; it is called on enable and after
	/// every switch.
	/// </summary>
	void AllignHealthBarSprite()
	{
		allProgressBar.localEulerAngles = Vector3.zero;
		healthBarStop.gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides the key label and sets its text for Alpha1–Alpha4; any other key leaves the text
	/// unchanged.
	/// </summary>
	void AssignKeyCode()
	{
		keyText.gameObject.SetActive(false);
		switch(keyCode)
		{
		case KeyCode.Alpha1:keyText.Text = "1";break;
		case KeyCode.Alpha2:keyText.Text = "2";break;
		case KeyCode.Alpha3:keyText.Text = "3";break;
		case KeyCode.Alpha4:keyText.Text = "4";break;
		}
	}
	
	/// <summary>
	/// The order matters: bars refresh first, game over then returns before input is read, and only
	/// after that come input, the mace timer and the glow.
	/// </summary>
	void Update()
	{
		
		if(player != null)
		{
			// The component is fetched again each frame, so a reassigned player takes effect right
			// away.
			playerHealth = player.transform.GetComponent<HBGenericPlayerHealth>();
		}
		
		if(playerHealth != null)
		{
			// Both values are fractions of totalHealthOfPlayer; for example, totalHealth 60 of 100
			// gives 0.6, and the bar then shows 0.4 lost.
			float _healthPoint = playerHealth.totalHealth / playerHealth.totalHealthOfPlayer;
			float _markerPoint = playerHealth.currentMarker / playerHealth.totalHealthOfPlayer;
			PlayerHealth(_healthPoint);
			RegenerationSprite(_markerPoint);
		}
		
		// On game over, the special-attack object that matches the current type is hidden and the
		// UI is told the attack is not ready. Input and timers are then skipped.
		if(Singleton<HBMonoDevelopSingleton>.Instance.isGameOver)
		{
	
			if(gameplayUiClass.specialAttackType == HBGameplayUIController.SpecialAttackType.MaceAttack)
			{
				if(gameplayUiClass.specialattack_meshMobile.activeInHierarchy){
					gameplayUiClass.specialattack_meshMobile.SetActive(false);
				}
			}else{
				if(gameplayUiClass.specialattack_arrowMobile.activeInHierarchy){
					gameplayUiClass.specialattack_arrowMobile.SetActive(false);
				}
			}
			gameplayUiClass.SpecialAttackReady(false);
			return;
		}
		
		
		if(isMainPlayer)
		{
			if(specialAttackBar.gameObject.activeInHierarchy == false)
			{
				specialAttackBar.gameObject.SetActive(true);
			}
		}
		else
		{
			if(specialAttackBar.gameObject.activeInHierarchy)
			{
				specialAttackBar.gameObject.SetActive(false);
			}
		}
		
		// The Space key takes the same path as an external call to SpecialAttackInput.
		if(Input.GetKeyDown(KeyCode.Space))
		{
			SpecialAttackInput();
		}
		
		// Only mace mode is timed here. With the default of 3.0, completion happens on the first
		// frame where the sum passes 3 seconds, and the counter then restarts at 0.
		if(specialattack_CanStartTimeCount && gameplayUiClass.specialAttackType ==  HBGameplayUIController.SpecialAttackType.MaceAttack)
		{
			specialattack_TimeCount += tk2dUITime.deltaTime;
			if(specialattack_TimeCount > speicalattack_maceAttackTime)
			{
				SpecialAttackComplete();
				specialattack_TimeCount = 0;
			}
		}	
		
		ShowSpecialAttack();
	}
	
	/// <summary>
	/// Acts only for the manager's main character. While an attack runs, a press in mace mode ends
	/// it at once; in the other mode it plays a sound, pulses the glow and counts a hit.
	/// </summary>
	public void SpecialAttackInput()
	{
		if(Singleton<HBMonoDevelopSingleton>.Instance.isGameOver)
		{
			return;
		}
		
		if(player == HBPlayerManager.instance.mainPlayerCharecter)
		{
			HBArrowHandler.ToggleArrowVisibility(false);
			UseSpecialAttack();
			if(specialattack_CanStartTimeCount)
			{
				if(gameplayUiClass.specialAttackType ==  HBGameplayUIController.SpecialAttackType.MaceAttack)
				{	
					Debug.Log("Do specail attack.....___>>>> " + arrowstrikeProgressValue);
					SpecialAttackComplete();
				}	
				else
				{
					HBGameplaySoundController.instance.PlaySpecialAttackOnButtonClick(gameplayUiClass.audiosource);
					SpecialAttackCameraGlowEffects();
					specialattack_HitCount ++;
				}
			}
		}
	}
	
	/// <summary>
	/// The first half of a pulse that tweens the glow alpha 0.5→1 and then back through
	/// SpecialAttackCameraGlowEffectsBack. ignoretimescale keeps it at full speed while
	/// Time.timeScale is 0.6.
	/// </summary>
	void SpecialAttackCameraGlowEffects()
	{
		
		if(isGloweffectsPlaying){
			return;
		}
		
		Hashtable _itweenProperties = new Hashtable();
		_itweenProperties["from"] = 0.5;
		_itweenProperties["to"] = 1;
		_itweenProperties["speed"] =  glowEffectsSpeed;
		// iTween calls these callbacks by method name, so renaming a method breaks the chain.
		_itweenProperties["onupdate"] = "SpecialAttackCameraGlowAlpha";
		_itweenProperties["onupdatetarget"] = this.gameObject; 		
		_itweenProperties["oncomplete"] = "SpecialAttackCameraGlowEffectsBack";
		_itweenProperties["oncompletetarget"] = this.gameObject;
		_itweenProperties["ignoretimescale"] = true;
		
		isGloweffectsPlaying = true;
		iTween.ValueTo(gameplayUiClass.specialattack_glowEffects.gameObject, _itweenProperties);
	}
	
	/// <summary>
	/// The second half of the pulse, 1→0.5; its completion callback clears isGloweffectsPlaying.
	/// </summary>
	void SpecialAttackCameraGlowEffectsBack()
	{
		Hashtable _itweenProperties = new Hashtable();
		_itweenProperties["from"] = 1;
		_itweenProperties["to"] = 0.5;
		_itweenProperties["speed"] =  glowEffectsSpeed;
		_itweenProperties["onupdate"] = "SpecialAttackCameraGlowAlpha";
		_itweenProperties["onupdatetarget"] = this.gameObject; 		
		_itweenProperties["oncomplete"] = "OnCompleteSpecialAttackCameraGlow";
		_itweenProperties["oncompletetarget"] = this.gameObject;
		_itweenProperties["ignoretimescale"] = true;
		
		iTween.ValueTo(gameplayUiClass.specialattack_glowEffects.gameObject, _itweenProperties);
		
	}
	
	void OnCompleteSpecialAttackCameraGlow()
	{
		isGloweffectsPlaying = false;
	}
	
	
	/// <summary>
	/// Receives each tweened value and writes it as the glow sprite's alpha.
	/// </summary>
	void SpecialAttackCameraGlowAlpha(float _value)
	{

		gameplayUiClass.specialattack_glowEffects.SetSpriteRendererColorAlpha(_value);
	}
	
	/// <summary>
	/// Takes the remaining-health fraction and shows the lost fraction. At 0.67 lost or more,
	/// meaning 33% or less left, the warning bar and a flashing border appear. For example, health
	/// 0.3 gives 0.7 and turns the warning on.
	/// </summary>
	public void PlayerHealth(float health)
	{
		float _healthPoint = 1- health;
		float lastHealthPoint = 1 - (lasthealthPoint /100);
	
		
		if(_healthPoint >= 0.67)
		{
			lastHealthBar.transform.GetComponent<MeshRenderer>().enabled = true;
			playerBorderImage.transform.GetComponent<MeshRenderer>().enabled = true;
			
			// PingPong of Time.time with length 1 makes the alpha rise 0→1 over one second and
			// then fall.
			float _alphaValue = Mathf.PingPong(Time.time, 1.0f);
			playerBorderImage.SetSpriteColorAlpha(_alphaValue);
			//show switch control
			if(player == HBPlayerManager.instance.mainPlayerCharecter){
				// isSwitchTutorialOn is never reset, so the switch popup is scheduled once, and
				// only for the main character.
				if(tutorialClass.ui_playerSwitchControl.activeInHierarchy == false && isSwitchTutorialOn == false){
					isSwitchTutorialOn = true;	
					if(!Singleton<HBMonoDevelopSingleton>.Instance.isGameOver){
						StartCoroutine(CallAfterFewSeconds(call_waitTime));
						call_waitTime = 2.0f;
					}
				}
			}
		}
		else
		{
			lastHealthBar.transform.GetComponent<MeshRenderer>().enabled = false;
			playerBorderImage.transform.GetComponent<MeshRenderer>().enabled = false;
		}
		
		lastHealthBar.Value = _healthPoint;
		playerHealthBar.Value = _healthPoint;
	}
	
	/// <summary>
	/// Waits the given time and then shows the player-switch tutorial popup.
	/// </summary>
	IEnumerator CallAfterFewSeconds(float _waitTime)
	{
		yield return new WaitForSeconds(_waitTime);
		//show switch control popup
		tutorialClass.PopUpScreen(HBTutorial.TutorialControlScreen.PlayerSwitchControls);
	}
	
	/// <summary>
	/// Inverts the marker fraction just as health is inverted; for example, a marker of 0.8 shows
	/// 0.2.
	/// </summary>
	void RegenerationSprite(float _regnerationPoint)
	{
		float _recoverHealth = 1- _regnerationPoint;
		recoverHealthBar.Value = _recoverHealth;
	}
	
	/// <summary>
	/// Toggles only the renderers; the bar values keep updating while they are hidden.
	/// </summary>
	public void EnableHealthSprite(bool _active)
	{
		recoverHealthBar.transform.GetComponent<MeshRenderer>().enabled = _active;
		blackHealthBar.transform.GetComponent<MeshRenderer>().enabled = _active;
		
	}
	
	/// <summary>
	/// While charged, the fill glow is enabled at alpha 0.5 and flashes through PingPong(Time.time
	/// × 8), a full cycle every 0.25 s. Otherwise it is reset to 0.5 and hidden.
	/// </summary>
	void ShowSpecialAttack()
	{
		if(canShowSpecialFillGlow)
		{
			if(!specialFillGlow.gameObject.activeInHierarchy)
			{
			  specialFillGlow.SetSpriteColorAlpha(0.5f);
				specialFillGlow.gameObject.SetActive(true);
			}
				
			float _alphaValue = Mathf.PingPong(Time.time * 8.0f, 1.0f);
			specialFillGlow.SetSpriteColorAlpha(_alphaValue);
		}
		else
		{
			specialFillGlow.SetSpriteColorAlpha(0.5f);
			if(specialFillGlow.gameObject.activeInHierarchy)
			{
				specialFillGlow.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Adds to the charge and clamps it at 1. For example, 0.4 plus 0.7 gives 1.0, which arms
	/// readiness unless an attack runs. Any value below 1 clears readiness and disables the UI
	/// button.
	/// </summary>
	public void SpecialAttackProgress(float _value)
	{
		
		if(isMainPlayer == false)
		{
			return;
		}
		
		_percentage += _value;
		
		if(_percentage > 1.0f)
		{
			_percentage = 1.0f;
		}
		
		specialAttackBar.Value = _percentage;
		
		// Exact equality works because the clamp assigns exactly 1.0.
		if(_percentage == 1.0f)
		{
			if(!specialattack_CanStartTimeCount)
			{
				
				canShowSpecialFillGlow = true;
				isSpecialattackReady = true;
			}
			
		}
		else
		{
			canShowSpecialFillGlow = false;
			isSpecialattackReady = false;
			gameplayUiClass.SpecialAttackReady(false);
			
		}
		
		
		// The first call after arming shows the popup and plays the sound, and it enables the
		// button only if its collider is still off. Both type branches do the same thing.
		if(isSpecialattackReady)
		{
			if(isSpecialPopAppeared){
				return;
			}
			
			isSpecialPopAppeared = true;
			tutorialClass.PopUpScreen(HBTutorial.TutorialControlScreen.SpecialAttackControls);
			HBGameplaySoundController.instance.PlaySpecialAvailableSound(gameplayUiClass.audiosource);
			
			if(gameplayUiClass.specialAttackType ==  HBGameplayUIController.SpecialAttackType.MaceAttack)
			{
				if(gameplayUiClass.ui_specialAttack.transform.parent.collider.enabled == false){
					gameplayUiClass.SpecialAttackReady(true);
				}
			}
			else
			{
				if(gameplayUiClass.ui_specialAttack.transform.parent.collider.enabled == false){
					gameplayUiClass.SpecialAttackReady(true);
				}
			}
			
		}
	}
	
	/// <summary>
	/// Shows the special-attack popup after tutorial_specialattacktime seconds.
	/// </summary>
	IEnumerator WaitForFewSeconds()
	{
		yield return new WaitForSeconds(tutorial_specialattacktime);
		tutorialClass.PopUpScreen(HBTutorial.TutorialControlScreen.SpecialAttackControls);
	}
	
	/// <summary>
	/// Clears the running flag first, so the later SpecialAttackProgress(0) can reset readiness and
	/// the arrow sweep stops writing values. Each mode tears down its own visuals, the charge is
	/// zeroed, the glow is forced to alpha 1, the camera shakes and the character animation plays.
	/// </summary>
	public void SpecialAttackComplete()
	{
		specialattack_CanStartTimeCount = false;

		if(gameplayUiClass.specialAttackType ==  HBGameplayUIController.SpecialAttackType.MaceAttack)
		{
			HBGameplaySoundController.instance.PlaySpecialAttackMeshComplete(gameplayUiClass.audiosource);
			foreach(Transform child in specialAttackGameobject.transform)
			{
				if(child.name == "MaceAttackSprite")
				{
					child.GetComponent<tk2dSpriteAnimator>().Stop();
				}	
			}
			specialAttackGameobject.SetActive(false);
			gameplayUiClass.SpecialAttackReady(false);
			
		}
		else
		{
			// Both sweeps share the name "itweenArrowAttack", so this stops the loop whichever
			// direction is running.
			iTween.StopByName(this.gameObject, "itweenArrowAttack");
			gameplayUiClass.specialattack_arrowMobile.SetActive(false);
			gameplayUiClass.arrowStrikeBarMobile.Value = 0.0f;
		}
		
		_percentage = 0;
		// Sets the charge bar to 0 and clears readiness, the fill glow and the UI button.
		SpecialAttackProgress(0.0f);
		
		Debug.Log("Special Attack " + specialattack_HitCount);
		
		if(gameplayUiClass.specialAttackType ==  HBGameplayUIController.SpecialAttackType.MaceAttack)
		{
			player.GetComponent<HBGenericPlayerController>().DoSpecialAttackAnimation(specialattack_HitCount);
			specialattack_HitCount = 0;
			
			iTween.Stop(gameplayUiClass.specialattack_glowEffects.gameObject);
			gameplayUiClass.specialattack_glowEffects.SetSpriteRendererColorAlpha(1.0f);
			isGloweffectsPlaying = false;
			
			//shake camera
			HBPlayerManager.instance.playerMainCamera.ShakeCamera(true);
			tutorialClass.CanShowSpecialAttack();
		}
		else
		{
			Debug.Log("Special Attack " + arrowstrikeProgressValue);
			iTween.Stop(gameplayUiClass.specialattack_glowEffects.gameObject);
			gameplayUiClass.specialattack_glowEffects.SetSpriteRendererColorAlpha(1.0f);
			isGloweffectsPlaying = false;
			
			//shake camera
			HBPlayerManager.instance.playerMainCamera.ShakeCamera(true);
			
			// Uses the manager's main character rather than player. The value is wherever the
			// sweep stood at completion; for example, 0.95 if it was near the top.
			HBPlayerManager.instance.mainPlayerCharecter.GetComponent<HBGenericPlayerController>().DoSpecialAttackBowAnimation(arrowstrikeProgressValue);
			arrowstrikeProgressValue = 0.0f;
		}
		// Reopens the popup latch so the next full charge announces itself again.
		isSpecialPopAppeared = false;
	}
	
	/// <summary>
	/// Returns while an attack runs; a ready state is used up here. Mace mode starts the animation,
	/// sets Time.timeScale to 0.6 and starts the timer at once. The other mode keeps the strike
	/// animator for the &gt;0.9 band and starts the sweep, which sets the running flag on its first
	/// start.
	/// </summary>
	public void UseSpecialAttack()
	{
		if(specialattack_CanStartTimeCount){
			return;
		}
		if(isSpecialattackReady)
		{
			tutorialClass.HideSpecialAttackPopUp();
			isSpecialattackReady = false;
			if(gameplayUiClass.specialAttackType ==  HBGameplayUIController.SpecialAttackType.MaceAttack)
			{
				foreach(Transform child in specialAttackGameobject.transform)
				{
					if(child.name == "MaceAttackSprite")
					{
							specialAttackGameobject.SetActive(true);
							child.GetComponent<tk2dSpriteAnimator>().Play();
							Time.timeScale = 0.6f;
						gameplayUiClass.specialattack_glowEffects.gameObject.SetActive(true);
					}	
				}
				
				specialattack_CanStartTimeCount = true;
			}
			else
			{
				Debug.Log("ArrowAttackProgressIncrement...........");
				gameplayUiClass.specialattack_arrowMobile.SetActive(true);
				
				foreach(Transform child in gameplayUiClass.specialattack_arrowMobile.transform)
				{
					if(child.name == "ArrowStrikeSprite")
					{
						
							spriteAnimator = child.GetComponent<tk2dSpriteAnimator>();
							Time.timeScale = 0.6f;
							gameplayUiClass.specialattack_glowEffects.gameObject.SetActive(true);
							SpecialAttackCameraGlowAlpha(0.3f);
					}	
				}	
				
				canStartArrowStrikeProgress = true;
				ArrowAttackProgressIncrement();
			}
		}
		
		// Analytics are logged on every call that passes the running check, even when the attack
		// was not ready; the character event is picked by a substring of the transform's name.
		HBFlurryManager.Instance.LogEvent("Play_SpecialAttack", false);
		if(player.transform.name.Contains("Blog"))
		{
			HBFlurryManager.Instance.LogEvent("Play_BolgSpecial", false);
		}
		else if(player.transform.name.Contains("Thorin"))
		{
			HBFlurryManager.Instance.LogEvent("Play_DwarfSpecial", false);
		}
		else if(player.transform.name.Contains("Bard"))
		{
			HBFlurryManager.Instance.LogEvent("Play_BardSpecial", false);
		}
		else if(player.transform.name.Contains("Thranduil"))
		{
			HBFlurryManager.Instance.LogEvent("Play_ElfSpecial", false);
		}
	}
	
	/// <summary>
	/// A rising sweep whose completion starts ArrowAttackProgressDecrement, whose own completion
	/// calls back here, so the loop runs until SpecialAttackComplete stops it. The onstart hook is
	/// added only when no attack is running, which marks the first sweep.
	/// </summary>
	void ArrowAttackProgressIncrement()
	{
		isPlaying = false;
		Hashtable _itweenProperties = new Hashtable();		
		if(!specialattack_CanStartTimeCount){
			_itweenProperties["onstart"] = "OnStartArrowStrike";
			_itweenProperties["onstarttarget"] = this.gameObject;
		}
		_itweenProperties["name"] = "itweenArrowAttack";
		_itweenProperties["from"] = 0;
		_itweenProperties["to"] = 1;
		_itweenProperties["speed"] =  animationSpeed;
		_itweenProperties["onupdate"] = "ShowArrowAttackProgressBar";
		_itweenProperties["onupdatetarget"] = this.gameObject; 		
		_itweenProperties["oncomplete"] = "ArrowAttackProgressDecrement";
		_itweenProperties["oncompletetarget"] = this.gameObject; 		
		
		iTween.ValueTo(this.gameObject, _itweenProperties);
		isIncreasing = true;
	}
	
	/// <summary>
	/// Marks the arrow attack as running, which lets ShowArrowAttackProgressBar start writing
	/// values.
	/// </summary>
	void OnStartArrowStrike()
	{
		
		Debug.Log ("OnStartArrowStrike");
		specialattack_CanStartTimeCount = true;
	}
	
	/// <summary>
	/// The falling half of the loop; isIncreasing goes false, so the prompt cannot fire on the way
	/// down.
	/// </summary>
	void ArrowAttackProgressDecrement()
	{
				
		Hashtable _itweenProperties = new Hashtable();
		_itweenProperties["name"] = "itweenArrowAttack";
		_itweenProperties["from"] = 1;
		_itweenProperties["to"] = 0;
		_itweenProperties["speed"] = animationSpeed;
		_itweenProperties["onupdate"] = "ShowArrowAttackProgressBar";
		_itweenProperties["onupdatetarget"] = this.gameObject; 		
		_itweenProperties["oncomplete"] = "ArrowAttackProgressIncrement";
		_itweenProperties["oncompletetarget"] = this.gameObject; 		
		
		iTween.ValueTo(this.gameObject, _itweenProperties);
		isIncreasing = false;
		
	}
	
	/// <summary>
	/// Ignores values until the attack is marked running. Color is set only below 0.3 (red) and in
	/// 0.3–0.5 (white); in the higher bands the last color stays, so a rising sweep stays white.
	/// </summary>
	void ShowArrowAttackProgressBar(float _value)
	{
		if (specialattack_CanStartTimeCount)
		{
			arrowstrikeProgressValue = _value;
			
			gameplayUiClass.arrowStrikeBarMobile.Value = arrowstrikeProgressValue;
			tk2dClippedSprite _progressBar = gameplayUiClass.arrowStrikeBarMobile.clippedSpriteBar;
			// The bar is split into bands by value. Below 0.3 it is tinted red. From 0.5 up to
			// 0.9 it triggers the prompt once on the rise. Above 0.9 it plays the arrow animation.
			// From 0.3 to 0.5 it turns white.
			if(arrowstrikeProgressValue < 0.3f)
			{
				_progressBar.color = new Color(152f / 255, 23f / 255, 23f / 255, 1.0f);
			}
			else if(arrowstrikeProgressValue >= 0.5 && arrowstrikeProgressValue <= 0.9)
			{
				if(isIncreasing && !isPlaying)
				{
					// This speed also applies to every later glow pulse, including those started
					// by input.
					glowEffectsSpeed = 0.5f;	
					// Skipped if a pulse is already playing, though isPlaying still latches.
					SpecialAttackCameraGlowEffects();
					isPlaying = true;
					
					HBGameplaySoundController.instance.PlaySpecialAttackOnButtonPrompt(gameplayUiClass.audiosource);
				}
			}
			else if(arrowstrikeProgressValue > 0.9)
			{
				// Called on every update while the value is above 0.9.
				spriteAnimator.Play();
			}
			else
			{
				_progressBar.color = Color.white;
			}
		}
	
	}
	
	
	/// <summary>
	/// Asks the health component for a new marker, which the next Update shows on recoverHealthBar.
	/// </summary>
	public void HealthGenerationPoint()
	{	
		if(player != null)
		{
			player.transform.GetComponent<HBGenericPlayerHealth>().GenerateNewMarkerValue();
		}
	}
	
	/// <summary>
	/// Compares this indicator's own transform with controlPlayer. On a match it shows or hides the
	/// special-attack button by isMainPlayer, activates the player's indicator and resyncs the
	/// button. Otherwise it deactivates the player's indicator.
	/// </summary>
	public void PlayerSwitched(Transform controlPlayer)
	{
		if(player != null)
		{
			playerHealth = player.transform.GetComponent<HBGenericPlayerHealth>();
		}
	
		SetPlayerAvatarIcon();
		if(this.transform == controlPlayer)
		{
			if(isMainPlayer)
			{
				gameplayUiClass.ui_specialAttack.transform.parent.gameObject.SetActive(true);
			}
			else
			{
				gameplayUiClass.ui_specialAttack.transform.parent.gameObject.SetActive(false);
			}
			
			
			if(player != null)
			{
				player.GetComponent<HBPlayerSwitchController>().ActivateIndicator(true);
			}
			OnSwitchingSpecialAttack();
		}
		else
		{
			
			if(player != null)
			{
				player.GetComponent<HBPlayerSwitchController>().ActivateIndicator(false);
			}
		}
		
		AllignHealthBarSprite();
	}
	
	/// <summary>
	/// DwarfLevel picks the icon by player name. The other levels pick it by keyCode first and use
	/// the hero name only when the key is not 1–3; an unmatched case leaves the icon unchanged.
	/// </summary>
	void SetPlayerAvatarIcon()
	{
		if(isAvatarIconSet){return;}
		string _playername = player.GetComponent<HBPlayerSwitchController>().playername;
		
		if(Application.loadedLevelName == "DwarfLevel")
		{
			if(_playername == "Balin2"){
				playerImage.SetSprite("balin");
				CharacterIconManager("balin");
			}
			else if(_playername == "Fili1"){
				playerImage.SetSprite("fili");
				CharacterIconManager("fili");
			}
			else if(_playername == "Kili3"){
				playerImage.SetSprite("kili");
				CharacterIconManager("kili");
			}
			else if(_playername == "Thorin"){
				playerImage.SetSprite("thorin");
				CharacterIconManager("thorin");
			}
		}
		
		if(Application.loadedLevelName == "ElfLevel")
		{
			if(keyCode == KeyCode.Alpha1){
				playerImage.SetSprite("elf_1");
				CharacterIconManager("elf1");
			}
			else if(keyCode == KeyCode.Alpha2){
				playerImage.SetSprite("elf_2");
				CharacterIconManager("elf2");
			}
			else if(keyCode == KeyCode.Alpha3){
				playerImage.SetSprite("elf_3");
				CharacterIconManager("elf3");
			}
			else if(_playername == "Thranduil"){
				playerImage.SetSprite("elf_hero");
				CharacterIconManager("thranduil");
			}
			
		}
		
		if(Application.loadedLevelName == "HumanLevel")
		{
			if(keyCode == KeyCode.Alpha1){
				playerImage.SetSprite("human1");
				CharacterIconManager("soldier1");
			}
			else if(keyCode == KeyCode.Alpha2){
				playerImage.SetSprite("human2");
				CharacterIconManager("soldier2");
			}
			else if(keyCode == KeyCode.Alpha3){
				playerImage.SetSprite("human3");
				CharacterIconManager("soldier3");
			}
			else if(_playername == "Bard"){
				
				playerImage.SetSprite("human_hero");
				CharacterIconManager("bard");
			}
				
			
		}
		
		if(Application.loadedLevelName == "OrcLevel")
		{
			if(keyCode == KeyCode.Alpha1){
				playerImage.SetSprite("orc_1");
				CharacterIconManager("orc1");
			}
			else if(keyCode == KeyCode.Alpha2){
				playerImage.SetSprite("orc_2");
				CharacterIconManager("orc2");
			}
			else if(keyCode == KeyCode.Alpha3){
				playerImage.SetSprite("orc_3");
				CharacterIconManager("orc3");
			}
			else if(_playername == "Blog"){
				
				playerImage.SetSprite("orc_hero");
				CharacterIconManager("bolg");
			}
			
			
		}
		
	}
	
	/// <summary>
	/// Follows the chain current language → "charactervariations" → characterkey. The size is
	/// parsed with the invariant culture, so "1.5" reads the same in any locale. The bottom color
	/// is read from the key spelled "colorButtom", and any colorstyle other than single or gradient
	/// leaves the colors unchanged.
	/// </summary>
	void CharacterIconManager(string characterkey)
	{
		
		IDictionary localizationDict = Singleton<HBMonoDevelopSingleton>.Instance.HBLocalizationDict;
		string currentLangString = Singleton<HBMonoDevelopSingleton>.Instance.ConvertCodeToWord(Singleton<HBMonoDevelopSingleton>.Instance.currentLanguage);
		IDictionary _currentLanguageDict = localizationDict[currentLangString] as IDictionary;

		
		IDictionary _variationSet = _currentLanguageDict["charactervariations"]as IDictionary;
		
		IDictionary _characterKeyDict = _variationSet[characterkey] as IDictionary;
		
		playername.Text =  Singleton<HBMonoDevelopSingleton>.Instance.UppercaseWholeString((string)_characterKeyDict["label"]);
		playername.Size =  float.Parse((string)_characterKeyDict["size"], System.Globalization.CultureInfo.InvariantCulture);
		
		if((string)_characterKeyDict["colorstyle"] == "single"){
			playername.FillColorStyle =  EasyFontTextMesh.FILL_COLOR_STYLE.single;
			
			playername.FontColorTop = Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32((string)_characterKeyDict["colorTop"]);
			
		}
		else if((string)_characterKeyDict["colorstyle"] == "gradient"){
			playername.FillColorStyle =  EasyFontTextMesh.FILL_COLOR_STYLE.gradient;
			
			playername.FontColorTop = Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32((string)_characterKeyDict["colorTop"]);
			
			playername.FontColorBottom = Singleton<HBMonoDevelopSingleton>.Instance.ParseColor32((string)_characterKeyDict["colorButtom"]);
			
		}
	}
	
	/// <summary>
	/// Uses the button collider's enabled state as the current UI state. When ready and disabled,
	/// the button is enabled and the sound plays; when not ready and enabled, it is disabled. Both
	/// type branches behave the same.
	/// </summary>
	void OnSwitchingSpecialAttack()
	{
		if(isSpecialattackReady)
		{
			if(gameplayUiClass.specialAttackType ==  HBGameplayUIController.SpecialAttackType.MaceAttack)
			{
				if(gameplayUiClass.ui_specialAttack.transform.parent.collider.enabled == false){
					gameplayUiClass.SpecialAttackReady(true);
					
					HBGameplaySoundController.instance.PlaySpecialAvailableSound(gameplayUiClass.audiosource);
				}
			}
			else
			{
				if(gameplayUiClass.ui_specialAttack.transform.parent.collider.enabled == false){
					gameplayUiClass.SpecialAttackReady(true);
					HBGameplaySoundController.instance.PlaySpecialAvailableSound(gameplayUiClass.audiosource);
				}
			}
		}
		else
		{
			if(gameplayUiClass.specialAttackType ==  HBGameplayUIController.SpecialAttackType.MaceAttack)
			{
				if(gameplayUiClass.ui_specialAttack.transform.parent.collider.enabled == true){
					gameplayUiClass.SpecialAttackReady(false);
				}
			}
			else
			{
				if(gameplayUiClass.ui_specialAttack.transform.parent.collider.enabled == true){
					gameplayUiClass.SpecialAttackReady(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Hides the key-number badge while a switch is in progress.
	/// </summary>
	public void PlayerIsSwitching()
	{
		keyNumber.SetActive(false);	
	}
}
