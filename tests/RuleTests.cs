// The rules, branches and error paths that the jobs rest on.
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : HBTest
{
	/// <summary>
	/// While switching is locked, a tap changes nothing even after 4 seconds. Once unlocked, a tap
	/// on Switch3 0.2 seconds into the swap to Switch2 is ignored. Asking for Switch4 before the
	/// hero has joined leaves Soldier2 in control.
	/// </summary>
	[Fact]
	public void SwitchingIsRefusedWhileLockedDuringASwapAndForTheHeroBeforeItEntered ()
	{
		Start ("HumanLevel");
		GameObject first = Hud.playerInControl, second = Host.Find ("HBUI/Gameplay/Switch2");
		Play ("send HBUI/Gameplay LockSwitchingMode True", "tap HBUI/Gameplay/Switch2", "wait 4");
		Assert.Same (first, Hud.playerInControl);
		Play ("send HBUI/Gameplay LockSwitchingMode False", "tap HBUI/Gameplay/Switch2", "wait 0.2", "tap HBUI/Gameplay/Switch3", "wait 4");
		Assert.Same (second, Hud.playerInControl);
		Play ("send HBUI/Gameplay OnClickSwitchAvatar HBUI/Gameplay/Switch4", "wait 4");
		Assert.Same (second, Hud.playerInControl);
		Assert.Same (Host.Find ("Soldier2").transform, HBPlayerManager.instance.mainPlayerCharecter);
	}

	/// <summary>
	/// Once the controlled Soldier3 is flagged as killed, neither Escape nor the pause step stops
	/// time or opens the menu.
	/// </summary>
	[Fact]
	public void NoPauseWhileTheControlledCharacterIsKilled ()
	{
		Start ("HumanLevel");
		Play ("send Soldier3 isGotKilled True", "key Escape", "pause");
		Assert.Equal (1f, Time.timeScale);
		Assert.False (Active ("HBUI/Gameplay/PauseMenu"));
	}

	/// <summary>
	/// A check with the hit flag set counts one and clears the flag, so the next check, with no
	/// flag, resets the count to 0.
	/// </summary>
	[Fact]
	public void CheckForComboAttackCountsAFlaggedHitAndResetsOnAMiss ()
	{
		Start ("HumanLevel");
		Play ("send HBUI/Gameplay isGotHit True", "send HBUI/Gameplay CheckForComboAttack");
		Assert.Equal (1, Hud.GetComboHit);
		Assert.False (Hud.isGotHit);
		Play ("send HBUI/Gameplay CheckForComboAttack");
		Assert.Equal (0, Hud.GetComboHit);
	}

	/// <summary>
	/// A stored dwarf score of 999999 is set before the win. With 285.5 seconds played, the
	/// expected final score is 10000 from health alone, and the lower result leaves 999999 both
	/// saved and as previousScore.
	/// </summary>
	[Fact]
	public void PastTheLevelsTimeOnlyHealthCountsAndALowerScoreKeepsTheHighScore ()
	{
		Start ("DwarfLevel");
		PlayerPrefs.SetInt ("DwarvesScore", 999999);
		Play ("send HBUI/Gameplay GameOver True", "send Managers totalTimePlayed 285.5", "wait 2.1");
		Assert.Equal (100 * 100, Game.finalscore);
		Assert.Equal (999999, PlayerPrefs.GetInt ("DwarvesScore"));
		Assert.Equal (999999, Game.previousScore);
	}

	/// <summary>
	/// A logged-in win on the orc level posts automatically within 2.2 seconds. The fetched top
	/// entry then carries that final score, cast to long to match the parsed value.
	/// </summary>
	[Fact]
	public void AWonBattleIsPostedToTheServerWhenLoggedIn ()
	{
		LogIn ();
		Play ("load OrcLevel", "wait 0.1", "send HBUI/Gameplay GameOver True", "wait 2.2");
		Assert.Equal ("SCORE POSTED!", Game.waitingScreenMessage);
		Play ("click 210 70", "wait 0.1");
		Assert.Equal ((long)Game.finalscore, ((IDictionary)((IList)Game.leaderboardDetails ["topTen"]) [0]) ["score"]);
	}

	/// <summary>
	/// The first loss reloads within 4.1 seconds. On the second loss the new controller is still
	/// present at 2.9 seconds and replaced by 3.1.
	/// </summary>
	[Fact]
	public void TheSecondLossWaitsThreeSecondsInsteadOfFour ()
	{
		Start ("HumanLevel");
		Play ("send HBUI/Gameplay GameOver False", "wait 4.1");
		HBGameplayUIController second = Hud;
		Play ("send HBUI/Gameplay GameOver False", "wait 2.9");
		Assert.Same (second, Hud);
		Play ("wait 0.2");
		Assert.NotSame (second, Hud);
	}

	/// <summary>
	/// 340 stays out of danger and 320 enters it, so the danger line lies between them. After the
	/// popup is dismissed, healing to 500 and dropping to 100 brings danger back but not the popup.
	/// </summary>
	[Fact]
	public void DangerStartsAtTwoThirdsLostAndTheSwitchPopupShowsOnce ()
	{
		Start ("HumanLevel");
		MeshRenderer danger = Get<MeshRenderer> ("HBUI/Gameplay/Switch1/AllProgressBar/LastHealthBar");
		Play ("send Soldier3 totalHealth 340", "wait 0.1");
		Assert.False (danger.enabled);
		Assert.False (Active ("HBUI/Gameplay/Tutorial/SwitchControls"));
		Play ("send Soldier3 totalHealth 320", "wait 0.1");
		Assert.True (danger.enabled);
		Assert.True (Active ("HBUI/Gameplay/Tutorial/SwitchControls"));
		Play ("send HBUI/Gameplay/Tutorial SwitchYourArmyScreenBackFromSwitch", "send Soldier3 totalHealth 500", "send Soldier3 totalHealth 100", "wait 3");
		Assert.True (danger.enabled);
		Assert.False (Active ("HBUI/Gameplay/Tutorial/SwitchControls"));
	}

	/// <summary>
	/// Hiding the popup and filling again gives neither a popup nor a second sound. Only after the
	/// attack has been used does a new charge bring both back.
	/// </summary>
	[Fact]
	public void TheReadyPopupAndSoundComeOncePerCharge ()
	{
		Start ("HumanLevel");
		HeroJoins ("Bard");
		Play ("send HBUI/Gameplay FillSpecialAttackProgress 100", "send HBUI/Gameplay/Tutorial HideSpecialAttackPopUp", "send HBUI/Gameplay FillSpecialAttackProgress 100");
		Assert.False (Active ("HBUI/Gameplay/Tutorial/SpecialAttackControls"));
		Assert.Single (Hud.audiosource.played, clip => clip.name == "specialAvailable");
		Play ("key Space", "wait 4", "send HBUI/Gameplay FillSpecialAttackProgress 100");
		Assert.True (Active ("HBUI/Gameplay/Tutorial/SpecialAttackControls"));
		Assert.Equal (2, Hud.audiosource.played.Count (clip => clip.name == "specialAvailable"));
	}

	/// <summary>
	/// Low on its rise the bar's red channel is 152 of 255. The prompt sounds once by 1.1 seconds
	/// and again by 3.3, once for each rise.
	/// </summary>
	[Fact]
	public void TheArrowStrikeBarIsRedLowAndPromptsOnceEachRise ()
	{
		Start ("ElfLevel");
		HeroJoins ("Thranduil");
		Play ("send HBUI/Gameplay FillSpecialAttackProgress 100", "key Space", "wait 0.1");
		Assert.Equal (152f / 255, Get<tk2dUIProgressBar> ("HBUI/Gameplay/ArrowStrikeAttack/ArrowStrikeBar").clippedSpriteBar.color.r, 4);
		Play ("wait 1");
		Assert.Single (Hud.audiosource.played, clip => clip.name == "specialAttackOnButtonPrompt");
		Play ("wait 2.2");
		Assert.Equal (2, Hud.audiosource.played.Count (clip => clip.name == "specialAttackOnButtonPrompt"));
	}

	/// <summary>
	/// Swapping in a token that does not belong to the user makes the score post fail.
	/// </summary>
	[Fact]
	public void TheServerRefusesAnAccessTokenThatIsNotTheUsers ()
	{
		LogIn ();
		Play ("send HBSocialManagerSingleton accessToken 0123", "click 20 70", "wait 0.1");
		Assert.Equal ("SCORE NOT POSTED!", Game.waitingScreenMessage);
	}

	/// <summary>
	/// Login before the Facebook init fails. A user result with nothing before the comma fails on
	/// the server, and an error callback fails without saving a token.
	/// </summary>
	[Fact]
	public void LoginFailsBeforeFacebookInitAndWithoutAFacebookId ()
	{
		Scenes.Start ("LevelComplete");
		HBSocialManagerSingleton.Instance.Login ();
		Assert.Equal ("LOGIN FAILED!", Game.waitingScreenMessage);
		Play ("send HBSocialManagerSingleton GetCurrentUserComplete ,Nobody", "wait 0.1");
		Assert.Equal ("ERROR LOGGING TO SERVER!", Game.waitingScreenMessage);
		HBSocialManagerSingleton.Instance.SendMessage ("FacebookAPICallback", new Facebook.FBResult ("", "network error"));
		Assert.Equal ("LOGIN FAILED!", Game.waitingScreenMessage);
		Assert.False (PlayerPrefs.HasKey ("accessToken"));
	}

	/// <summary>
	/// Without logging in, the same share click reports failure.
	/// </summary>
	[Fact]
	public void SharingFailsWhenNotLoggedIn ()
	{
		Start ("LevelComplete");
		Play ("click 20 310", "wait 0.1");
		Assert.Equal ("SHARE FAILED!", Game.waitingScreenMessage);
	}
}
