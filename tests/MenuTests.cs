/*
 * Drives the title screen, level select, settings and the dialogs they open, and checks what each
 * tap saves to GameData and shows on screen. Most tests change the saved profile through Profile,
 * which restarts the engine, and then walk to level select. The rows and buttons are therefore
 * built from the changed data. Rows is the path prefix of a level select row, and the row's number
 * is appended to it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using GooglePlayGames;
using b3Framework;
using Xunit;

public class MenuTests : GameTest
{
	const string Rows = "LevelSelect/LevelScroller/Levels/Level ";

	[Fact]
	public void TheLevelListShowsEachRowsStateFromTheSheet()
	{
		// 600 coins cover row 2's price of 500 but not row 3's price of 1000.
		Profile(() => {
			GameData.LevelState(1, "Playable");
			GameData.LevelState(2, "Unlocked");
			GameData.LevelState(3, "Unlocked");
			GameData.CreditBalance("coins", 600);
			GameData.BestDistance = 1234;
		});
		ToLevelSelect();

		Assert.Equal("Checkpoint 2", Text(Rows + "2/Title"));
		Assert.Equal("Preview_Checkpoint_2", Find<tk2dSprite>(Rows + "2/Preview").spriteName);
		// Row 0 offers Watch, and row 1 offers Play with no padlock.
		Assert.Equal("Watch", Text(Rows + "0/LevelButton/ButtonGraphic/Text"));
		Assert.Equal("Play", Text(Rows + "1/LevelButton/ButtonGraphic/Text"));
		Assert.Null(GameObject.Find(Rows + "1/Padlock"));
		// Each unlocked row costs its own price plus those of the unlocked rows before it.
		Assert.Equal("500", Text(Rows + "2/LevelButton/ButtonGraphic/Text"));
		Assert.Equal("UI_Buttons_72dpi_0006_Continue-button", Find<tk2dSprite>(Rows + "2/LevelButton/ButtonGraphic").spriteName);
		// Row 3's 1000 is shown shortened as 1K. Rows 2 and 3 use different button sprites,
		// matching the 600 coins covering only row 2's price.
		Assert.Equal("1K", Text(Rows + "3/LevelButton/ButtonGraphic/Text"));
		Assert.Equal("UI_Buttons_72dpi_0008_Quit-button", Find<tk2dSprite>(Rows + "3/LevelButton/ButtonGraphic").spriteName);
		Assert.Equal("Locked", Text(Rows + "4/LevelButton/ButtonGraphic/Text"));
		Assert.NotNull(GameObject.Find(Rows + "4/Padlock"));
		Assert.Equal("1234", Text("LevelSelect/BestDistance/Distance"));
		// The shop's "New" marker showed on the first visit only.
		Assert.Null(GameObject.Find("LevelSelect/GoToShopButton/ButtonGraphic/New"));

		// Scrolling to the end brings row 16, the ending, into the listing and takes row 0 out of
		// it.
		string end = Run("tap LevelSelect/ScrollEnd", "screen");
		Assert.Contains(Rows + "16/Title: Ending", end);
		Assert.DoesNotContain(Rows + "0/Title", end);
		NoErrors();
	}

	[Fact]
	public void UnlockingACheckpointDebitsItsPriceAndMakesEveryEarlierOnePlayable()
	{
		Profile(() => { GameData.LevelState(2, "Unlocked"); GameData.CreditBalance("coins", 1000); });
		ToLevelSelect();

		// Tapping an unlocked row first asks the player to confirm its 500 price.
		string screen = Run("tap " + Rows + "2/LevelButton", "wait 1", "screen");
		Assert.Contains("dialog: Confirm", screen);
		Assert.Contains("DialogBox(Clone)/BuyLevel/CoinsValue: 500", screen);
		Run("tap Unlock", "wait 1");

		Assert.Equal(500, GameData.GetCurrencyBalance("coins"));
		// Unlocking row 2 marks it and row 1 before it as watched, shows Play on it, and raises
		// the lives to 2.
		Assert.Equal((int)LevelState.Watched, GameData.LevelState(1));
		Assert.Equal((int)LevelState.Watched, GameData.LevelState(2));
		Assert.Equal("Play", Text(Rows + "2/LevelButton/ButtonGraphic/Text"));
		Assert.Equal(2, GameData.Lives);
		NoErrors();
	}

	[Fact]
	public void UnlockingPastCheckpointTenGivesOneExtraLifeOnce()
	{
		Profile(() => { GameData.LevelState(10, "Unlocked"); GameData.LevelState(12, "Unlocked"); GameData.CreditBalance("coins", 20000); });
		ToLevelSelect();

		// Row 10 costs 3000 and row 12 costs 4000. After both unlocks the lives end at 3, so the
		// extra life was given once.
		Run("tap " + Rows + "10/LevelButton", "wait 1", "tap Unlock", "wait 1");
		Run("tap " + Rows + "12/LevelButton", "wait 1", "tap Unlock", "wait 1");

		Assert.Equal(3, GameData.Lives);
		Assert.Equal(20000 - 3000 - 4000, GameData.GetCurrencyBalance("coins"));
	}

	[Fact]
	public void TooFewCoinsLeadToTheShopsGetCoinsTab()
	{
		Profile(() => GameData.LevelState(2, "Unlocked"));
		ToLevelSelect();

		// With no coins, the unlock offers Get Coins, which opens the shop on that tab with the
		// Power Ups tab hidden.
		Assert.Contains("dialog: Get Coins", Run("tap " + Rows + "2/LevelButton", "wait 1", "screen"));
		string screen = Run("tap Get Coins", "wait 1", "screen");

		Assert.Contains("screen: Shop", screen);
		Assert.True(GameObject.Find("Shop/ShopScroller/TabContents/Get Coins").activeSelf);
		Assert.Null(GameObject.Find("Shop/ShopScroller/TabContents/Power Ups"));
		Assert.Equal(0, GameData.GetCurrencyBalance("coins"));
	}

	[Fact]
	public void ALockedCheckpointOnlySaysSo()
	{
		ToLevelSelect();

		// A locked row only shows a dialog. OK closes it, and the row stays locked.
		Assert.Contains("dialog: Level Locked", Run("tap " + Rows + "3/LevelButton", "wait 1", "screen"));
		Assert.DoesNotContain("dialog:", Run("tap OK", "wait 1", "screen"));
		Assert.Equal((int)LevelState.Locked, GameData.LevelState(3));
	}

	[Theory]
	[InlineData(2, "Level", 1.382f)]
	[InlineData(0, "IntroSequence", 1.380f)]
	[InlineData(16, "EndSequence", 1.380f)]
	public void PlayingARowClosesTheShuttersAndLoadsItsScene(int row, string scene, float speed)
	{
		// Row 2's checkpoint of 3549 becomes the start position only when row 2 is played. Rows 0
		// and 16 start at 0.
		Profile(() => { GameData.LevelState(row, "Playable"); GameData.Checkpoint(2, 3549); });
		ToLevelSelect();

		Run("tap " + Rows + row + "/LevelButton");
		// The shutters show right after the tap, before the scene loads.
		Assert.True(GameObject.Find("Shutters").activeSelf);
		Run("wait 1");

		Assert.Null(GameObject.Find("MMOverview"));
		// Row 2 plays at 1.382, and the intro and the ending play at 1.380.
		Assert.Equal(speed, b3Core.gameSpeed);
		Assert.Equal(row == 2 ? 3549 : 0, GameData.StartPos);
		Assert.Contains("screen: " + scene, b3Analytics.googleAnalytics.hits);
		Assert.Equal(scene, Application.loadedLevelName);
		NoErrors();
	}

	[Fact]
	public void SettingsSaveAndApplyTheVolumesAndTheCircleGuide()
	{
		Boot();
		Assert.Contains("screen: Settings", Run("tap TitleScreen/SettingsButton", "wait 1", "screen"));
		Run("tap Settings/TabButtons/Profile");
		Assert.True(GameObject.Find("Settings/TabContents/Profile").activeSelf);
		Assert.Null(GameObject.Find("Settings/TabContents/Audio"));
		Run("tap Settings/TabButtons/Audio");

		// Each Minus takes 0.1 off. Two taps leave music at 0.8 and one tap leaves sound effects
		// at 0.9, and the UI audio plays a beep for the tap.
		Run("tap Settings/TabContents/Audio/MusicSlider/Minus", "tap Settings/TabContents/Audio/MusicSlider/Minus");
		Run("tap Settings/TabContents/Audio/SFXSlider/Minus", "wait 0.5");
		Run("tap Settings/TabContents/Audio/CircleGuide");

		Assert.Equal(0.8f, GameData.MusicVol, 3);
		// The new volumes reach the audio sources at once, not just the saved values.
		Assert.Equal(0.8f, GameObject.Find("b3Obj").GetComponent<AudioSource>().volume, 3);
		Assert.Equal(0.9f, GameData.SFXVol, 3);
		Assert.Equal(0.9f, tk2dUIAudioManager.Instance.GetComponent<AudioSource>().volume, 3);
		Assert.Equal("beep1", tk2dUIAudioManager.Instance.GetComponent<AudioSource>().oneShots.Last().name);
		Assert.False(GameData.CircleGuide);

		// A fresh boot reads the saved settings back into the slider and the toggle.
		Engine.Reset();
		Boot();
		Assert.Equal(0.8f, Find<tk2dUIScrollbar>("Settings/TabContents/Audio/MusicSlider").Value, 3);
		Assert.False(Find<tk2dUIToggleControl>("Settings/TabContents/Audio/CircleGuide").IsOn);
		NoErrors();
	}

	[Fact]
	public void ResetProfileKeepsCoinsPowerUpsAndCharacters()
	{
		Profile(() => {
			GameData.CreditBalance("coins", 1234);
			GameData.SmallBoost = 3;
			GameData.ManSuit = 1;
			GameData.BestDistance = 500;
			GameData.LevelState(3, "Playable");
			GameData.MusicVol = 0.5f;
		});
		Boot();
		Run("tap TitleScreen/SettingsButton", "wait 1", "tap Settings/TabButtons/Profile");
		// Outside debug mode the dev reset button is absent.
		Assert.Null(GameObject.Find("Settings/TabContents/Profile/DevResetButton"));

		Assert.Contains("dialog: Reset Profile", Run("tap Settings/TabContents/Profile/ResetProfile", "wait 1", "screen"));
		Run("tap Yes", "wait 1");

		// Coins, power-up counts and owned characters survive the reset. The best distance, row
		// states and music volume go back to 0, Locked and 1.
		Assert.Equal(1234, GameData.GetCurrencyBalance("coins"));
		Assert.Equal(3, GameData.SmallBoost);
		Assert.Equal(1, GameData.ManSuit);
		Assert.Equal(0, GameData.BestDistance);
		Assert.Equal((int)LevelState.Locked, GameData.LevelState(3));
		Assert.Equal(1f, GameData.MusicVol);
		NoErrors();
	}

	[Fact]
	public void DevResetIsThereInDebugModeOnly()
	{
		Program.Start();
		// The mode is set before waiting for the title screen, so the settings screen later shows
		// the dev reset button.
		b3Core.instance.mode = Mode.DebugMode;
		Run("wait 4", "tap TitleScreen/SettingsButton", "wait 1", "tap Settings/TabButtons/Profile");

		Run("tap Settings/TabContents/Profile/DevResetButton", "wait 1");

		// Dev reset credits 900000 coins, marks row 1 watched, and unlocks row 15 with its
		// checkpoint at 179565.
		Assert.Equal(900000, GameData.GetCurrencyBalance("coins"));
		Assert.Equal((int)LevelState.Watched, GameData.LevelState(1));
		Assert.Equal((int)LevelState.Unlocked, GameData.LevelState(15));
		Assert.Equal(179565, GameData.Checkpoint(15));
	}

	[Fact]
	public void RestorePurchasesShowsTheResult()
	{
		Boot();
		Run("tap TitleScreen/SettingsButton", "wait 1", "tap Settings/TabButtons/Profile");

		string screen = Run("tap Settings/TabContents/Profile/RestorePurchases", "wait 1", "screen");

		Assert.Contains("dialog: Restore", screen);
		Assert.Contains("DialogBox(Clone)/PurchasesRestored/Text: Purchases Restored", screen);
		NoErrors();
	}

	[Fact]
	public void EscapeAsksToExitAndExitQuits()
	{
		Boot();
		// Escape opens the exit dialog. Cancel closes it without asking the engine to quit, and
		// Exit does ask.
		Assert.Contains("dialog: Exit Game", Run("key Escape", "wait 1", "screen"));
		Assert.DoesNotContain("dialog:", Run("tap Cancel", "wait 1", "screen"));
		Assert.False(Engine.QuitRequested);

		Run("key Escape", "wait 1", "tap Exit");

		Assert.True(Engine.QuitRequested);
	}

	[Theory]
	[InlineData(ShowResult.Finished, 50)]
	[InlineData(ShowResult.Skipped, 0)]
	[InlineData(ShowResult.Failed, 0)]
	public void AWatchedVideoCreditsTheReward(ShowResult result, int coins)
	{
		ToLevelSelect();
		// The ad result is set after boot and before Watch, so this test's video ends with that
		// result.
		Advertisement.NextResult = result;

		Assert.Contains("dialog: Free Coins", Run("tap FreeCoins", "wait 1", "screen"));
		string screen = Run("tap Watch", "wait 1", "screen");

		// Only a finished video pays, giving 50 coins. Skipped and failed videos pay nothing, and
		// the coin counter shows the balance either way.
		Assert.Equal(coins, GameData.GetCurrencyBalance("coins"));
		Assert.Contains("CoinCount/Text: " + coins, screen);
	}

	[Fact]
	public void AchievementsShowAfterSignInAndUnlockOnce()
	{
		ToLevelSelect();
		PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;
		// By the time level select shows, the profile is signed in.
		Assert.True(GameCenterController.isAuthenticated);

		Run("tap LevelSelect/Achievements");
		// Two unlocks of the same achievement send one progress entry, and the achievements screen
		// opens once.
		Achievements.BuyItem();
		Achievements.BuyItem();

		Assert.Equal(1, platform.AchievementsShown);
		Assert.Single(platform.Progress);
		Assert.Equal(1, GameData.Achievement(1));
		NoErrors();
	}
}
