// One test a job of ../shared/jobs.md, through the example's scenes and typed input.
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test loads a scene with Start or LogIn, drives it with Play steps such as send, tap, key,
/// click and wait, and then reads objects by their hierarchy path through Get, Active and
/// Host.Find. Renaming or moving an object in a scene therefore breaks the path strings here.
/// </summary>
public class JobTests : HBTest
{
	/// <summary>
	/// At level start the four switch buttons hold the four characters in order. The fourth button
	/// stays inactive until the hero joins, the first button is the one in control, and the
	/// gameplay music loops.
	/// </summary>
	[Fact]
	public void Job01_LevelStartPutsTheCharactersOnTheirButtons ()
	{
		Start ("DwarfLevel");
		Assert.Equal ("v1.0", Get<EasyFontTextMesh> ("HBUI/Gameplay/Anchor (LowerLeft)/Version").Text);
		string[] names = { "Kili3", "Balin2", "Fili1", "Thorin" };
		for (int i = 0; i < 4; i++)
			Assert.Equal (names [i], Get<HBPlayerIndicator> ("HBUI/Gameplay/Switch" + (i + 1)).player.name);
		// Switch4 already has its player assigned even though its button is still hidden.
		Assert.False (Active ("HBUI/Gameplay/Switch4"));
		Assert.Same (Host.Find ("HBUI/Gameplay/Switch1"), Hud.playerInControl);
		Assert.Equal ("kili", Get<tk2dSprite> ("HBUI/Gameplay/Switch1/PlayerImage").spriteName);
		Assert.Equal ("BALIN", Get<EasyFontTextMesh> ("HBUI/Gameplay/Switch2/PlayerName").Text);
		Assert.Equal ("thorin", Get<tk2dSprite> ("HBUI/Gameplay/Switch4/PlayerImage").spriteName);
		AudioSource music = HBGameplaySoundController.instance.audiosource;
		Assert.True (music.isPlaying && music.loop);
		Assert.Equal ("backgroundGameplay", music.clip.name);
	}

	/// <summary>
	/// Grouping changes the text length. 123456 becomes "123,456", seven characters, at size 25.
	/// 1234567 becomes "1,234,567", nine characters, and the expected size rises to 29.
	/// </summary>
	[Fact]
	public void Job02_ScoreHasThousandsSeparatorsAndGrowsPastSevenCharacters ()
	{
		Start ("HumanLevel");
		EasyFontTextMesh score = Get<EasyFontTextMesh> ("HBUI/Gameplay/Score");
		Play ("send HBUI/Gameplay UpdateScore 123456");
		Assert.Equal ("123,456", score.Text);
		Assert.Equal (25f, score.Size);
		Play ("send HBUI/Gameplay UpdateScore 1234567");
		Assert.Equal ("1,234,567", score.Text);
		Assert.Equal (29f, score.Size);
	}

	/// <summary>
	/// Escape toggles the pause both ways. While paused the time scale is 0 and the joystick is
	/// switched off. The on-screen pause button and the Resume item give the same 0 and 1.
	/// </summary>
	[Fact]
	public void Job03_EscapeThePauseButtonAndTheBackgroundPauseAndResume ()
	{
		Start ("HumanLevel");
		Play ("key Escape");
		Assert.Equal (0f, Time.timeScale);
		Assert.True (Active ("HBUI/Gameplay/PauseMenu"));
		Assert.False (Hud.joystickScript.isActivated);
		Play ("key Escape");
		Assert.Equal (1f, Time.timeScale);
		Assert.False (Active ("HBUI/Gameplay/PauseMenu"));
		Play ("tap HBUI/Gameplay/PauseItemsMobile/PauseButton");
		Assert.Equal (0f, Time.timeScale);
		Play ("tap HBUI/Gameplay/PauseMenu/Resume");
		Assert.Equal (1f, Time.timeScale);
		// The pause step comes while the game is running, and it opens the pause menu just as
		// Escape does.
		Play ("pause");
		Assert.True (Active ("HBUI/Gameplay/PauseMenu"));
	}

