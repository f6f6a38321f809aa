// The host's part: builds the scenes that the scripts load, wired as the scene files of the game would wire them.
// Art and sound are blank placeholders. Shared with the tests.
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each builder makes one scene's objects and fills the script fields that the scene would set; the
/// scripts then reach one another through these fields and through static instances set in Awake.
/// </summary>
public static class Scenes
{
	// Empties the world, starts a game server stand-in on 127.0.0.1, points the game at it and loads the level.
	public static void Start (string levelName)
	{
		// Each call starts a new server with empty users and scores on its own free port, and the
		// game is pointed only at this newest one.
		GameServer server = GameServer.Start ();
		Host.Reset ();
		// The four battle levels share Battle, which tells them apart only by
		// Application.loadedLevelName; any name it does not know is built with the orc names.
		foreach (string level in new[] { "HumanLevel", "OrcLevel", "ElfLevel", "DwarfLevel" })
			Host.Register (level, Battle);
		Host.Register ("LevelComplete", LevelComplete);
		// Set after Host.Reset empties the world; Instance finds or creates the
		// HBSocialManagerSingleton, and one it creates is kept across level loads.
		Singleton<HBSocialManagerSingleton>.Instance.ServerBaseURL = server.Url;
		Host.Load (levelName);
	}

	/// <summary>
	/// A null parent makes a root object; active false builds the object hidden, as parts that the
	/// scripts show later.
	/// </summary>
	static GameObject Make (string name, Transform parent, bool active = true)
	{
		GameObject go = new GameObject (name);
		go.transform.parent = parent;
		go.SetActive (active);
		return go;
	}

	static T Add<T> (string name, Transform parent, bool active = true) where T : Component
	{
		return Make (name, parent, active).AddComponent<T> ();
	}

	/// <summary>
	/// Also adds a MeshRenderer, so the part has a renderer that can be switched and that Show
	/// lists as on or off.
	/// </summary>
	static T Rendered<T> (string name, Transform parent) where T : Component
	{
		T c = Add<T> (name, parent);
		c.gameObject.AddComponent<MeshRenderer> ();
		return c;
	}

	/// <summary>
	/// The item sends the method name to target when clicked; the name is only a string, so a
	/// misspelt one is not caught here.
	/// </summary>
	static T Button<T> (string name, Transform parent, GameObject target, string method) where T : tk2dUIItem
	{
		T item = Add<T> (name, parent);
		item.sendMessageTarget = target;
		item.SendMessageOnClickMethodName = method;
		return item;
	}

