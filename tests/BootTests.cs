/*
 * Boots the game and drives it with Run's text commands, then checks the boot components, the
 * privacy tip, the title screen, a profile kept across a reset, and the level select reached both
 * online and offline.
 */
using System.Linq;
using UnityEngine;
using b3Framework;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void BootShowsThePrivacyTipThenOpensOnTheTitleScreen()
	{
		Program.Start();
		Run("wait 1");
		GameObject core = GameObject.Find("b3Obj");
		Assert.NotNull(core.GetComponent<GameData>());
		Assert.True(core.GetComponent<GoogleAnalyticsV3>().sessionStarted);
		Assert.NotNull(core.GetComponent<b3Ads>());
		Assert.NotNull(core.GetComponent<b3Audio>());
		Assert.Contains("personal information", Text("Shutters/Down/FactText"));

		// The tip is up one second in. Three seconds later the shutters are gone, and the title
		// screen plays its theme with the coin count hidden at 0.
		string screen = Run("wait 3", "screen");

		Assert.Null(GameObject.Find("Shutters"));
		Assert.Contains("screen: TitleScreen", screen);
		Assert.Contains("music: " + Music("Title_Theme"), screen);
		Assert.Contains("CoinCount/Text: 0 (hidden)", screen);
		NoErrors();
	}

	[Fact]
	public void ASecondBootKeepsTheSavedProfile()
	{
		Boot();
		GameData.CreditBalance("coins", 300);
		// The coins survive the reset and the reboot, while FirstRun still reads true.
		Engine.Reset();

		Boot();

		Assert.Equal(300, GameData.GetCurrencyBalance("coins"));
		Assert.True(GameData.FirstRun);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheStartButtonOpensLevelSelectWithFreeCoinsOnlyOnline(bool online)
	{
		Boot();
		if (!online) Run("net off");

		string screen = Run("tap InvisibleStartButton", "wait 1", "screen");

		Assert.Contains("screen: LevelSelect", screen);
		Assert.Contains("music: " + Music("Menu_Theme"), screen);
		Assert.Contains("LevelSelect/LevelScroller/Levels/Level 1/Title: Checkpoint 1", screen);
		Assert.Equal(online, screen.Contains("FreeCoins/ButtonGraphic/Text: Free Coins"));
		Assert.NotNull(GameObject.Find("LevelSelect/GoToShopButton/ButtonGraphic/New"));
		NoErrors();
	}
}