	/// <summary>
	/// Soldier3 is given 700 before the swap so that the marker check can show the value held when
	/// it leaves control is kept in currentMarker.
	/// </summary>
	[Fact]
	public void Job04_TappingASwitchButtonOrPressingItsKeySwapsTheButtonsAndTheControlledCharacter ()
	{
		Start ("HumanLevel");
		Transform left = Host.Find ("HBUI/Gameplay/Switch1").transform, tapped = Host.Find ("HBUI/Gameplay/Switch2").transform;
		// Positions are captured before any swap. The tapped button must end where the controlled
		// one was, at full scale, and the other must move to the waiting place at 0.6 scale.
		Vector3 inControl = left.localPosition, waiting = tapped.localPosition;
		// The five-second wait lets the swap finish before anything is read.
		Play ("send Soldier3 totalHealth 700", "tap HBUI/Gameplay/Switch2", "wait 5");
		Assert.Same (tapped.gameObject, Hud.playerInControl);
		Assert.Same (Host.Find ("Soldier2").transform, HBPlayerManager.instance.mainPlayerCharecter);
		Assert.True (tapped.localPosition == inControl && tapped.localScale == Vector3.one);
		Assert.True (left.localPosition == waiting && left.localScale == new Vector3 (0.6f, 0.6f, 0.6f));
		Assert.Equal (700f, Get<HBGenericPlayerHealth> ("Soldier3").currentMarker);
		// Only the character who left control shows the recover bar, and only the controlled one
		// shows its indicator.
		Assert.True (Get<MeshRenderer> ("HBUI/Gameplay/Switch1/AllProgressBar/RecoverHealthBar").enabled);
		Assert.False (Get<MeshRenderer> ("HBUI/Gameplay/Switch2/AllProgressBar/RecoverHealthBar").enabled);
		Assert.True (Active ("Soldier2/Indicator"));
		Assert.False (Active ("Soldier3/Indicator"));
		// Alpha3 brings the first button, which the tap moved away, back to the in-control place.
		Play ("key Alpha3", "wait 5");
		Assert.Same (left.gameObject, Hud.playerInControl);
		Assert.True (left.localPosition == inControl);
	}

	/// <summary>
	/// HeroJoins shows the fourth button and hands it both control and the main character. It also
	/// reveals the special attack button and the hero-joined tutorial.
	/// </summary>
	[Fact]
	public void Job05_TheHeroJoinsAndTakesControl ()
	{
		Start ("HumanLevel");
		HeroJoins ("Bard");
		Assert.True (Active ("HBUI/Gameplay/Switch4"));
		Assert.Same (Host.Find ("HBUI/Gameplay/Switch4"), Hud.playerInControl);
		Assert.Same (Host.Find ("Bard").transform, HBPlayerManager.instance.mainPlayerCharecter);
		Assert.True (Active ("HBUI/Gameplay/SpecialAttack"));
		Assert.True (Active ("HBUI/Gameplay/Tutorial/HeroHasJoined"));
	}

	/// <summary>
	/// Two flagged hits count up to 2, show "2" and set the scale animation. The count survives 2.8
	/// seconds but is 0 after 3.1, so the reset falls between them.
	/// </summary>
	[Fact]
	public void Job06_TheComboShowsItsCountAndResetsAfterThreeSeconds ()
	{
		Start ("HumanLevel");
		Play ("send HBUI/Gameplay ComboAttackGotHit True");
		Assert.Equal (1, Hud.GetComboHit);
		Play ("send HBUI/Gameplay ComboAttackGotHit True");
		Assert.Equal (2, Hud.GetComboHit);
		Assert.Equal ("2", Get<EasyFontTextMesh> ("HBUI/Gameplay/Combo/ComboValue").Text);
		Assert.True (Hud.combo_AnimatoreBtn.GetBool ("ScaleComboBtn"));
		Play ("wait 2.8");
		Assert.Equal (2, Hud.GetComboHit);
		Play ("wait 0.3");
		Assert.Equal (0, Hud.GetComboHit);
	}