	static void Battle ()
	{
		string level = Application.loadedLevelName;
		// Index 3 is the hero and 0 to 2 the helpers; for HumanLevel the helpers are Soldier3,
		// Soldier2 and Soldier1 and the hero is Bard.
		string[] names = level == "DwarfLevel" ? new[] { "Kili3", "Balin2", "Fili1", "Thorin" }
			: level == "ElfLevel" ? new[] { "Elf3", "Elf2", "Elf1", "Thranduil" }
			: level == "HumanLevel" ? new[] { "Soldier3", "Soldier2", "Soldier1", "Bard" } : new[] { "Orc3", "Orc2", "Orc1", "Blog" };
		// One Managers object carries the player, score and battle managers, whose Awake methods
		// each set their static instance.
		HBPlayerManager players = Add<HBPlayerManager> ("Managers", null);
		players.gameObject.AddComponent<HBScoreManager> ();
		players.gameObject.AddComponent<HBBattleManager> ();
		players.playerMainCamera = Add<HBCameraController> ("Main Camera", null);
		players.helperPlayerGroup = new Transform[3];
		for (int i = 0; i < 4; i++) {
			GameObject character = Make (names [i], null);
			character.AddComponent<Animator> ();
			character.AddComponent<HBGenericPlayerHealth> ();
			character.AddComponent<HBGenericPlayerController> ();
			HBPlayerSwitchController switcher = character.AddComponent<HBPlayerSwitchController> ();
			switcher.playername = names [i];
			switcher.indicator = Make ("Indicator", character.transform, false);
			if (i < 3)
				players.helperPlayerGroup [i] = character.transform;
			else
				players.heroCharecter = character.transform;
		}
		// The first helper is controlled at the start; SwitchtoUserControlledPlayer later replaces
		// it.
		players.mainPlayerCharecter = players.helperPlayerGroup [0];
		Add<HBArrowHandler> ("Enemy Arrow", null);

		HBGameplaySoundController sound = Add<HBGameplaySoundController> ("Sound", null);
		sound.audiosource = sound.gameObject.AddComponent<AudioSource> ();
		// Every public AudioClip field gets a blank mono clip named after the field, 5 * 44100 =
		// 220500 samples at 44100 Hz, that is five seconds, so fields added to the controller
		// later are filled too.
		foreach (FieldInfo clip in typeof(HBGameplaySoundController).GetFields ())
			if (clip.FieldType == typeof(AudioClip))
				clip.SetValue (sound, AudioClip.Create (clip.Name, 5 * 44100, 1, 44100, false));

		Transform ui = Make ("HBUI", null).transform;
		ui.gameObject.AddComponent<Connecter> ();
		HBGameplayUIController hud = Add<HBGameplayUIController> ("Gameplay", ui);
		Transform g = hud.transform;
		hud.gameObject.AddComponent<AudioSource> ();
		// Only ElfLevel gets the arrow strike; the other three levels get the mace attack.
		hud.specialAttackType = level == "ElfLevel" ? HBGameplayUIController.SpecialAttackType.ArrowStrikeAttack : HBGameplayUIController.SpecialAttackType.MaceAttack;
		hud.swipeScaleSpeed = 0.5f;
		Add<EasyFontTextMesh> ("Version", Make ("Anchor (LowerLeft)", g).transform);
		hud.camera_gameplayUi = Make ("Camera Gameplay", ui).transform;
		hud.camera_background = Make ("Camera Background", ui, false).transform;
		hud.scoresText = Add<EasyFontTextMesh> ("Score", g);
		hud.uI_ScoreFrame = Make ("ScoreFrame", g);
		hud.combo_AnimatoreBtn = Add<Animator> ("Combo", g);
		hud.combo_FrameButton = hud.combo_AnimatoreBtn.gameObject;
		hud.combo_FrameButton.transform.localScale = Vector3.zero;
		hud.combo_ValueText = Add<EasyFontTextMesh> ("ComboValue", hud.combo_FrameButton.transform);
		hud.uI_SwitchWarning = Make ("SwitchWarning", g);
		hud.uI_SwitchWarningMask = Make ("SwitchWarningMask", g);
		hud.uI_HeroJoinsPopup = Make ("HeroJoinsPopup", g);
		hud.uI_HeroJoinsPopupMask = Make ("HeroJoinsPopupMask", g);
		hud.uI_BattleLost = Make ("BattleLost", g);
		hud.uI_BattleWon = Make ("BattleWon", g);
		hud.uI_TouchController = Make ("TouchController", g);
		hud.joystickScript = hud.uI_TouchController.AddComponent<EasyJoystick> ();
		hud.uI_PauseItemsMobile = Make ("PauseItemsMobile", g);
		Button<tk2dUIItem> ("PauseButton", hud.uI_PauseItemsMobile.transform, hud.gameObject, "OnClickPauseButton");
		hud.uI_PauseItemsWeb = Make ("PauseItemsWeb", g);
		hud.switchFullscreen = Button<tk2dUIToggleButton> ("FullScreen", hud.uI_PauseItemsWeb.transform, hud.gameObject, "OnClickSwitchScreenButton");
		Button<tk2dUIItem> ("Restart", g, hud.gameObject, "OnClickRestartButton");
		// The pause menu starts inactive; its Resume button messages the menu itself, not the HUD.
		hud.onPauseMenu = Add<HBOnPauseMenu> ("PauseMenu", g, false);
		Button<tk2dUIItem> ("Resume", hud.onPauseMenu.transform, hud.onPauseMenu.gameObject, "OnClickResumButton");
		hud.soundToggleButton = Button<tk2dUIToggleButton> ("Sound", hud.onPauseMenu.transform, hud.gameObject, "OnClickSoundButton");
		// Starts from the saved SoundMute value, the key that SoundSettingMute writes and
		// HBGameplaySoundController reads; 1 turns the toggle on.
		hud.soundToggleButton.IsOn = PlayerPrefs.GetInt ("SoundMute") == 1;

		HBTutorial tutorial = hud.tutorialContols = Add<HBTutorial> ("Tutorial", g);
		tutorial.ui_heroHasJoined = Make ("HeroHasJoined", tutorial.transform, false);
		tutorial.ui_playerSwitchControl = Make ("SwitchControls", tutorial.transform, false);
		tutorial.ui_specialAttackControl = Make ("SpecialAttackControls", tutorial.transform, false);

		// One object serves all three of these attack fields, so they refer to the same
		// GameObject.
		hud.specialattack_meshMobile = hud.specialattack_BardMashMobile = hud.specialattack_swordSlashMobile = Make ("MaceAttack", g, false);
		Add<tk2dSpriteAnimator> ("MaceAttackSprite", hud.specialattack_meshMobile.transform);
		hud.specialattack_arrowMobile = Make ("ArrowStrikeAttack", g, false);
		Add<tk2dSpriteAnimator> ("ArrowStrikeSprite", hud.specialattack_arrowMobile.transform);
		hud.arrowStrikeBarMobile = Add<tk2dUIProgressBar> ("ArrowStrikeBar", hud.specialattack_arrowMobile.transform);
		hud.arrowStrikeBarMobile.clippedSpriteBar = Add<tk2dClippedSprite> ("Bar", hud.arrowStrikeBarMobile.transform);
		hud.specialattack_glowEffects = Add<SpriteRenderer> ("Glow", g, false);
		GameObject special = Make ("SpecialAttack", g);
		// The collider starts disabled, and the tap command refuses an item whose collider is
		// disabled, so SpecialAttack cannot be tapped until something enables it.
		special.AddComponent<Collider> ().enabled = false;
		hud.ui_specialAttack = Add<tk2dSprite> ("Icon", special.transform);

		hud.playerSwitchButton = new tk2dUIItem[4];
		for (int i = 0; i < 4; i++) {
			tk2dUIItem button = hud.playerSwitchButton [i] = Button<tk2dUIItem> ("Switch" + (i + 1), g, hud.gameObject, "OnClickSwitchAvatar");
			button.gameObject.SetActive (false);
			Transform t = button.transform;
			HBPlayerIndicator indicator = button.gameObject.AddComponent<HBPlayerIndicator> ();
			// Keys run backwards for the helpers: i = 0, 1, 2 gives Alpha3, Alpha2, Alpha1,
			// matching the names ending in 3, 2, 1, and the hero at i = 3 gets Alpha4.
			indicator.keyCode = i < 3 ? KeyCode.Alpha3 - i : KeyCode.Alpha4;
			indicator.gameplayUiClass = hud;
			indicator.tutorialClass = tutorial;
			indicator.allProgressBar = Make ("AllProgressBar", t).transform;
			indicator.healthBar = Make ("HealthBar", indicator.allProgressBar).transform;
			indicator.healthBarStop = Make ("HealthBarStop", indicator.allProgressBar).transform;
			indicator.playerHealthBar = Add<tk2dUIProgressBar> ("PlayerHealthBar", indicator.allProgressBar);
			indicator.recoverHealthBar = Rendered<tk2dUIProgressBar> ("RecoverHealthBar", indicator.allProgressBar);
			indicator.lastHealthBar = Rendered<tk2dUIProgressBar> ("LastHealthBar", indicator.allProgressBar);
			indicator.blackHealthBar = Rendered<tk2dSprite> ("BlackHealthBar", indicator.allProgressBar);
			indicator.specialAttackBar = Add<tk2dUIProgressBar> ("SpecialAttackBar", t);
			indicator.specialFillGlow = Add<tk2dSprite> ("SpecialFillGlow", t);
			indicator.playerImage = Add<tk2dSprite> ("PlayerImage", t);
			indicator.playerBorderImage = Rendered<tk2dSprite> ("PlayerBorder", t);
			indicator.playername = Add<EasyFontTextMesh> ("PlayerName", t);
			indicator.keyNumber = Make ("KeyNumber", t);
			indicator.keyText = Add<EasyFontTextMesh> ("KeyText", indicator.keyNumber.transform);
		}
		// The special-attack icon and the arrow strike bar both send their messages to the fourth
		// switch button, the hero's, which carries an HBPlayerIndicator.
		tk2dUIItem specialButton = special.AddComponent<tk2dUIItem> ();
		specialButton.sendMessageTarget = hud.playerSwitchButton [3].gameObject;
		specialButton.SendMessageOnClickMethodName = "SpecialAttackInput";
		tk2dUIItem arrowStrikeBar = hud.arrowStrikeBarMobile.gameObject.AddComponent<tk2dUIItem> ();
		arrowStrikeBar.sendMessageTarget = specialButton.sendMessageTarget;
		arrowStrikeBar.SendMessageOnClickMethodName = "SpecialAttackComplete";
	}

	static void LevelComplete ()
	{
		// The result scene: the leaderboard child starts inactive, and the social panel is a
		// separate root object.
		HBResultScreen result = Add<HBResultScreen> ("ResultScreen", null);
		result.object_Leaderboard = Make ("Leaderboard", result.transform, false);
		result.object_Leaderboard.AddComponent<HBBattleCompleteLeaderboard> ();
		Add<HBSocialManager> ("SocialPanel", null);
	}
}
