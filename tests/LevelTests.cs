/*
 * Plays level rows through the start program's commands and checks the run's state at each stage.
 * StartLevel builds a profile and leaves the power-ups dialog open with the run paused. Tapping
 * Play starts the run, and RunTo then steps the engine until the spinning pair reaches a given x
 * along the course. Hits, pickups, checkpoints and triggers sit at fixed places in the level, so
 * the x passed to RunTo decides which of them the pair has met when the assertions read GameData,
 * the statics and the scene objects.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using GooglePlayGames;
using b3Framework;
using Xunit;

public class LevelTests : GameTest
{
	/// <summary>
	/// Paths under the open dialog's clone. Items adds the power-ups panel, whose left and right
	/// panels each hold one equipped slot.
	/// </summary>
	const string Dialog = "DialogBox(Clone)/";
	const string Items = Dialog + "Powerups/";

	/// <summary>Plays a row from level select and waits until the power-ups dialog is there.</summary>
	static void StartLevel(Action change = null, int row = 1)
	{
		PlayRow(row, change);
		// Two seconds lets the row's scene load and the power-ups dialog open before a test taps
		// anything.
		Run("wait 2");
	}

	static LevelOverview Overview { get { return Find<LevelOverview>("Overview"); } }

	/// <summary>Lets the run go on until the pair passes x, or stops.</summary>
	static void RunTo(float x)
	{
		// Capped at 3000 engine steps, so a run that stalls short of x cannot loop forever. It
		// also stops once the game leaves the running state, for example on a death, so the
		// assertions that follow see that state.
		for (int i = 0; i < 3000 && X < x && Overview.gameState == GameState.running; i++) Engine.Step();
	}

	[Fact]
	public void ThePowerUpsDialogSellsEquipsAndSwapsOnePerSide()
	{
		// Starting from 1000 coins, the first tap leaves 750, so that item costs 250. SlowMo
		// starts at one owned.
		StartLevel(() => { GameData.CreditBalance("coins", 1000); GameData.SlowMo = 1; });
		Assert.Contains("dialog: Power Ups", Run("screen"));
		Assert.Equal(GameState.paused, Overview.gameState);

		// Buying the item equips it at once, so its owned count stays at zero.
		Run("tap " + Items + "Panel_Left/PowerItem1", "wait 0.5");
		Assert.Equal(750, GameData.GetCurrencyBalance("coins"));
		Assert.Equal(0, GameData.SmallBoost);
		Assert.Equal("Small Boost", Text(Items + "Desc1"));

		// Swapping the left slot returns the small boost to the owned count and takes one
		// slow-motion from it.
		Run("tap " + Items + "Panel_Left/PowerItem2", "wait 0.5");
		Assert.Equal(1, GameData.SmallBoost);
		Assert.Equal(0, GameData.SlowMo);
		Assert.Equal("Slow-Motion", Text(Items + "Desc1"));
		Assert.Equal("SlowMo", Overview.leftPowerUp.action);

		// Tapping the equipped item again unequips it and puts it back in the count.
		Run("tap " + Items + "Panel_Left/PowerItem2", "wait 0.5");
		Assert.Equal(1, GameData.SlowMo);
		Assert.Equal("None Selected", Text(Items + "Desc1"));

		Run("tap " + Items + "Panel_Right/PowerItem6", "wait 0.5");
		Assert.Equal("Coin Magnet", Text(Items + "Desc2"));
		Assert.Equal("Magnet", Overview.rightPowerUp.action);

		// Four seconds without a tap closes the dialog by itself and starts the run.
		Run("wait 4");
		Assert.DoesNotContain("dialog:", Run("screen"));
		Assert.Equal(GameState.running, Overview.gameState);
		NoErrors();
	}

	[Fact]
	public void TooFewCoinsForAPowerUpOpenBuyCoinsWhichAnswersUnpaid()
	{
		StartLevel();

		// With no coins the third left item cannot be bought, so Buy Coins opens instead.
		string screen = Run("tap " + Items + "Panel_Left/PowerItem3", "wait 0.5", "screen");
		Assert.Contains("dialog: Buy Coins", screen);
		Assert.Contains(Dialog + "BuyCoins/CoinPack2/ButtonGraphic/CoinValue: 20,000", screen);
		// AppStore.TestPays is false, so the store answers unpaid and the balance stays at zero.
		Run("tap DialogBox(Clone)/BuyCoins/CoinPack2", "tap Buy", "wait 0.5");
		Assert.Equal(0, GameData.GetCurrencyBalance("coins"));

		Assert.Contains("dialog: Power Ups", Run("tap Cancel", "wait 0.5", "screen"));
		NoErrors();
	}

	[Fact]
	public void HoldingClockwiseTurnsThePairWithItsFlamesOn()
	{
		// With the guide off, its glow renderer is disabled. The two sprite names are sorted
		// because the test does not check which player wears which half.
		StartLevel(() => { GameData.CircleGuide = false; GameData.ManSuit = 1; GameData.SelectedCharacter = "Bankers"; });
		Assert.False(Find<MeshRenderer>("Player&Cam/Blue_Circle_glowIER").enabled);
		Assert.Equal(new[] { "Bankers_A_Float", "Bankers_B_Float" }, new[] { "player1", "player2" }
			.Select(p => Find<tk2dSprite>("Player&Cam/Player/" + p + "/Sprite").spriteName).OrderBy(n => n));
		Run("tap Play", "press Player&Cam/CW", "wait 0.5");

		Assert.True(GameObject.Find("Player&Cam/Player/player1/left_flame").activeSelf);
		Assert.NotEqual(Quaternion.identity, GameObject.Find("Player&Cam/Blue_Circle_glowIER").transform.localRotation);
		// The player sits 120 units from the pair's centre, checked to one decimal place.
		Assert.Equal(120, GameObject.Find("Player&Cam/Player/player1").transform.localPosition.magnitude, 1);

		Run("release Player&Cam/CW");

		// GameObject.Find returns null once the flame is inactive or destroyed, so releasing the
		// button puts the flame out.
		Assert.Null(GameObject.Find("Player&Cam/Player/player1/left_flame"));
		Assert.True(GameData.TotalRotations > 0);
		NoErrors();
	}

	[Fact]
	public void TheRunMovesOnAndCollectsDoubledCoins()
	{
		StartLevel(() => GameData.DoubleCoins = true);
		Run("tap Play");
		RunTo(1100);

		Assert.True(int.Parse(Text("Player&Cam/Distance/Text")) >= 14);
		// Both the static count and the on-screen counter must read 6 by x 1100 with DoubleCoins
		// on.
		Assert.Equal(6, LevelOverview.collectedCoins);
		Assert.Equal("6", Text("Player&Cam/CoinContainer/Text"));
		// A bouncing coin turns at its lowest point and keeps its speed.
		Collectable bouncing = Find<Collectable>("Level/Coins2/Coin5");
		bouncing.play();
		bouncing.bounceSpeed = 1;
		// The coin is placed 1000 ahead of the pair and well below the course. To be above -100
		// half a second later, it must have turned upward.
		bouncing.transform.position = new Vector3(X + 1000, -150, 0);
		Run("wait 0.5");
		Assert.True(bouncing.transform.position.y > -100);
		// The magnet pickup pulls coins for its shop row's time, only those within its reach.
		RunTo(3400);
		// Placed 1000 ahead, the coin is outside the magnet's reach, so 0.2 s later it has not
		// moved at all.
		Collectable far = Find<Collectable>("Level/Coins2/Coin4");
		far.play();
		Vector3 ahead = far.transform.position = new Vector3(X + 1000, 0, 0);
		Run("wait 0.2");
		Assert.Equal(ahead, far.transform.position);
		Run("wait 1");
		Assert.True(Overview.magnetOn);
		NoErrors();
	}

	[Fact]
	public void AHitCostsAHeartBlinksAndKnocksBackThenAnExtraLifeGivesItBack()
	{
		StartLevel();
		Run("tap Play");
		// The first obstacle lies before x 1790. The short wait lets the hit register.
		RunTo(1790);
		PlayerCollider player1 = Find<PlayerCollider>("Player&Cam/Player/player1");
		Run("wait 0.1");

		Assert.Equal(1, LevelOverview.numCollisions);
		// Hearts are shown as sprites, and the second heart switches from fill to outline when one
		// is lost.
		Assert.Equal("Heart_Small_outline", Find<tk2dSprite>("Player&Cam/LifeContainer/life2").spriteName);
		Assert.True(player1.IsInvoking("BlinkRed"));
		Assert.True(player1.invulnerable);
		// The non-zero velocity on player1's body is the knock-back.
		Assert.NotEqual(Vector2.zero, player1.GetComponent<Rigidbody2D>().velocity);

		// By x 2400 an extra life has refilled the heart, and the collision count stays at one.
		RunTo(2400);
		Assert.Equal("Heart_Small_fill", Find<tk2dSprite>("Player&Cam/LifeContainer/life2").spriteName);
		Assert.Equal(1, LevelOverview.numCollisions);
		NoErrors();
	}

	[Fact]
	public void ACrateIsKnockedAway()
	{
		StartLevel();
		Run("tap Play");
		// The crate lies before x 2850, so by then the pair has knocked it.
		RunTo(2850);

		GameObject crate = GameObject.Find("Level/Crates/Crate");
		Assert.NotEqual(Vector2.zero, crate.GetComponent<Rigidbody2D>().velocity);
		// With its collider off, the crate cannot be hit a second time while it flies away.
		Assert.False(crate.GetComponent<BoxCollider2D>().enabled);
		Assert.True(crate.GetComponent<SpriteChanger>().enabled);
		Run("wait 0.2");
		Assert.Equal("Crate_Broken_2", crate.GetComponent<tk2dSprite>().spriteName);
		// Enabled again, it plays its one loop again.
		SpriteChanger anim = crate.GetComponent<SpriteChanger>();
		// Turning the component off and on restarts its animation. After 0.25 s it is no longer
		// invoking ChangeSprite, so the loop ran once and stopped.
		anim.enabled = false;
		anim.enabled = true;
		Run("wait 0.25");
		Assert.False(anim.IsInvoking("ChangeSprite"));
		NoErrors();
	}

	[Fact]
	public void ACheckpointSavesProgressAndTheTriggersOnTheWayFire()
	{
		StartLevel();
		Run("tap Play");
		// By x 500 the on-screen hint has faded in.
		RunTo(500);
		Assert.True(Find<tk2dTextMesh>("Player&Cam/OST").color.a > 0);
		Assert.Equal("Hold a button to spin the pair", Text("Player&Cam/OST"));
		RunTo(1600);
		// Passing x 1600 unpauses the fire extinguisher obstacle.
		Assert.False(Find<Obstacle>("Level/Obstacles1/Fire_Extinguisher").paused);
		RunTo(2420);
		// The alert stage swaps the directional light for a red one and moves the camera off its
		// rest position (0, 0, -10).
		Assert.NotNull(GameObject.Find("Player&Cam/Red Alert Light"));
		Assert.Null(GameObject.Find("Player&Cam/Directional light"));
		Assert.NotEqual(new Vector3(0, 0, -10), GameObject.Find("Player&Cam/tk2dCamera").transform.localPosition);
		// The lamp may show either sprite at this moment, so both are accepted.
		Assert.Contains(Find<tk2dSprite>("Level/Lights/Lamp").spriteName, new[] { "lamp_off", "Enviro_72_0063_Lamp" });
		RunTo(3100);
		// The silhouettes wrap round the camera instead of falling behind it.
		foreach (Transform silhouette in GameObject.Find("Player&Cam/Silhouettes").transform)
			Assert.True(silhouette.position.x > X - b3Core.actualScreenWidth, silhouette.name);

		// Passing the checkpoint unlocks row 2 and saves 3549 as its start x.
		Assert.Equal((int)LevelState.Unlocked, GameData.LevelState(2));
		Assert.Equal(3549, GameData.Checkpoint(2));
		RunTo(3900);
		// Past x 3900 the game speed is 1.6 and the directional light is back.
		Assert.Equal(1.6f, Overview.gameSpeed);
		Assert.NotNull(GameObject.Find("Player&Cam/Directional light"));
		NoErrors();
	}

	[Fact]
	public void TheLastCheckpointEndsTheGameAndLoadsTheEnding()
	{
		// A saved checkpoint of 3549 for row 2 makes the run start there, within a few units.
		StartLevel(() => GameData.Checkpoint(2, 3549), 2);
		Run("tap Play");
		Assert.InRange(X, 3549, 3560);
		// Each band has a clone in view from the start of a later row.
		var clones = GameObject.Find("Player&Cam/Silhouettes").transform.Cast<Transform>().Where(c => c.gameObject.activeSelf);
		foreach (string band in new[] { "Top", "Middle", "Bottom" })
			Assert.Contains(clones, c => c.name.StartsWith(band) && Math.Abs(c.position.x - X) < b3Core.actualScreenWidth / 2);
		// Before x 6100 the last checkpoint ends the game with the You did it! dialog. The
		// completion counts once in each of the two totals.
		RunTo(6100);

		string screen = Run("wait 0.5", "screen");
		Assert.Contains("dialog: You did it!", screen);
		Assert.Contains(Dialog + "GameOver/New Best: New Best", screen);
		Assert.Equal(1, GameData.TotalGameCompletes);
		Assert.Equal(1, GameData.TotalSingleLifeGameCompletes);
		// Tapping Ending loads the end sequence, which has no Player&Cam, and logs that screen to
		// analytics.
		Run("tap Ending", "wait 4");
		Assert.Null(GameObject.Find("Player&Cam"));
		Assert.Contains("screen: EndSequence", b3Analytics.googleAnalytics.hits);
	}

	[Theory]
	[InlineData("Panel_Left/PowerItem1", "LeftInventory", "Player&Cam/Player/player1/Small Boost FX", 1)]
	[InlineData("Panel_Left/PowerItem3", "LeftInventory", "Player&Cam/Player/player1/Big Boost FX", 2)]
	[InlineData("Panel_Left/PowerItem2", "LeftInventory", "Player&Cam/Effects/Slow Motion", 7)]
	[InlineData("Panel_Right/PowerItem4", "RightInventory", "Player&Cam/Effects/Shrink Ray", 7)]
	[InlineData("Panel_Right/PowerItem6", "RightInventory", "Player&Cam/Effects/Coin Magnet FX", 5.5)]
	public void EachPowerUpWorksForItsTimeThenUndoesItself(string item, string inventory, string effect, float seconds)
	{
		// 1000 coins cover every item in the table. The first tap buys and equips the item, and
		// after Play the inventory button uses it.
		StartLevel(() => GameData.CreditBalance("coins", 1000));
		Run("tap " + Items + item, "wait 0.5", "tap Play", "tap Player&Cam/" + inventory, "wait 0.3");
		LevelOverview overview = Overview;
		Transform player1 = GameObject.Find("Player&Cam/Player/player1").transform;
		// The effect under test is read from the state 0.3 s after use. The move speed is compared
		// with 267.3, the value a boost must return to, and the game speed with b3Core.gameSpeed.
		bool boost = overview.moveSpeed > 267.3f, slow = overview.gameSpeed < b3Core.gameSpeed, magnet = overview.magnetOn, shrink = effect.EndsWith("Shrink Ray");

		Assert.NotNull(GameObject.Find(effect));
		Assert.True(Find<tk2dRadialSprite>("Player&Cam/" + inventory + "/ButtonGraphic/Icon").Value > 0 || shrink);
		Run("wait 1.9");
		// By 2.2 s after use, at least one of the four effects must show.
		Assert.True(boost || slow || magnet || player1.localScale.x < 1);

		// seconds is the wait beyond the 2.2 s already spent. After it, the effect object must be
		// gone and the changed value back to normal.
		Run("wait " + seconds);

		Assert.Null(GameObject.Find(effect));
		if (boost) Assert.Equal(267.3f, overview.moveSpeed, 2);
		if (slow) Assert.Equal(b3Core.gameSpeed, overview.gameSpeed);
		if (magnet) Assert.False(overview.magnetOn);
		if (shrink) Assert.Equal(1, player1.localScale.x);
		NoErrors();
	}

	[Fact]
	public void ABoostCarriesThePairThroughACleanSector()
	{
		StartLevel(() => GameData.CreditBalance("coins", 1000));
		// The small boost is used right at the start of the run.
		Run("tap " + Items + "Panel_Left/PowerItem1", "wait 0.5", "tap Play", "tap Player&Cam/LeftInventory");
		RunTo(3100);

		// Under the boost, nothing is hit up to x 3100. The sector therefore counts as clean,
		// which also sets achievement 3.
		Assert.Equal(0, LevelOverview.numCollisions);
		Assert.Equal(1, GameData.TotalCleanSectors);
		Assert.Equal(1, GameData.Achievement(3));
	}

	[Fact]
	public void TheSuperSuitTakesTheHitInsteadOfAHeart()
	{
		StartLevel(() => GameData.CreditBalance("coins", 1000));
		// The fifth item, on the right panel, is the super suit. Once used, its container replaces
		// the hearts.
		Run("tap " + Items + "Panel_Right/PowerItem5", "wait 0.5", "tap Play", "tap Player&Cam/RightInventory", "wait 1");
		Assert.NotNull(GameObject.Find("Player&Cam/SuperSuitContainer"));
		Assert.Null(GameObject.Find("Player&Cam/LifeContainer"));

		RunTo(1850);

		// The hit at x 1850 leaves the suit's fill at 0.8 and still counts as a collision.
		Assert.Equal(0.8f, Find<tk2dUIProgressBar>("Player&Cam/SuperSuitContainer/Outline/Fill").Value, 3);
		Assert.Equal(1, LevelOverview.numCollisions);
		NoErrors();
	}

	[Fact]
	public void PauseSetsVolumesContinuesRetriesAndQuits()
	{
		StartLevel();
		Run("tap Play");
		Assert.Contains("dialog: Paused", Run("tap Player&Cam/Pause", "wait 0.5", "screen"));
		Assert.Equal(GameState.paused, Overview.gameState);
		// One tap on Minus takes 0.1 off the music volume, leaving 0.9.
		Run("tap DialogBox(Clone)/Pause/MusicSlider/Minus");
		Assert.Equal(0.9f, GameData.MusicVol, 3);

		Run("tap Continue", "wait 1");
		Assert.Equal(GameState.running, Overview.gameState);
		Assert.True(X > 0);

		// The first Retry asks for confirmation, and the second restarts at x 0 with the power-ups
		// dialog.
		Run("tap Player&Cam/Pause", "wait 0.5", "tap Retry", "wait 0.5");
		Assert.Contains("dialog: Power Ups", Run("tap Retry", "wait 0.5", "screen"));
		Assert.Equal(0, X);

		Run("tap Play");
		RunTo(1100);
		// Quit also asks first. Cancel goes back to the pause dialog, and two Quit taps return to
		// level select and unload the run.
		Run("tap Player&Cam/Pause", "wait 0.5", "tap Quit", "wait 0.5");
		Assert.Contains("dialog: Paused", Run("tap Cancel", "wait 0.5", "screen"));
		Run("tap Quit", "wait 0.5", "tap Quit", "wait 2");
		Assert.Contains("screen: LevelSelect", Run("screen"));
		Assert.Null(GameObject.Find("Player&Cam"));

		// A new run counts its own coins and distance.
		Run("tap LevelSelect/LevelScroller/Levels/Level 1/LevelButton", "wait 2");
		Assert.Equal(0, LevelOverview.collectedCoins);
		Assert.Equal("0", Text("Player&Cam/Distance/Text"));
		NoErrors();
	}

	[Fact]
	public void DeathWithoutARevivePointShowsAndSavesTheGameOver()
	{
		StartLevel(() => GameData.Lives = 1);
		Run("tap Play");
		// A hand-set coin count of 17 feeds the coin value that the game over then shows.
		LevelOverview.collectedCoins = 17;
		RunTo(1850);
		// 2.5 s after the death at x 1850, the game over dialog is up.
		string screen = Run("wait 2.5", "screen");

		Assert.Contains("dialog: Game Over", screen);
		Assert.Contains(Dialog + "GameOver/dValue: 23", screen);
		Assert.Contains(Dialog + "GameOver/DarkPanel/cValue: 20", screen);
		// The score is distance times tens of coins: 23 * 2.
		Assert.Contains(Dialog + "GameOver/DarkPanel/fValue: 46", screen);
		// The distance 23 and the score 46 are both saved as bests and posted to the leaderboards.
		// One image whose name ends in Best.png is written to the data folder.
		Assert.Equal(46, GameData.HighScore);
		Assert.Contains(Dialog + "GameOver/New Best: New Best", screen);
		Assert.Equal(23, GameData.BestDistance);
		Assert.Contains(((PlayGamesPlatform)Social.Active).Scores.Values, board => board.Contains(23L));
		Assert.Contains(((PlayGamesPlatform)Social.Active).Scores.Values, board => board.Contains(46L));
		Assert.Single(Directory.GetFiles(DataFolder, "*Best.png"));

		// Share writes screenshot.png and hands a PNG to an Android activity.
		Run("tap Share", "wait 0.5");
		Assert.True(File.Exists(Path.Combine(DataFolder, "screenshot.png")));
		Assert.Contains("image/png", AndroidJavaObject.StartedActivities.Last());

		Assert.Contains("dialog: Power Ups", Run("tap Retry", "wait 0.5", "screen"));
		NoErrors();
	}

	[Theory]
	[InlineData(500, true, "Revive")]
	[InlineData(0, true, "Buy Coins")]
	[InlineData(0, false, "Oops...")]
	public void TheReviveOfferCountsDownAndRevivesWhenPaid(int coins, bool online, string next)
	{
		// With a single life and the revive box unlocked, the death offers a paid revive instead
		// of ending the run.
		StartLevel(() => { GameData.Lives = 1; GameData.UnlockReviveBox = true; GameData.CreditBalance("coins", coins); });
		Run("tap Play");
		RunTo(1850);
		string screen = Run("wait 2.5", "screen");
		Assert.Contains("dialog: Revive", screen);
		// Nine is what the countdown shows 2.5 s after the death.
		Assert.Contains(Dialog + "Revive/Countdown: 9", screen);
		if (!online) Run("net off");
		// The coins picked up on the way are taken off, so the balance is exactly the given one.
		GameData.DebitBalance("coins", LevelOverview.collectedCoins);

		// Tapping 500 pays for the revive. With exactly 500 coins the balance drops to zero and
		// the run goes on. With none, Buy Coins opens when online and Oops... when offline.
		Run("tap 500", "wait 0.5");

		if (next == "Revive")
		{
			Assert.Equal(0, GameData.GetCurrencyBalance("coins"));
			Assert.Equal(GameState.running, Overview.gameState);
			Assert.Equal(1, GameData.TotalRevives);
		}
		else Assert.Contains("dialog: " + next, Run("screen"));
	}

	[Fact]
	public void AnUnansweredReviveOfferEndsInGameOver()
	{
		StartLevel(() => { GameData.Lives = 1; GameData.UnlockReviveBox = true; });
		Run("tap Play");
		RunTo(1850);

		// Twelve seconds outlasts the countdown, after which the unanswered offer turns into the
		// game over.
		Assert.Contains("dialog: Game Over", Run("wait 12", "screen"));
	}
}