	/// <summary>
	/// Soldier2 is set to 0 health before the win. The expected score is the attempt's 5000, plus
	/// 75 times 100, plus the whole seconds left of 300 times 100. For example, after 12.4 seconds
	/// played this gives 5000 + 7500 + 287 * 100 = 41200.
	/// </summary>
	[Fact]
	public void Job07_AWonBattleScoresHealthAndTimeLeftAndLoadsLevelComplete ()
	{
		Start ("HumanLevel");
		Play ("send Managers ScoreAfterAttemptMade 5000", "send Soldier2 totalHealth 0", "send HBUI/Gameplay GameOver True");
		Assert.True (Active ("HBUI/Gameplay/BattleWon"));
		// The level complete scene loads once 2.1 seconds of the banner have passed, and it
		// records which scene was played.
		Play ("wait 2.1");
		Assert.Equal ("LevelComplete", Application.loadedLevelName);
		Assert.Equal ("HumanLevel", Game.scenePreviouslyPlayed);
		int expected = 5000 + 75 * 100 + Mathf.FloorToInt (300 - Game.totalTimePlayed) * 100;
		Assert.Equal (expected, Game.finalscore);
		// The same final score is also stored under the human side's key.
		Assert.Equal (expected, PlayerPrefs.GetInt ("HumansScore"));
	}

	[Fact]
	public void Job08_ALostBattleRestartsTheLevelKeepingTheScore ()
	{
		Start ("HumanLevel");
		HBGameplayUIController before = Hud;
		// After a loss the banner is still hidden at 1.4 seconds and shown at 1.6. By 4.2 seconds
		// the level has reloaded with a new controller that still shows the 4321 from before.
		Play ("send Managers ScoreAfterAttemptMade 4321", "send HBUI/Gameplay GameOver False", "wait 1.4");
		Assert.False (Active ("HBUI/Gameplay/BattleLost"));
		Play ("wait 0.2");
		Assert.True (Active ("HBUI/Gameplay/BattleLost"));
		Play ("wait 2.6");
		Assert.NotSame (before, Hud);
		Assert.Equal ("HumanLevel", Application.loadedLevelName);
		Assert.Equal ("4,321", Get<EasyFontTextMesh> ("HBUI/Gameplay/Score").Text);
	}

	[Fact]
	public void Job09_TheRestartButtonReloadsTheLevel ()
	{
		Start ("OrcLevel");
		HBGameplayUIController before = Hud;
		Play ("tap HBUI/Gameplay/Restart");
		// Assert.False on the old controller relies on Unity's overloaded bool, which is false
		// once the reload has destroyed the object.
		Assert.False (before);
		Assert.Equal ("OrcLevel", Application.loadedLevelName);
		Assert.NotNull (Hud);
	}

	/// <summary>
	/// Muting takes effect only 0.2 seconds after leaving the pause menu; it is saved as 1 under
	/// SoundMute and plays no click. Unmuting plays exactly one buttonClick.
	/// </summary>
	[Fact]
	public void Job10_TheSoundToggleMutesLaterAndClicksWhenSoundComesBack ()
	{
		Start ("HumanLevel");
		AudioSource sound = HBGameplaySoundController.instance.audiosource;
		Play ("key Escape", "tap HBUI/Gameplay/PauseMenu/Sound", "key Escape");
		Assert.False (sound.mute);
		Play ("wait 0.2");
		Assert.True (sound.mute);
		Assert.Equal (1, PlayerPrefs.GetInt ("SoundMute"));
		Assert.Empty (sound.played);
		Play ("key Escape", "tap HBUI/Gameplay/PauseMenu/Sound", "key Escape", "wait 0.2");
		Assert.False (sound.mute);
		Assert.Equal ("buttonClick", sound.played.Single ().name);
	}

	[Fact]
	public void Job11_TheFullScreenToggleSwitchesTheResolution ()
	{
		Start ("HumanLevel");
		// The web pause items are switched on first because the toggle lives under them.
		Play ("send HBUI/Gameplay/PauseItemsWeb SetActive True", "tap HBUI/Gameplay/PauseItemsWeb/FullScreen");
		// The first tap leaves full screen at 953 by 535, and the second returns to full screen at
		// 1920 by 1080.
		Assert.False (Screen.fullScreen);
		Assert.Equal (new[] { 953, 535 }, new[] { Screen.width, Screen.height });
		Play ("tap HBUI/Gameplay/PauseItemsWeb/FullScreen");
		Assert.True (Screen.fullScreen);
		Assert.Equal (new[] { 1920, 1080 }, new[] { Screen.width, Screen.height });
	}

