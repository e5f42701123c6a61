/*
 * Walks from level select into the shop and buys items there, checking the balance, owned counts
 * and button labels each purchase leaves. ToShop opens the shop and can switch to a tab. Button
 * builds the path of an item's buy button under the tab contents. Cash purchases go through
 * AppStore, where TestPays decides whether the store answers paid.
 */
using UnityEngine;
using b3Framework;
using Xunit;

public class ShopTests : GameTest
{
	const string Items = "Shop/ShopScroller/TabContents/";

	static void ToShop(string tab = null)
	{
		ToLevelSelect();
		Run("tap LevelSelect/GoToShopButton", "wait 1");
		if (tab != null) Run("tap Shop/ShopScroller/Tabs/" + tab, "wait 1");
	}

	static string Button(string item) { return Items + item + "/Panel/ShopButton"; }

	[Fact]
	public void TheShopOpensOnItsMiddleTabWithPricesAndOwnedCounts()
	{
		Profile(() => GameData.SmallBoost = 3);
		ToShop();

		// The shop opens on Power Ups, with the Characters tab hidden until tapped.
		Assert.True(GameObject.Find(Items + "Power Ups").activeSelf);
		Assert.Null(GameObject.Find(Items + "Characters"));
		Assert.Equal("3", Text(Items + "Power Ups/Small Boost (Single Use)/Box/Purchased/AmountOwned/Text"));
		// Extra Heart shows an In Use banner rather than an owned count.
		Assert.Equal("In Use", GameObject.Find(Items + "Power Ups/Extra Heart").transform.Find("Box/Purchased/PurchasedBanner/Text").GetComponent<tk2dTextMesh>().text);
		Assert.Contains(Items + "Characters/Bankers/Panel/ShopButton/ButtonGraphic/Text: 5,000", Run("tap Shop/ShopScroller/Tabs/Characters", "wait 1", "screen"));
		NoErrors();
	}

	[Fact]
	public void BuyingWithCoinsRaisesTheCountAndSellsOutAtTheCap()
	{
		// Nine small boosts are one short of the cap of 10.
		Profile(() => { GameData.SmallBoost = 9; GameData.CreditBalance("coins", 5000); });
		ToShop();

		Run("tap " + Button("Power Ups/Small Boost (Single Use)"), "wait 1");
		Run("tap " + Button("Power Ups/Extra Heart"), "wait 1");

		Assert.Equal(10, GameData.SmallBoost);
		Assert.Equal(3, GameData.Lives);
		// The small boost costs 250 and the extra heart 2500. Both buttons then read Sold Out, and
		// the heart raises the lives to 3.
		Assert.Equal(5000 - 250 - 2500, GameData.GetCurrencyBalance("coins"));
		Assert.Equal("10", Text(Items + "Power Ups/Small Boost (Single Use)/Box/Purchased/AmountOwned/Text"));
		Assert.Equal("Sold Out", Text(Button("Power Ups/Small Boost (Single Use)") + "/ButtonGraphic/SoldOutText"));
		Assert.Equal("Sold Out", Text(Button("Power Ups/Extra Heart") + "/ButtonGraphic/SoldOutText"));
		// The coin purchase is logged to analytics as a transaction with zero amounts.
		Assert.Contains("transaction: Small Boost (Single Use),Power Ups,0,0,0", b3Analytics.googleAnalytics.hits);
		Assert.Equal(1, GameData.Achievement(1));

		// A further tap at the cap buys nothing.
		Run("tap " + Button("Power Ups/Small Boost (Single Use)"), "wait 1");
		Assert.Equal(10, GameData.SmallBoost);
		NoErrors();
	}

	[Fact]
	public void TooFewCoinsOpenTheGetCoinsDialog()
	{
		ToShop();

		// Zero coins cannot cover a big boost, so Get Coins opens and nothing is added.
		Assert.Contains("dialog: Get Coins", Run("tap " + Button("Power Ups/Big Boost (Single Use)"), "wait 1", "screen"));
		Assert.Equal(0, GameData.BigBoost);
	}

