/*
 * Drives the in-battle HUD: score text, combo counter, special-attack state, pause and sound
 * toggles, end-of-battle handling, and the four character-switch buttons. Start assigns player
 * characters to the switch buttons, restores score and time after a restart, and places the UI.
 * Update routes the Escape key, the 1 to 4 number keys and the combo timer. A character switch is
 * a chain of iTween callbacks that swaps two buttons' places and sizes, then updates
 * playerInControl. When a battle ends, the final score is computed, kept in PlayerPrefs as a
 * per-level best, and may be posted to the server before the next scene loads.
 */
using UnityEngine;
using System.Collections;

public class HBGameplayUIController : MonoBehaviour {
	public EasyFontTextMesh scoresText;
	public EasyFontTextMesh combo_ValueText;
	
	public EasyFontTextMesh versionString;

	public Transform camera_gameplayUi;
	public Transform camera_background;
	
	public GameObject uI_SwitchWarning;
	public GameObject uI_SwitchWarningMask; 
	
	public GameObject uI_HeroJoinsPopup;
	public GameObject uI_HeroJoinsPopupMask; 
	
	public GameObject uI_PauseItemsWeb;
	public GameObject uI_PauseItemsMobile;
	public GameObject uI_TouchController;

	public GameObject uI_BattleLost;
	public GameObject uI_BattleWon;

	public GameObject uI_ScoreFrame;
	public GameObject playerInControl;

	public GameObject specialattack_meshDesktop;
	public GameObject specialattack_meshMobile;

	public GameObject specialattack_swordSlashDesktop;
	public GameObject specialattack_swordSlashMobile;

	public GameObject specialattack_arrowDesktop;
	public GameObject specialattack_arrowMobile;

	public GameObject specialattack_BardMashDesktop;
	public GameObject specialattack_BardMashMobile;

	public SpriteRenderer specialattack_glowEffects;
	public GameObject combo_FrameButton;
	
	public tk2dUIProgressBar arrowStrikeBarDesktop;
	public tk2dUIProgressBar arrowStrikeBarMobile;
	public tk2dSprite ui_specialAttack;

	/// <summary>
	/// Four slots. Index 0 starts as the controlled helper, 1 and 2 hold the other helpers, and 3
	/// holds the hero, which stays hidden until the hero joins.
	/// </summary>
	public tk2dUIItem[] playerSwitchButton;
	public tk2dUIToggleButton switchFullscreen;
	
	public float specialAttack;
	public tk2dUIToggleButton soundToggleButton;
	
	public HBOnPauseMenu onPauseMenu;
	public HBTutorial tutorialContols;
	
	public EasyJoystick joystickScript;

	public enum SpecialAttackType
	{
		ArrowStrikeAttack,
		MaceAttack
	}
	
	public float swipeScaleSpeed = 10f;
	public float swipeMoveSpeed = 50f;
	
	public Animator combo_AnimatoreBtn;
	
	/// <summary>
	/// Set from outside and read once by CheckForComboAttack, which clears it.
	/// </summary>
	public bool isGotHit;
	
	/// <summary>
	/// Consecutive enemy hits. It is shown only once it reaches 2 and is reset to 0 by a miss or by
	/// 3 seconds without a hit.
	/// </summary>
	private int combo_hitCount = 0;
	/// <summary>
	/// combo_TimeCount is the time since the last hit, checked against 3 seconds.
	/// combo_StartTimeCount is the time since the second hit, used to delay the fade of a combo
	/// that has just begun.
	/// </summary>
	private float combo_StartTimeCount, combo_TimeCount;
	public float battleLossWaitingTime = 3f;
	int totalScores;

	bool doComboTimerOn;
	bool combo_IsStart;

	/// <summary>
	/// True while a switch animation chain is running. It blocks a second switch until
	/// SwitchComplete clears it.
	/// </summary>
	bool isSwiping;
	
	public SpecialAttackType specialAttackType = SpecialAttackType.MaceAttack;
	
	/// <summary>
	/// Captured in Start, so switching back from windowed mode restores the screen's native size.
	/// </summary>
	Resolution fullScreenResolution;

	public int GetComboHit
	{
		get{return combo_hitCount;}
	}
	
	/// <summary>
	/// Par time in seconds for the time bonus. SaveScoreInLocal overwrites it for each known level.
	/// </summary>
	float maxTotalTime = 300f;
	
	public AudioSource audiosource;
	
	public bool isAndBackbuttonClicked;
	