	/// <summary>
	/// Half a fill sets the hero's bar to 0.5 and keeps the deactivated sprite. The second half
	/// makes the button active and its collider tappable.
	/// </summary>
	[Fact]
	public void Job12_TheSpecialAttackMeterFillsReadiesTheButtonAndTheGlowFades ()
	{
		Start ("HumanLevel");
		HeroJoins ("Bard");
		tk2dSprite button = Get<tk2dSprite> ("HBUI/Gameplay/SpecialAttack/Icon");
		Play ("send HBUI/Gameplay FillSpecialAttackProgress 50");
		Assert.Equal (0.5f, Get<tk2dUIProgressBar> ("HBUI/Gameplay/Switch4/SpecialAttackBar").Value);
		Assert.Equal ("specialDeactive", button.spriteName);
		Play ("send HBUI/Gameplay FillSpecialAttackProgress 50");
		Assert.Equal ("specialActive", button.spriteName);
		Assert.True (Get<Collider> ("HBUI/Gameplay/SpecialAttack").enabled);
		// After the attack ends the glow fades: its alpha is near half at 1 second, and the object
		// is off by 2.1 seconds.
		Play ("send HBUI/Gameplay/Glow SetActive True", "send HBUI/Gameplay SpecialAttackEnd", "wait 1");
		Assert.InRange (Get<SpriteRenderer> ("HBUI/Gameplay/Glow").color.a, 0.4f, 0.6f);
		Play ("wait 1.1");
		Assert.False (Active ("HBUI/Gameplay/Glow"));
	}

	[Fact]
	public void Job13_HealthBarsShowHealthLostAndTheDanger ()
	{
		Start ("HumanLevel");
		Play ("send Soldier3 totalHealth 300", "send Soldier2 currentMarker 400", "wait 0.1");
		Assert.Equal (0.7f, Get<tk2dUIProgressBar> ("HBUI/Gameplay/Switch1/AllProgressBar/PlayerHealthBar").Value, 4);
		Assert.True (Get<MeshRenderer> ("HBUI/Gameplay/Switch1/AllProgressBar/LastHealthBar").enabled);
		Assert.True (Get<MeshRenderer> ("HBUI/Gameplay/Switch1/PlayerBorder").enabled);
		Assert.True (Active ("HBUI/Gameplay/Tutorial/SwitchControls"));
		Assert.Equal (0.6f, Get<tk2dUIProgressBar> ("HBUI/Gameplay/Switch2/AllProgressBar/RecoverHealthBar").Value, 4);
	}

	/// <summary>
	/// A full charge shows the controls popup, plays the available sound and lights the hero's
	/// glow. The tap slows time to 0.6, empties the bar, sets the animator flag and shifts the
	/// camera, and normal speed returns after 2 seconds.
	/// </summary>
	[Fact]
	public void Job14_TheMaceAttackRunsInSlowMotionAndEndsAtNormalSpeed ()
	{
		Start ("HumanLevel");
		HeroJoins ("Bard");
		Play ("send HBUI/Gameplay FillSpecialAttackProgress 100");
		Assert.True (Active ("HBUI/Gameplay/Tutorial/SpecialAttackControls"));
		Assert.Equal ("specialAvailable", Hud.audiosource.played.Last ().name);
		Assert.True (Active ("HBUI/Gameplay/Switch4/SpecialFillGlow"));
		Play ("tap HBUI/Gameplay/SpecialAttack");
		Assert.Equal (0.6f, Time.timeScale);
		// The MaceAttack panel stays inactive throughout this attack.
		Assert.False (Active ("HBUI/Gameplay/MaceAttack"));
		Assert.Equal (0f, Get<tk2dUIProgressBar> ("HBUI/Gameplay/Switch4/SpecialAttackBar").Value);
		Assert.True (Get<Animator> ("Bard").GetBool ("SpecialAttack"));
		Assert.NotEqual (0f, Host.Find ("Main Camera").transform.localPosition.x);
		Play ("wait 2");
		Assert.Equal (1f, Time.timeScale);
		Play ("wait 2");
		Assert.False (Active ("HBUI/Gameplay/Glow"));
	}