	[Fact]
	public void BuyingACharacterSelectsIt()
	{
		Profile(() => GameData.CreditBalance("coins", 6000));
		ToShop("Characters");

		// Buying Bankers for 5000 out of 6000 coins owns it, selects it and sets its two sprite
		// names.
		Run("tap " + Button("Characters/Bankers"), "wait 1");

		Assert.Equal(1, GameData.ManSuit);
		Assert.Equal(1000, GameData.GetCurrencyBalance("coins"));
		Assert.Equal("Bankers", GameData.SelectedCharacter);
		Assert.Equal("Bankers_A,Bankers_B", GameData.CharacterSprites);
		Assert.Equal("Active", Text(Button("Characters/Bankers") + "/ButtonGraphic/SoldOutText"));
		Assert.Equal("Inactive", Text(Button("Characters/Astronauts") + "/ButtonGraphic/SoldOutText"));

		// Selecting Astronauts makes Bankers inactive. The purchase and this switch count as two
		// character changes.
		Run("tap " + Button("Characters/Astronauts"), "wait 1");

		Assert.Equal("Astronauts", GameData.SelectedCharacter);
		Assert.Equal("Inactive", Text(Button("Characters/Bankers") + "/ButtonGraphic/SoldOutText"));
		Assert.Equal(2, GameData.TotalCharacterChanges);
		NoErrors();
	}

	[Theory]
	[InlineData(false, 0)]
	[InlineData(true, 20000)]
	public void RealMoneyGoesToTheStoreWhichAnswersUnpaid(bool pays, int coins)
	{
		ToShop("Get Coins");
		AppStore.TestPays = pays;
		// The Super Pack sells for $2.99 and gives 20000 coins only when the store answers paid.
		Assert.Equal("$2.99", Text(Button("Get Coins/Super Pack") + "/ButtonGraphic/Text"));

		Run("tap " + Button("Get Coins/Super Pack"), "wait 1");

		Assert.Equal(coins, GameData.GetCurrencyBalance("coins"));
		NoErrors();
	}

	[Fact]
	public void APaidDoublerDoublesEveryCoinAndSellsOut()
	{
		ToShop("Get Coins");
		AppStore.TestPays = true;

		// A paid doubler sets DoubleCoins and then reads Sold Out.
		Run("tap " + Button("Get Coins/Double coins (forever)"), "wait 1");

		Assert.True(GameData.DoubleCoins);
		Assert.Equal("Sold Out", Text(Button("Get Coins/Double coins (forever)") + "/ButtonGraphic/SoldOutText"));
	}

	[Fact]
	public void OfflineCashRowsOfferRetryUntilConnected()
	{
		Program.Start();
		// Going offline before the shop loads labels the cash rows Offline. Tapping one opens
		// Oops..., and Retry keeps it open while still offline.
		Run("net off", "wait 4", "tap InvisibleStartButton", "wait 1", "tap LevelSelect/GoToShopButton", "wait 1", "tap Shop/ShopScroller/Tabs/Get Coins", "wait 1");
		Assert.Equal("Offline", Text(Button("Get Coins/Super Pack") + "/ButtonGraphic/SoldOutText"));

		string screen = Run("tap " + Button("Get Coins/Super Pack"), "wait 1", "screen");
		Assert.Contains("dialog: Oops...", screen);
		Assert.Contains("DialogBox(Clone)/Offline/Offline: You're offline", screen);
		Assert.Contains("dialog: Oops...", Run("tap Retry", "wait 1", "screen"));

		// Once back online, Retry reports Connected. Ok then shows the price again with no Offline
		// label, and no coins are given.
		Assert.Contains("dialog: Connected", Run("net on", "tap Retry", "wait 1", "screen"));
		screen = Run("tap Ok", "wait 1", "screen");
		Assert.Contains(Button("Get Coins/Super Pack") + "/ButtonGraphic/Text: $2.99", screen);
		Assert.DoesNotContain(Button("Get Coins/Super Pack") + "/ButtonGraphic/SoldOutText", screen);
		Assert.Equal(0, GameData.GetCurrencyBalance("coins"));
	}
}