	void Awake()
	{
		// The version label is looked up by hierarchy path. If the path does not exist,
		// versionString keeps whatever was assigned in the inspector.
		GameObject versionText = GameObject.Find("/HBUI/Gameplay/Anchor (LowerLeft)/Version");
		if (versionText != null)
		{
			versionString = versionText.GetComponent<EasyFontTextMesh> ();
			versionString.Text = "v" + Singleton<HBMonoDevelopSingleton>.Instance.gameVersionString;
		}
	}
	// Use this for initialization
	void Start () {
		audiosource = GetComponent<AudioSource>();
		fullScreenResolution = Screen.currentResolution;
		SetPlayerToButton();
		// Coming from the loading scene, the gameplay UI camera is parked at (-1000, -1000) and
		// only the background camera shows. Otherwise music starts, the UI camera is centred and
		// play is allowed at once.
		if (Singleton<HBMonoDevelopSingleton>.Instance.isPreviousLoadingScene)
		{
			camera_background.gameObject.SetActive(true);
			camera_gameplayUi.transform.SetLocalPositionX(-1000f);
			camera_gameplayUi.transform.SetLocalPositionY(-1000f);
			Singleton<HBMonoDevelopSingleton>.Instance.sceneToLoad = string.Empty;
			Singleton<HBMonoDevelopSingleton>.Instance.isPreviousLoadingScene = false;
		}else
		{
			HBGameplaySoundController.instance.PlayBackgroundGameplaySound();
			camera_gameplayUi.transform.SetLocalPositionX(0f);
			camera_gameplayUi.transform.SetLocalPositionY(0f);
			Singleton<HBMonoDevelopSingleton>.Instance.canGamestart = true;
		}

		// After RestartLevel, the played time and score saved in the singleton are copied back, so
		// a retry carries on from the earlier attempt instead of starting at zero.
		if(Singleton<HBMonoDevelopSingleton>.Instance.isGameRestarted)
		{
			HBScoreManager.instance.totalTimePlayed = Singleton<HBMonoDevelopSingleton>.Instance.totalTimePlayed;
			HBScoreManager.instance.ScoreAfterAttemptMade(Singleton<HBMonoDevelopSingleton>.Instance.overallscore);
			UpdateScore(Singleton<HBMonoDevelopSingleton>.Instance.overallscore);
		}
		// Registers this controller with the battle manager, which can then report hits and game
		// over back to it.
		HBBattleManager.instance.gameplayUiController = this;
		onPauseMenu.gameObject.SetActive(false);
		
		combo_ValueText.Text = "0";
		HBUISettings();
	}
	
	void HBUISettings()
	{
		AllignCharacterSwitchUI();
		
		uI_ScoreFrame.transform.localScale = Vector3.one;
		uI_ScoreFrame.transform.SetLocalPositionY(-33.3f);
		
		uI_PauseItemsWeb.SetActive(false);
		uI_PauseItemsMobile.SetActive(true);
		
		uI_TouchController.SetActive(true);

		uI_BattleLost.SetActive(false);
		uI_BattleWon.SetActive(false);
	}
	