	/// <summary>
	/// Thranduil's attack opens the strike bar instead. By 0.3 seconds at 0.6 time scale the bar
	/// has risen into 0.1 to 0.5. A Space press counts one hit with its sound, and a tap on the bar
	/// closes it and starts the bow animation.
	/// </summary>
	[Fact]
	public void Job15_TheArrowStrikeRunsTheBarCountsHitsAndShootsOnATap ()
	{
		Start ("ElfLevel");
		HeroJoins ("Thranduil");
		Play ("send HBUI/Gameplay FillSpecialAttackProgress 100", "key Space", "wait 0.3");
		Assert.True (Active ("HBUI/Gameplay/ArrowStrikeAttack"));
		Assert.Equal (0.6f, Time.timeScale);
		Assert.InRange (Get<tk2dUIProgressBar> ("HBUI/Gameplay/ArrowStrikeAttack/ArrowStrikeBar").Value, 0.1f, 0.5f);
		Play ("key Space");
		Assert.Equal (1, Get<HBPlayerIndicator> ("HBUI/Gameplay/Switch4").specialattack_HitCount);
		Assert.Contains (Hud.audiosource.played, clip => clip.name == "specialAttackOnButtonClick");
		Play ("tap HBUI/Gameplay/ArrowStrikeAttack/ArrowStrikeBar");
		Assert.False (Active ("HBUI/Gameplay/ArrowStrikeAttack"));
		Assert.True (Get<Animator> ("Thranduil").GetBool ("SpecialAttackBow"));
	}

	/// <summary>
	/// Name labels take their text, size and fill style per character: the helper gets a single
	/// colour at 18, and the hero gets a gradient at 22.
	/// </summary>
	[Fact]
	public void Job16_NamesTakeTheirLabelSizeAndColourStyleFromTheLocalization ()
	{
		Start ("ElfLevel");
		EasyFontTextMesh helper = Get<EasyFontTextMesh> ("HBUI/Gameplay/Switch1/PlayerName"), hero = Get<EasyFontTextMesh> ("HBUI/Gameplay/Switch4/PlayerName");
		Assert.Equal ("elf_3", Get<tk2dSprite> ("HBUI/Gameplay/Switch1/PlayerImage").spriteName);
		Assert.Equal (new object[] { "ELF KNIGHT", 18f, EasyFontTextMesh.FILL_COLOR_STYLE.single }, new object[] { helper.Text, helper.Size, helper.FillColorStyle });
		Assert.Equal ("elf_hero", Get<tk2dSprite> ("HBUI/Gameplay/Switch4/PlayerImage").spriteName);
		Assert.Equal (new object[] { "THRANDUIL", 22f, EasyFontTextMesh.FILL_COLOR_STYLE.gradient }, new object[] { hero.Text, hero.Size, hero.FillColorStyle });
		// The bottom colour is cast to Color32 so the check compares exact bytes rather than
		// floats.
		Assert.Equal (new Color32 (0xB8, 0x86, 0x0B, 0xFF), (Color32)hero.FontColorBottom);
	}

	/// <summary>
	/// LogIn saves an access token and a user id. A second GetCurrentUserComplete with another id
	/// and name replaces the saved id, and the stored token still equals the singleton's.
	/// </summary>
	[Fact]
	public void Job17_LoginSignsInOnTheServerAndAnotherUserSignsInTheSameWay ()
	{
		LogIn ();
		Assert.Equal ("LOGGED IN!", Game.waitingScreenMessage);
		Assert.True (PlayerPrefs.HasKey ("accessToken"));
		int first = PlayerPrefs.GetInt ("userId");
		Play ("send HBSocialManagerSingleton GetCurrentUserComplete 555,Second", "wait 0.1");
		Assert.NotEqual (first, PlayerPrefs.GetInt ("userId"));
		Assert.Equal (HBSocialManagerSingleton.Instance.accessToken, PlayerPrefs.GetString ("accessToken"));
	}

