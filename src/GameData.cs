/*
 * Keeps the game's saved values in PlayerPrefs, loads its data sheets on first use, and connects
 * the shop sheet to the app store. The sheet is read twice for the store: AwakeEx turns its cash
 * rows into store products, and PurchaseCompleted matches a completed purchase's store id back to
 * its row to find what to grant. The named properties share private helpers that take the calling
 * member's name as their key, so a getter and its setter always meet on one key. Level, checkpoint
 * and achievement values instead build keys from a prefix and a number.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using b3Framework;

/// <summary>
/// The game's saved state and its data sheets. Every saved value lives in PlayerPrefs under the
/// name of the member that reads it; purchases with real money go through the app store.
/// </summary>
public class GameData : b3Singleton<GameData>
{
	public static string platformID = "Android";

	/// <summary>
	/// These two differ only in alpha: 1 leaves whatever takes the colour fully shown, and 0 makes
	/// it invisible.
	/// </summary>
	public static Color visible = new Color(1f, 1f, 1f, 1f);
	public static Color hidden = new Color(1f, 1f, 1f, 0f);

	#region Sheets
	/// <summary>
	/// Each cached sheet stays null until its first access. If the asset is missing, Resources.Load
	/// gives null and the cache stays null, so the next access tries to load it again.
	/// </summary>
	private static Entity_Levels levelConfig;
	private static Entity_Shopitems shopConfig;
	private static GeneralConfig generalConfig;

	public static Entity_Levels LevelConfig {
		get { return levelConfig ?? (levelConfig = Resources.Load<Entity_Levels>("Data/Entity_Levels")); }
	}

	public static Entity_Shopitems ShopConfig {
		get { return shopConfig ?? (shopConfig = Resources.Load<Entity_Shopitems>("Data/Entity_Shopitems")); }
	}

	/// <summary>
	/// Config[category, framework, platform] lists the Details of every matching row.
	/// </summary>
	public static readonly ConfigRows Config = new ConfigRows();

	/// <summary>
	/// parsedShopConfig[title, column] is that shop row's column as text.
	/// </summary>
	public static readonly ShopRows parsedShopConfig = new ShopRows();

	public class ConfigRows
	{
		public List<string> this[string category, string framework, string platform] {
			get {
				if (generalConfig == null) {
					// Only this indexer fills generalConfig, because no property wraps it as there
					// is for the other two sheets.
					generalConfig = Resources.Load<GeneralConfig>("Data/GeneralConfig");
				}
				// Each read filters the first sheet again and returns a new list. The three values
				// must match exactly, case included, and the list is empty when no row matches.
				return generalConfig.sheets[0].list
					.Where(p => p.Category == category && p.Framework == framework && p.Platform == platform)
					.Select(p => p.Details).ToList();
			}
		}
	}

	public class ShopRows
	{
		public string this[string title, string column] {
			get {
				// First throws InvalidOperationException when no row has that title, and the
				// earliest row wins when titles repeat.
				Entity_Shopitems.Param row = ShopConfig.sheets[0].list.First(p => p.Title == title);
				// column must name a public field of Param, not a property. Otherwise GetField
				// gives null and the GetValue call on it throws. A float field holding 1.5 comes
				// back as "1.5" on any device culture.
				return Convert.ToString(typeof(Entity_Shopitems.Param).GetField(column).GetValue(row), CultureInfo.InvariantCulture);
			}
		}
	}
	#endregion

	#region Store
	/// <summary>
	/// This runs when the singleton wakes. Only rows that have isCurrency set and a non-empty
	/// UnibillID become products, each priced from the sheet's Price.
	/// </summary>
	protected override void AwakeEx ()
	{
		// Every cash row of the shop sheet is a product of the store.
		AppStore.Initialise(ShopConfig.sheets[0].list
			.Where(p => p.isCurrency && !string.IsNullOrEmpty(p.UnibillID))
			.Select(p => new PurchasableItem { Id = p.UnibillID, Price = (decimal)p.Price }));
		// Removing each handler before adding it keeps a single subscription if AwakeEx runs
		// again, so one purchase is not credited twice.
		AppStore.onPurchaseComplete -= PurchaseCompleted;
		AppStore.onPurchaseComplete += PurchaseCompleted;
		AppStore.onTransactionsRestored -= TransactionsRestored;
		AppStore.onTransactionsRestored += TransactionsRestored;
	}

	public static bool BillerReady()
	{
		return AppStore.Ready;
	}

	/// <summary>
	/// Null for an id the store does not sell.
	/// </summary>
	public static string GetLocalizedPrice(string id)
	{
		PurchasableItem item = AppStore.GetPurchasableItemById(id);
		return item == null ? null : item.localizedPriceString;
	}

	public static string GetCurrency()
	{
		return AppStore.CurrencySymbol;
	}

	public static void initiatePurchase(string id)
	{
		// An id the store does not know passes null to InitiatePurchase.
		AppStore.InitiatePurchase(AppStore.GetPurchasableItemById(id));
	}

	public static void RestorePurchases()
	{
		AppStore.RestoreTransactions();
	}

	/// <summary>
	/// Credits what the row's Action grants: "currency:amount", or the name of a saved flag to set.
	/// </summary>
	private static void PurchaseCompleted(PurchasableItem item)
	{
		// First throws when no row carries the purchased item's UnibillID.
		Entity_Shopitems.Param row = ShopConfig.sheets[0].list.First(p => p.UnibillID == item.Id);
		// For example, "Coins:500" splits into two parts and credits 500 to Coins. An Action with
		// no colon, or with two or more, takes the else branch with its first part as the name, so
		// "a:b:c" passes "a".
		string[] grant = row.Action.Split(':');
		if (grant.Length == 2) {
			// decimal.Parse uses the invariant culture, so "500.5" is read with a point.
			// CreditBalance then drops the fraction.
			CreditBalance(grant[0], decimal.Parse(grant[1], CultureInfo.InvariantCulture));
		} else {
			b3Lib.CallMethod<GameData>(grant[0], true, null);
		}
	}

	private static void TransactionsRestored(bool success)
	{
		// GameObject.Find gives null when no active object is named MMOverview, so a restore can
		// only be reported while that object is in the scene.
		GameObject.Find("MMOverview").GetComponent<CreateModal>().CreatePurchasesRestored(success);
	}
	#endregion

	#region Currency
	public static int GetCurrencyBalance(string currency)
	{
		// A currency never credited reads as 0, which is PlayerPrefs' value for a missing key.
		return PlayerPrefs.GetInt("Balance_" + currency);
	}

	public static void CreditBalance(string currency, decimal amount)
	{
		// The cast to int truncates toward zero, so crediting 2.9 adds 2. An amount beyond int's
		// range makes the cast throw OverflowException.
		PlayerPrefs.SetInt("Balance_" + currency, GetCurrencyBalance(currency) + (int)amount);
	}

	public static void DebitBalance(string currency, decimal amount)
	{
		// There is no floor here: debiting 150 from a balance of 100 saves -50.
		PlayerPrefs.SetInt("Balance_" + currency, GetCurrencyBalance(currency) - (int)amount);
	}
	#endregion

	#region Saved values
	/// <summary>
	/// Removes everything saved, the coin balance included.
	/// </summary>
	public static void ClearAll()
	{
		// This also wipes every flag, level state, checkpoint and setting below, along with any
		// other PlayerPrefs key the game has written.
		PlayerPrefs.DeleteAll();
	}

	/// <summary>
	/// Sets the saved count with the given name, e.g. Set("Magnet", 2).
	/// </summary>
	public static void Set(string name, int value)
	{
		b3Lib.CallMethod<GameData>(name, value, null);
	}

	/// <summary>
	/// Takes the LevelStateTK2D names and saves their number, read back against LevelState.
	/// </summary>
	public static void LevelState(int level, string state)
	{
		// Enum.Parse is case-sensitive here and throws ArgumentException for a name outside
		// LevelStateTK2D. For example, "Playable" for level 3 saves 2 under the key "LevelState3".
		PlayerPrefs.SetInt("LevelState" + level, (int)Enum.Parse(typeof(LevelStateTK2D), state));
	}

	/// <summary>
	/// Each of these pairs builds its key from a prefix and the number, so Checkpoint(4) reads
	/// "Checkpoint4". These keys are separate from the single CheckPointPos and StartPos values
	/// below.
	/// </summary>
	public static int LevelState(int level) { return PlayerPrefs.GetInt("LevelState" + level); }
	public static void LevelPrice(int level, int price) { PlayerPrefs.SetInt("LevelPrice" + level, price); }
	public static int LevelPrice(int level) { return PlayerPrefs.GetInt("LevelPrice" + level); }
	public static void Checkpoint(int level, float position) { PlayerPrefs.SetFloat("Checkpoint" + level, position); }
	public static float Checkpoint(int level) { return PlayerPrefs.GetFloat("Checkpoint" + level); }
	public static void Achievement(int number, int value) { PlayerPrefs.SetInt("Achievement" + number, value); }
	public static int Achievement(int number) { return PlayerPrefs.GetInt("Achievement" + number); }

	/// <summary>
	/// The compiler fills key with the name of the calling member, so the getter and setter of
	/// Lives both use "Lives". Renaming a property below moves it to a new key, and its old saved
	/// value then reads as unset.
	/// </summary>
	static int GetInt([CallerMemberName] string key = null) { return PlayerPrefs.GetInt(key); }
	static void SetInt(int value, [CallerMemberName] string key = null) { PlayerPrefs.SetInt(key, value); }
	static float GetFloat([CallerMemberName] string key = null) { return PlayerPrefs.GetFloat(key); }
	static void SetFloat(float value, [CallerMemberName] string key = null) { PlayerPrefs.SetFloat(key, value); }
	/// <summary>
	/// Any stored value but 1 reads as false, a missing key included, so a fresh install starts
	/// with every flag off.
	/// </summary>
	static bool GetBool([CallerMemberName] string key = null) { return PlayerPrefs.GetInt(key) == 1; }
	static void SetBool(bool value, [CallerMemberName] string key = null) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
	static string GetString([CallerMemberName] string key = null) { return PlayerPrefs.GetString(key); }
	static void SetString(string value, [CallerMemberName] string key = null) { PlayerPrefs.SetString(key, value); }

	public static bool FirstRun { get { return GetBool(); } set { SetBool(value); } }
	public static bool Version2 { get { return GetBool(); } set { SetBool(value); } }
	public static bool Tutorial { get { return GetBool(); } set { SetBool(value); } }
	public static bool GoToLevel { get { return GetBool(); } set { SetBool(value); } }
	public static bool GameCenter { get { return GetBool(); } set { SetBool(value); } }
	public static bool NewItem { get { return GetBool(); } set { SetBool(value); } }
	public static bool NewAchievement { get { return GetBool(); } set { SetBool(value); } }
	public static bool CircleGuide { get { return GetBool(); } set { SetBool(value); } }
	public static bool UnlockReviveBox { get { return GetBool(); } set { SetBool(value); } }
	public static bool ShopExtraLife { get { return GetBool(); } set { SetBool(value); } }
	public static bool Level10ExtraLife { get { return GetBool(); } set { SetBool(value); } }
	public static bool SuperSuitEnabled { get { return GetBool(); } set { SetBool(value); } }
	public static bool DoubleCoins { get { return GetBool(); } set { SetBool(value); } }

	/// <summary>
	/// Unset volumes read as 0, not as full volume.
	/// </summary>
	public static float MusicVol { get { return GetFloat(); } set { SetFloat(value); } }
	public static float SFXVol { get { return GetFloat(); } set { SetFloat(value); } }
	public static float StartPos { get { return GetFloat(); } set { SetFloat(value); } }
	public static float CheckPointPos { get { return GetFloat(); } set { SetFloat(value); } }
	public static float SuperSuitHealth { get { return GetFloat(); } set { SetFloat(value); } }
	public static float TotalRotations { get { return GetFloat(); } set { SetFloat(value); } }

	/// <summary>
	/// An unset string reads as empty, not null.
	/// </summary>
	public static string SelectedCharacter { get { return GetString(); } set { SetString(value); } }
	public static string CharacterSprites { get { return GetString(); } set { SetString(value); } }

	public static int Lives { get { return GetInt(); } set { SetInt(value); } }
	public static int RevivePrice { get { return GetInt(); } set { SetInt(value); } }
	public static int WatchVideoReward { get { return GetInt(); } set { SetInt(value); } }
	public static int BestDistance { get { return GetInt(); } set { SetInt(value); } }
	public static int HighScore { get { return GetInt(); } set { SetInt(value); } }

	public static int SmallBoost { get { return GetInt(); } set { SetInt(value); } }
	public static int BigBoost { get { return GetInt(); } set { SetInt(value); } }
	public static int SlowMo { get { return GetInt(); } set { SetInt(value); } }
	public static int Shrink { get { return GetInt(); } set { SetInt(value); } }
	public static int SuperSuit { get { return GetInt(); } set { SetInt(value); } }
	public static int Magnet { get { return GetInt(); } set { SetInt(value); } }

	public static int Astronauts { get { return GetInt(); } set { SetInt(value); } }
	public static int Army { get { return GetInt(); } set { SetInt(value); } }
	public static int Underpants { get { return GetInt(); } set { SetInt(value); } }
	public static int ManSuit { get { return GetInt(); } set { SetInt(value); } }
	public static int Monkey { get { return GetInt(); } set { SetInt(value); } }
	public static int Superman { get { return GetInt(); } set { SetInt(value); } }

	public static int TotalTimesPlayed { get { return GetInt(); } set { SetInt(value); } }
	public static int TotalDeaths { get { return GetInt(); } set { SetInt(value); } }
	public static int TotalRevives { get { return GetInt(); } set { SetInt(value); } }
	public static int TotalCoinsPickedUp { get { return GetInt(); } set { SetInt(value); } }
	public static long TotalCoinsUsed { get { return GetInt(); } set { SetInt((int)value); } }
	public static int TotalBuysFromShop { get { return GetInt(); } set { SetInt(value); } }
	public static int TotalCharacterChanges { get { return GetInt(); } set { SetInt(value); } }
	public static int TotalCleanSectors { get { return GetInt(); } set { SetInt(value); } }
	public static int TotalGameCompletes { get { return GetInt(); } set { SetInt(value); } }
	public static int TotalSingleLifeGameCompletes { get { return GetInt(); } set { SetInt(value); } }
	#endregion
}