	/// <summary>
	/// Puts button 0 at full scale as the active slot and the others at 0.6, the same scale a
	/// switch shrinks the previous button to. Positions are fixed local coordinates.
	/// </summary>
	void AllignCharacterSwitchUI()
	{
		playerSwitchButton[0].transform.localScale = Vector3.one;
		playerSwitchButton[0].transform.localPosition = new Vector3(95.7f, -81.9f, 53f);

		playerSwitchButton[1].transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		playerSwitchButton[1].transform.localPosition = new Vector3(181.72f, -167.77f, 60f);
		
		playerSwitchButton[2].transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		playerSwitchButton[2].transform.localPosition = new Vector3(92.2f, -204.2f, 60f);
		
		playerSwitchButton[3].transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		playerSwitchButton[3].transform.localPosition = new Vector3(216.9f, -80.7f, 60f);
		
		uI_SwitchWarning.transform.localScale = Vector3.one;
		uI_SwitchWarning.transform.localPosition = new Vector3(-17.9f, -167.9f, 70f);
		
		uI_SwitchWarningMask.transform.localPosition = new Vector3(-14.1f, -151.3f, 70f);
		
		uI_HeroJoinsPopup.transform.localScale = Vector3.one;
		uI_HeroJoinsPopup.transform.localPosition = new Vector3(-79f, -80.56f, 55f);
		
		uI_HeroJoinsPopupMask.transform.localPosition = new Vector3(-147f, -80.56f, 58f);
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if(Singleton<HBMonoDevelopSingleton>.Instance.canGamestart)
			{
				// Only the first Escape press is acted on. The public flag has to be cleared
				// before another press takes effect.
				if(isAndBackbuttonClicked)
				{
					return;
				}
				isAndBackbuttonClicked = true;
				if(onPauseMenu.gameObject.activeInHierarchy)
					onPauseMenu.OnClickResumButton();
				else
					OnClickPauseButton();
			}
		}
		// Alpha1 to Alpha4 are consecutive KeyCode values, so this loop checks exactly four keys.
		// Each key is matched against the keyCode set on each button's indicator.
		for(KeyCode key = KeyCode.Alpha1; key <= KeyCode.Alpha4; key++)
			if(Input.GetKeyDown(key))
				OnClickPlayerSwitchButton(key);
		OnUpdateCheckComboTimer();
	}
	
	/// <summary>
	/// When the app goes to the background during play, it opens the pause menu so play does not go
	/// on unseen.
	/// </summary>
	void OnApplicationPause(bool _isPaused)
	{
		if(_isPaused)
		{
			print ("paused");
			if(Singleton<HBMonoDevelopSingleton>.Instance.canGamestart)
			{
				OnClickPauseButton();
			}
		}
		else
		{
			print ("resumed");
		}
	}

	/// <summary>
	/// "n0" adds group separators and no decimals. Strings longer than 7 characters make the font 2
	/// units bigger per extra character. For example, 1234567 gives "1,234,567" (9 characters with
	/// a comma separator), so the size is 25 + 2*2 = 29.
	/// </summary>
	public void UpdateScore (int totalscores) {
		string scoreString = totalscores.ToString("n0");
		float initalSize = 25f;
		float textSize = initalSize;
		if(scoreString.Length>7)
		{
			int occurence = scoreString.Length - 7;
			textSize = initalSize + (occurence*2);
		}
		scoresText.Size  = textSize;
		scoresText.Text = scoreString;
	}

	void OnClickPlayerSwitchButton(KeyCode _keyCode)
	{
		foreach(tk2dUIItem playerButtons in playerSwitchButton)
		{
			if(playerButtons.GetComponent<HBPlayerIndicator>().keyCode == _keyCode)
			{
				OnClickSwitchAvatar(playerButtons);
			}
		}
	}

	public void GameplayScores(int addscore)
	{
	}
	
	bool isSwitchingCharacterLocked;
	
	/// <summary>
	/// While locked, OnClickSwitchAvatar ignores every switch request, from clicks and keys alike.
	/// </summary>
	public void LockSwitchingMode(bool _isLock)
	{
		isSwitchingCharacterLocked = _isLock;
	}
	
	public void GameOver(bool _isBattleWon)
	{
		// On a win, the wait is 40% of the victory clip's length; a 5 s clip gives 5 - 3 = 2 s. On
		// a loss, the first loss ever waits 4 s and stores battleLossWaitingTime in PlayerPrefs,
		// and later losses wait for that stored value.
		float wait = 3f;
		if(_isBattleWon)
		{
			uI_BattleWon.SetActive(true);
			wait = HBGameplaySoundController.instance.battleEndVictory.length - (HBGameplaySoundController.instance.battleEndVictory.length*0.6f);
		}else
		{
			StartCoroutine(BattleLostWaitForSeconds());
			if(PlayerPrefs.HasKey("BattleLossWaitTime"))
			{
				wait = PlayerPrefs.GetFloat("BattleLossWaitTime");
			}else
			{	
				wait = 4f;
				PlayerPrefs.SetFloat("BattleLossWaitTime", battleLossWaitingTime);
			}
		}
		StartCoroutine(BattleCompleteWaitForSeconds(_isBattleWon, wait));
	}
	
	/// <summary>
	/// Shows the defeat banner 1.5 s after the loss, independently of the longer wait before the
	/// restart.
	/// </summary>
	IEnumerator BattleLostWaitForSeconds()
	{
		yield return new WaitForSeconds(1.5f);
		uI_BattleLost.SetActive(true);
	}
	
	/// <summary>
	/// Sets the flags that make Start restore the score and time on the reloaded scene, then
	/// reloads the current scene.
	/// </summary>
	void RestartLevel()
	{
		Singleton<HBMonoDevelopSingleton>.Instance.isCheckPointSaveNeedToBeReset = false;
		Singleton<HBMonoDevelopSingleton>.Instance.isGameRestarted = true;
		Singleton<HBMonoDevelopSingleton>.Instance.isBonusCoinCollected = false;
		Application.LoadLevel(Application.loadedLevelName);
	}
	
	IEnumerator BattleCompleteWaitForSeconds(bool _isBattleWon, float _waitTime)
	{
		yield return new WaitForSeconds(_waitTime);
		if(_isBattleWon)
		{
			// Adds up current and maximum health over all four button players, including the hero,
			// so each button's indicator must reference a player with HBGenericPlayerHealth.
			float lefthealth = 0;
			float totalhealth = 0;
			foreach(tk2dUIItem _player in playerSwitchButton)
			{
				Transform _mainplayer = _player.GetComponent<HBPlayerIndicator>().player;
				lefthealth += _mainplayer.GetComponent<HBGenericPlayerHealth>().totalHealth;
				totalhealth += _mainplayer.GetComponent<HBGenericPlayerHealth>().totalHealthOfPlayer;
			}
			// Maps the scene name to a level label for the analytics event. Scenes with other
			// names send the event with no "Level" entry.
			System.Collections.Generic.Dictionary<string, string> flurryEventDict = new System.Collections.Generic.Dictionary<string, string>();
			if(Application.loadedLevelName == "DwarfLevel")
			{
				flurryEventDict.Add("Level", "Dwarves");
			}else if(Application.loadedLevelName == "ElfLevel")
			{
				flurryEventDict.Add("Level", "Elves");
			}else if(Application.loadedLevelName == "HumanLevel")
			{
				flurryEventDict.Add("Level", "Humans");
			}else if(Application.loadedLevelName == "OrcLevel")
			{
				flurryEventDict.Add("Level", "Orcs");
			}
			
			HBFlurryManager.Instance.LogEvent("LevelWon_Victory", flurryEventDict, false);
			Singleton<HBMonoDevelopSingleton>.Instance.isGameRestarted = false;
			Singleton<HBMonoDevelopSingleton>.Instance.remainingHealth = lefthealth;
			Singleton<HBMonoDevelopSingleton>.Instance.actualTotalHealth = totalhealth;
			Singleton<HBMonoDevelopSingleton>.Instance.totalTimePlayed = HBScoreManager.instance.totalTimePlayed;
			Application.LoadLevel("LevelComplete");
			// Application.LoadLevel takes effect at the end of the frame, so loadedLevelName here
			// still names the battle just won. SaveScoreInLocal depends on this value.
			Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed = Application.loadedLevelName;
			SaveScoreInLocal();
		}else
		{
			RestartLevel();
		}
	}
	
	/// <summary>
	/// Final score = overall score + 100 per whole percent of health left + 100 per whole second
	/// under par. For example, 5000 points, 60 of 200 health (30%), and 200 s played on DwarfLevel
	/// (par 285) gives 5000 + 3000 + 8500 = 16500.
	/// </summary>
	void SaveScoreInLocal()
	{
		if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == "ElfLevel")
		{
			maxTotalTime = 300f;
		}else if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == "DwarfLevel")
		{
			maxTotalTime = 285f;
		}else if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == "HumanLevel")
		{
			maxTotalTime = 300f;
		}else if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == "OrcLevel")
		{
			maxTotalTime = 300f;
		}
		int previousHighScore = 0;
		int totalScore = Singleton<HBMonoDevelopSingleton>.Instance.overallscore;
		
		float remainingHealth = Singleton<HBMonoDevelopSingleton>.Instance.remainingHealth;
		float actualTotalHealth = Singleton<HBMonoDevelopSingleton>.Instance.actualTotalHealth;
		int remaingingHealthPercentage = Mathf.FloorToInt((remainingHealth/actualTotalHealth) * 100);
		totalScore += remaingingHealthPercentage * 100;
		
		// Finishing over par adds no time bonus. The bonus is never negative.
		if(Singleton<HBMonoDevelopSingleton>.Instance.totalTimePlayed <= maxTotalTime)
		{
			int timeLeft = Mathf.FloorToInt(maxTotalTime - Singleton<HBMonoDevelopSingleton>.Instance.totalTimePlayed);
			totalScore += (timeLeft * 100);
		}
		
		Singleton<HBMonoDevelopSingleton>.Instance.finalscore = totalScore;
		
		// Writes the per-level best only when it is beaten. previousHighScore stays 0 if no best
		// is saved yet and is passed on for the results screen.
		if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == "DwarfLevel")
		{
			if(PlayerPrefs.HasKey("DwarvesScore"))
			{
				previousHighScore = PlayerPrefs.GetInt("DwarvesScore");
			}
			if(previousHighScore < totalScore)
			{
				PlayerPrefs.SetInt("DwarvesScore", totalScore);
			}
		}
		else if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == "ElfLevel")
		{
			if(PlayerPrefs.HasKey("ElvesScore"))
			{
				previousHighScore = PlayerPrefs.GetInt("ElvesScore");
			}
			if(previousHighScore < totalScore)
			{
				PlayerPrefs.SetInt("ElvesScore", totalScore);
			}
		}
		else if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == "HumanLevel")
		{
			if(PlayerPrefs.HasKey("HumansScore"))
			{
				previousHighScore = PlayerPrefs.GetInt("HumansScore");
			}
			if(previousHighScore < totalScore)
			{
				PlayerPrefs.SetInt("HumansScore", totalScore);
			}
		}
		else if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == "OrcLevel")
		{
			if(PlayerPrefs.HasKey("OrcsScore"))
			{
				previousHighScore = PlayerPrefs.GetInt("OrcsScore");
			}
			if(previousHighScore < totalScore)
			{
				PlayerPrefs.SetInt("OrcsScore", totalScore);
			}
		}
		
		Singleton<HBMonoDevelopSingleton>.Instance.previousScore = previousHighScore;
		
		// Posting needs an access token and a location other than "ch". Each of the four levels is
		// posted under its own numeric ID.
		if(Singleton<HBSocialManagerSingleton>.Instance.location != "ch" && Singleton<HBSocialManagerSingleton>.Instance.IsAccessTokenAvailable())
		{
			if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == "ElfLevel")
			{
				Singleton<HBSocialManagerSingleton>.Instance.PostScoreToServerForLevelID(3, (Singleton<HBMonoDevelopSingleton>.Instance.finalscore));
			}else if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == "DwarfLevel")
			{
				Singleton<HBSocialManagerSingleton>.Instance.PostScoreToServerForLevelID(4, (Singleton<HBMonoDevelopSingleton>.Instance.finalscore));
			}else if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == "HumanLevel")
			{
				Singleton<HBSocialManagerSingleton>.Instance.PostScoreToServerForLevelID(1, (Singleton<HBMonoDevelopSingleton>.Instance.finalscore));
			}else if(Singleton<HBMonoDevelopSingleton>.Instance.scenePreviouslyPlayed == "OrcLevel")
			{
				Singleton<HBSocialManagerSingleton>.Instance.PostScoreToServerForLevelID(2, (Singleton<HBMonoDevelopSingleton>.Instance.finalscore));
			}
		}
	}

	/// <summary>
	/// Switching is refused while switching is locked, and for the hero button before the hero has
	/// entered the scene. The analytics event and the tutorial call run even when a switch
	/// animation is already in progress.
	/// </summary>
	void OnClickSwitchAvatar(tk2dUIItem switchButton)
	{
		if(isSwitchingCharacterLocked)
		{
			return;
		}
		if(switchButton.transform.GetComponent<HBPlayerIndicator>().player == HBPlayerManager.instance.heroCharecter && !HBPlayerManager.instance.heroEnteredTheGameScene)
		{
			return;
		}
		
		HBFlurryManager.Instance.LogEvent("Play_SwitchCharacter", false);
		tutorialContols.SwitchYourArmyScreenBackFromSwitch();
		
		if(switchButton.transform.GetComponent<HBPlayerIndicator>().player != null)
		{
			// The switch runs two tweens at once. The current button shrinks to 0.6 and is then
			// moved to the clicked button's old spot. The clicked button moves to the current
			// button's position and then grows to full size. Gameplay control moves to the new
			// player right away, before the animation finishes.
			if(!isSwiping && switchButton.gameObject != playerInControl)
			{
				isSwiping = true;
				
				Vector3 endPoint = new Vector3(0.6f, 0.6f, 0.6f), playerPosition = playerInControl.transform.position;
				Hashtable table = new Hashtable();
				table["scale"] = endPoint;
				// iTween's "time" is a duration in seconds, so swipeScaleSpeed is how long the
				// scale takes. The move tweens use "speed" in units per second.
				table["time"] = swipeScaleSpeed;
				table["easetype"] = iTween.EaseType.linear;
				table["oncomplete"] = "SwitchScaledInComplete";
				table["oncompletetarget"] = this.gameObject;
				table["oncompleteparams"] = switchButton.transform.localPosition;
				
				Hashtable moveHelper = new Hashtable();
				moveHelper["position"] = playerPosition;
				table["islocal"]= true;
				moveHelper["speed"] = swipeMoveSpeed;
				moveHelper["easetype"] = iTween.EaseType.easeInSine;
				moveHelper["oncomplete"] = "OnSwitchComplete";
				moveHelper["oncompletetarget"] = this.gameObject;
				moveHelper["oncompleteparams"]= switchButton.gameObject;
				
				iTween.ScaleTo(playerInControl, table);
				iTween.MoveTo(switchButton.gameObject, moveHelper);
				
				switchButton.gameObject.GetComponent<HBPlayerIndicator>().PlayerIsSwitching();
				HBPlayerManager.instance.SwitchtoUserControlledPlayer(switchButton.gameObject.GetComponent<HBPlayerIndicator>().player);
			}
		}
	}

	/// <summary>
	/// Second step for the old button: once it has shrunk, it travels to the local position the
	/// clicked button had when the switch started.
	/// </summary>
	void SwitchScaledInComplete(Vector3 helperPosition)
	{
		Hashtable moveHelper = new Hashtable();
		moveHelper["position"] = helperPosition;
		moveHelper["islocal"]= true;
		moveHelper["speed"] = swipeMoveSpeed;
		moveHelper["easetype"] = iTween.EaseType.easeInSine;

		iTween.MoveTo(playerInControl, moveHelper);
	}

	/// <summary>
	/// Second step for the new button: once it reaches the active spot, it scales back to full
	/// size. SwitchComplete then finishes the swap.
	/// </summary>
	void OnSwitchComplete (GameObject helper)
	{
		Vector3 endPoint = Vector3.one;
		Hashtable table = new Hashtable();
		table["scale"] = endPoint;
		table["time"] = swipeScaleSpeed;
		table["easetype"] = iTween.EaseType.linear;
		table["oncomplete"] = "SwitchComplete";
		table["oncompletetarget"] = this.gameObject;
		table["oncompleteparams"] = helper;
		iTween.ScaleTo(helper, table);
	}

	/// <summary>
	/// Last step of the chain. The new button becomes playerInControl, both indicators are told
	/// which player is active, the old player's health regeneration is triggered, and only the
	/// inactive player's health sprite is shown. Clearing isSwiping here allows the next switch.
	/// </summary>
	void SwitchComplete(GameObject helper)
	{
		GameObject previousPlayer = playerInControl;
		playerInControl = helper;
		playerInControl.GetComponent<HBPlayerIndicator>().PlayerSwitched(playerInControl.transform);
		previousPlayer.GetComponent<HBPlayerIndicator>().PlayerSwitched(playerInControl.transform);
		previousPlayer.GetComponent<HBPlayerIndicator>().HealthGenerationPoint();
		playerInControl.GetComponent<HBPlayerIndicator>().EnableHealthSprite(false);
		previousPlayer.GetComponent<HBPlayerIndicator>().EnableHealthSprite(true);
		isSwiping = false;
	}

	/// <summary>
	/// Helpers are assigned by the digit in their player name. The first match wins, so "3" is
	/// checked before "2" and "1". The helper containing "3" goes to button 0 and becomes the
	/// controlled player. At the end, every indicator is told the current player.
	/// </summary>
	public void SetPlayerToButton()
	{
		if(HBPlayerManager.instance.heroCharecter)
		{
			playerSwitchButton[3].transform.GetComponent<HBPlayerIndicator>().isMainPlayer = true;
			playerSwitchButton[3].transform.GetComponent<HBPlayerIndicator>().player = HBPlayerManager.instance.heroCharecter;
			// The hero is deactivated here and appears only through MainCharacterJoined.
			HBPlayerManager.instance.heroCharecter.gameObject.SetActive(false);
		}
		foreach(Transform charPlayer in HBPlayerManager.instance.helperPlayerGroup)
		{
			string characterName = charPlayer.GetComponent<HBPlayerSwitchController>().playername;
			if(characterName.Contains ("3"))
			{
				playerSwitchButton[0].transform.GetComponent<HBPlayerIndicator>().player = charPlayer;
				playerSwitchButton[0].gameObject.SetActive(true);
				playerInControl = playerSwitchButton[0].gameObject;
				playerSwitchButton[0].GetComponent<HBPlayerIndicator>().EnableHealthSprite(false);
			}else if (characterName.Contains ("2"))
			{
				playerSwitchButton[1].transform.GetComponent<HBPlayerIndicator>().player = charPlayer;
				playerSwitchButton[1].gameObject.SetActive(true);
			}else if (characterName.Contains ("1"))
			{
				playerSwitchButton[2].transform.GetComponent<HBPlayerIndicator>().player = charPlayer;
				playerSwitchButton[2].gameObject.SetActive(true);
			}
		}
		foreach(tk2dUIItem charButton in playerSwitchButton)
		{
			charButton.transform.GetComponent<HBPlayerIndicator>().PlayerSwitched(playerInControl.transform);
		}
	}

	/// <summary>
	/// Shows the hero button and switches to it at once. The tutorial popup is skipped after a
	/// restart and otherwise waits for the switch animation to finish.
	/// </summary>
	public void MainCharacterJoined(Transform player)
	{
		playerSwitchButton[3].gameObject.SetActive(true);
		OnClickSwitchAvatar(playerSwitchButton[3]);
		if(!Singleton<HBMonoDevelopSingleton>.Instance.isGameRestarted)
		{
			StartCoroutine(WaitForSwitchingButton());
		}
	}

	/// <summary>
	/// Checks every frame until SwitchComplete clears isSwiping.
	/// </summary>
	IEnumerator WaitForSwitchingButton()
	{
		while(isSwiping == true)
		{
			yield return null;
		}
		tutorialContols.PopUpScreen(HBTutorial.TutorialControlScreen.HeroHasJoined);
	}

	/// <summary>
	/// _value is a percentage. For example, 45 becomes 0.45 on the controlled player's indicator.
	/// After game over, updates are ignored.
	/// </summary>
	public void FillSpecialAttackProgress(int _value)
	{
		if(Singleton<HBMonoDevelopSingleton>.Instance.isGameOver)
		{
			return;
		}
		playerInControl.GetComponent<HBPlayerIndicator>().SpecialAttackProgress(_value/100f);
	}

	/// <summary>
	/// Fades the glow alpha from 1 to 0 and then deactivates it. ignoretimescale lets the fade run
	/// even while Time.timeScale is 0.
	/// </summary>
	public void SpecialAttackEnd()
	{
		HBArrowHandler.ToggleArrowVisibility(true);
		Hashtable table = new Hashtable ();
		table["from"] = 1;
		table["to"] = 0;
		table["speed"] = glowEffectsFadeSpeed;
		table["onupdate"] = "SpecialAttackCameraGlowAlpha";
		table["onupdatetarget"] = this.gameObject;
		table["oncomplete"] = "OnCompleteSpecialAttackEnd";
		table["oncompletetarget"] = this.gameObject;
		table["ignoretimescale"] = true;
		iTween.ValueTo(specialattack_glowEffects.gameObject, table);
	}

	void SpecialAttackCameraGlowAlpha(float value)
	{
		specialattack_glowEffects.SetSpriteRendererColorAlpha(value);
	}

	void OnCompleteSpecialAttackEnd()
	{
		specialattack_glowEffects.gameObject.SetActive(false);
	}
	
	public float glowEffectsFadeSpeed = 0.5f;

	/// <summary>
	/// The parent's collider is enabled only when ready, so the special-attack button takes clicks
	/// only then. The sprite shows the same state.
	/// </summary>
	public void SpecialAttackReady(bool _isReady)
	{
		if(_isReady)
		{
			ui_specialAttack.SetSprite("specialActive");
			ui_specialAttack.transform.parent.collider.enabled = true;
		}
		else
		{
			ui_specialAttack.SetSprite("specialDeactive");
			ui_specialAttack.transform.parent.collider.enabled = false;
		}
	}

	void OnClickRestartButton()
	{
		Application.LoadLevel(Application.loadedLevelName);
	}

	// ------------------------- start onPauseMenu ------------------------------
	void OnClickPauseButton()
	{
		Debug.Log("Pause button clicked");
		if(HBPlayerManager.instance.mainPlayerCharecter.GetComponent<HBGenericPlayerController>().isGotKilled == true) return;
		HBArrowHandler.ToggleArrowVisibility(false);
		joystickScript.isActivated = false;
		Time.timeScale = 0.0f;
		onPauseMenu.gameObject.SetActive(true);
		HBFlurryManager.Instance.LogEvent("Play_Pause", false);
	}

	bool ismute;
	
	/// <summary>
	/// The toggle's on state means muted. Muting is applied 0.1 s later through Invoke. The click
	/// sound plays only when sound is being turned back on.
	/// </summary>
	void OnClickSoundButton(tk2dUIToggleButton buttonState)
	{
		Debug.Log("Sound Button clicked");
		ismute = buttonState.IsOn;
		Invoke("MuteAfetFewSeconds", 0.1f);
		if(!buttonState.IsOn)
		{
			HBGameplaySoundController.instance.PlayButtonClickSound();
		}
	}
	
	void MuteAfetFewSeconds()
	{
		Singleton<HBMonoDevelopSingleton>.Instance.SoundSettingMute(ismute);
		HBGameplaySoundController.instance.audiosource.mute = ismute;
	}

	/// <summary>
	/// Toggles between a 953x535 window and the full-screen resolution captured in Start.
	/// </summary>
	void OnClickSwitchScreenButton(tk2dUIToggleButton buttonState)
	{
		Debug.Log("Switch Screen Size Button Click");
		if(Screen.fullScreen)
			Screen.SetResolution(953, 535, false);
		else 
			Screen.SetResolution(fullScreenResolution.width, fullScreenResolution.height, true);
	}

	/// <summary>
	/// Consumes isGotHit: a pending hit counts toward the combo, and no hit breaks it.
	/// </summary>
	public void CheckForComboAttack()
	{
		if(isGotHit)
		{
			isGotHit = false;
			ComboAttackGotHit(true);
		}else
		{
			ComboAttackGotHit(false);
		}
	}

	/// <summary>
	/// Ends the combo 3 s after the last hit. When no timer is running and the counter frame is
	/// still at full scale, a fade is started.
	/// </summary>
	void OnUpdateCheckComboTimer()
	{
		if(doComboTimerOn)
		{
			combo_TimeCount += Time.deltaTime;
			if(combo_TimeCount >= 3f)
			{
				doComboTimerOn = false;
				combo_TimeCount = 0f;
				ComboAttackGotHit(false);
			}
		}else if(combo_TimeCount == 0f && combo_FrameButton.transform.localScale == Vector3.one)
		{
			StartCoroutine (FadeOutAfterSeconds());
		}
		if(combo_IsStart)
		{
			combo_StartTimeCount += Time.deltaTime;
		}
	}

	/// <summary>
	/// The first hit only starts the timer. The second hit shows the counter and starts
	/// combo_StartTimeCount. The third and later hits stop that count. A miss resets the count and
	/// hides the frame, and does nothing if there was no combo.
	/// </summary>
	public void ComboAttackGotHit(bool _isHitToEnemy)
	{
		if(_isHitToEnemy)
		{
			combo_hitCount++;
			doComboTimerOn = true;
			combo_TimeCount = 0f;
			if(combo_hitCount == 1)
			{
				return;
			}else if(combo_hitCount == 2 )
			{
				combo_IsStart = true;
				combo_StartTimeCount = 0f;
			}else if(combo_hitCount >= 2)
			{
				combo_IsStart = false;
			}
		}
		else
		{
			if(combo_hitCount == 0)
			{
				return;
			}
			combo_hitCount = 0;
		}
		
		
		
		// A count of 0 or 1 fades the frame unless it is already at zero scale. Higher counts
		// update the number and pulse the scale animation.
		if(combo_hitCount <= 1)
		{
			if(combo_FrameButton.transform.localScale != Vector3.zero)
			{
				StartCoroutine (FadeOutAfterSeconds());
			}
		}else
		{
			combo_ValueText.Text = combo_hitCount.ToString();
			combo_AnimatoreBtn.SetBool("ScaleComboBtn", true);
			StartCoroutine(DisableAnimatorAfterSeconds("ScaleComboBtn"));
		}
	}
	
	/// <summary>
	/// A combo that started less than 1.5 s ago waits 1 s before fading, so a short combo is still
	/// seen. Otherwise it fades at once.
	/// </summary>
	IEnumerator FadeOutAfterSeconds()
	{
		float waitTime = 0f;
		
		if(combo_IsStart && combo_StartTimeCount < 1.5f)
		{
			waitTime = 1f;
		}
		else waitTime = 0f;
		
		yield return new WaitForSeconds(waitTime);
		combo_AnimatoreBtn.SetBool("ScaleComboBtnFade", true);
		StartCoroutine(DisableAnimatorAfterSeconds("ScaleComboBtnFade"));
	}
	
	/// <summary>
	/// Turns the animator bool back off after 0.15 s, so each SetBool(true) plays as a single pulse
	/// and can fire again.
	/// </summary>
	IEnumerator DisableAnimatorAfterSeconds(string _animState)
	{
		yield return new WaitForSeconds(0.15f);
		combo_AnimatoreBtn.SetBool(_animState, false);
	}
}