	[Fact]
	public void Job18_LogoutForgetsTheUser ()
	{
		LogIn ();
		// This click logs out, and both stored keys are removed.
		Play ("click 20 10");
		Assert.False (PlayerPrefs.HasKey ("accessToken") || PlayerPrefs.HasKey ("userId"));
	}

	[Fact]
	public void Job19_APostedScoreIsConfirmedAndKeptLocally ()
	{
		LogIn ();
		// Posting reports success on the waiting screen and keeps 102 locally as the orc level
		// high score.
		Play ("click 20 130", "wait 0.1");
		Assert.Equal ("SCORE POSTED!", Game.waitingScreenMessage);
		Assert.Equal (102, PlayerPrefs.GetInt ("OrcsLvlHighScore"));
	}

	/// <summary>
	/// The first user's post and then the second user's 300 for level 1 put Second on top with 101
	/// below it. The rank reads 1 for Second and 2 once logged out. Whole numbers are compared as
	/// long because an int literal would not equal a boxed long.
	/// </summary>
	[Fact]
	public void Job20_ALevelsLeaderboardRanksTheUserOrTheLocalHighScore ()
	{
		LogIn ();
		Play ("click 20 70", "send HBSocialManagerSingleton GetCurrentUserComplete 555,Second", "wait 0.1");
		Play ("send HBSocialManagerSingleton PostScoreToServerForLevelID 1 300", "click 210 10", "wait 0.1");
		IList topTen = (IList)Game.leaderboardDetails ["topTen"];
		Assert.Equal ("Second", ((IDictionary)topTen [0]) ["name"]);
		Assert.Equal (101L, ((IDictionary)topTen [1]) ["score"]);
		Assert.Equal (1L, Game.leaderboardDetails ["rank"]);
		Play ("click 20 10", "click 210 10", "wait 0.1");
		Assert.Equal (2L, Game.leaderboardDetails ["rank"]);
	}

	[Fact]
	public void Job21_AllLeaderboardsComeByLevel ()
	{
		LogIn ();
		Play ("click 20 70", "click 20 250", "click 210 250", "wait 0.1");
		// Keys is a non-generic collection, so it is cast to strings and sorted before being
		// compared with levels 1 and 4.
		Assert.Equal (new[] { "1", "4" }, Game.allLeaderboardDetails.Keys.Cast<string> ().OrderBy (k => k));
	}

	/// <summary>
	/// Sharing while logged in reports success on the waiting screen.
	/// </summary>
	[Fact]
	public void Job22_SharingTellsTheResultScreen ()
	{
		LogIn ();
		Play ("click 20 310", "wait 0.1");
		Assert.Equal ("SCORE SHARED!", Game.waitingScreenMessage);
	}

	/// <summary>
	/// With no network the check answers false to ShareResponse on ResultScreen, which shows as a
	/// failed share.
	/// </summary>
	[Fact]
	public void Job23_TheInternetCheckAnswersFalseWithoutANetwork ()
	{
		Start ("LevelComplete");
		Play ("send HBSocialManagerSingleton CheckInternetConnection ResultScreen ShareResponse", "wait 0.1");
		Assert.Equal ("SHARE FAILED!", Game.waitingScreenMessage);
	}

	/// <summary>
	/// The progress bar field is cleared first. ConnectIfRequired, given the indicator's path and
	/// the child name, must then fill it with that child's transform.
	/// </summary>
	[Fact]
	public void Job24_ConnecterSetsAMissingFieldToTheChildOfThatName ()
	{
		Start ("HumanLevel");
		HBPlayerIndicator indicator = Get<HBPlayerIndicator> ("HBUI/Gameplay/Switch1");
		Play ("send HBUI/Gameplay/Switch1 allProgressBar null", "send HBUI ConnectIfRequired HBUI/Gameplay/Switch1 null AllProgressBar");
		Assert.Same (Host.Find ("HBUI/Gameplay/Switch1/AllProgressBar").transform, indicator.allProgressBar);
	}
}
