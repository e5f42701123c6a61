/*
 * Drives the title and level-select menu: Awake caches scene objects into static fields and picks
 * a full profile reset or a Version2 upgrade from GameData flags, and Start either jumps straight
 * to the level select or plays the title theme. The Play*Theme methods switch the music and the
 * banner ad, and on the level select they also scroll the list to the furthest playable level and
 * fade in the free-coins panel. RefreshUI pushes GameData into the coin label and the shop, level
 * and settings controllers after a 0.1 s delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using b3Framework;

public class MainMenuOverview : MonoBehaviour {

	#region Singleton
	public int furthestPlayableCheckpoint = 0;


	/// <summary>
	/// Static references outlive a scene load, and Unity's overloaded == reports destroyed objects
	/// as null, so after a reload Awake finds these objects again.
	/// </summary>
	public static ShopController shopController;
	public static LevelController levelController;
	public static SettingsController settingsController;
	public static GameObject coinCount;
	public static GameObject dimBG;
	public static GameObject coin;
	public static b3Button invisibleStartButton;
	public static b3Panel freeCoins;
	private static tk2dTextMesh coinCountText;

	private static bool shownOffline = false;

	void Awake(){
		if (coinCount == null) {
			coinCount = GameObject.Find ("CoinCount");
		}
		coin = coinCount.transform.FindChild("Icon").gameObject;
		if(dimBG == null){
			dimBG = GameObject.Find ("dimBG");
		}
		coinCountText = coinCount.transform.FindChild("Text").GetComponent<tk2dTextMesh>();
		if(shopController == null){
			shopController = GameObject.Find ("Shop").GetComponent<ShopController>();
		}
		if(levelController == null){
			levelController = GameObject.Find("LevelSelect").GetComponent<LevelController>();
		}
		if (settingsController == null) {
			settingsController = GameObject.Find ("Settings").GetComponent<SettingsController>();
		}
		if (invisibleStartButton == null) {
			invisibleStartButton = GameObject.Find("InvisibleStartButton").GetComponent<b3Button>();
		}
		if (freeCoins == null) {
			freeCoins = GameObject.Find ("FreeCoins").GetComponent<b3Panel> ();
		}
		// A cleared profile gets the full ResetProfile, which sets both FirstRun and Version2. A
		// profile that has run before but lacks Version2 gets only Version2Defaults, so neither
		// branch repeats once its flags are saved.
		if (!GameData.FirstRun) {
			ResetProfile ();
		} else if(!GameData.Version2) {
			Version2Defaults();
		}
		settingsController.transform.FindChild ("TabContents").FindChild("Profile").FindChild("DevReset").gameObject.SetActive(b3Core.instance.mode == Mode.DebugMode);
		settingsController.transform.FindChild ("TabContents").FindChild("Profile").FindChild("DevResetButton").gameObject.SetActive(b3Core.instance.mode == Mode.DebugMode);

		// With a LoadManager in the scene, the shutters open after 3 s and switch to normal once
		// opening calls back.
		if (GameObject.Find ("LoadManager")) {
			StartCoroutine(setTimeout (3f, () => {
				GameManager.OpenShutters (()=>{GameManager.NormalShutters ();});
			}));
		}
	}

	void Start () {
		PreloadAudio ();
		HideBannerAd ();
		UpdateVolume ();
		furthestPlayableCheckpoint = 0;
		freeCoins.GetComponent<b3Button>().UpdatePosition();
		freeCoins.currentPos = freeCoins.transform.position;
		// GoToLevel skips the title: the hidden start button is clicked in code and the flag is
		// cleared so the next visit shows the title. When offline, the coin count is also hidden.
		if (GameData.GoToLevel) {
			invisibleStartButton.SimulateClick ();
			GameData.GoToLevel = false;
			if(!b3Core.connectedToInternet) {
				HideCoinCount();
			}
		} else {
			PlayTitleTheme();
			HideCoinCount ();
		}
		RefreshUI();
		GameData.TotalTimesPlayed++;
		b3Analytics.instance.LogScreen ("TitleScreen");
	}

	private void PreloadAudio(){
		b3Audio.PreloadMusic (new string[] {
			"JetSpin_Hustle_Title_Theme",
			"JetSpin_Hustle_Menu_Theme",
			"JetSpin_Hustle_Shop_Theme"
		});
	}

	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)){
			QuitGame ();
		}
	}

	public void QuitGame() {
		GetComponent<CreateModal> ().CreateExitGame ();
	}
	
	public void RefreshUI(){
		StartCoroutine (DelayRefresh ());
	}

	IEnumerator DelayRefresh(){
		//wait 1/10 of a second so that item in GameData is updated successfully
		yield return new WaitForSeconds(0.1f);
		//updat coin count
		coinCountText.text = GameData.GetCurrencyBalance("coins").ToString();
		//refresh state of each child
		shopController.CheckState ();
		levelController.Refresh ();
		settingsController.Refresh ();
	}

	/// <summary>
	/// This also hides the free-coins panel, and ShowCoinCount does not bring it back.
	/// </summary>
	public void HideCoinCount(){
		HideFreeCoins ();
		coinCountText.color = GameData.hidden;
		coin.GetComponent<tk2dSprite>().color = GameData.hidden;
		dimBG.GetComponent<tk2dSprite>().color = GameData.hidden;
	}

	public void ShowCoinCount(){
		coinCountText.color = GameData.visible;
		coin.GetComponent<tk2dSprite>().color = GameData.visible;
		dimBG.GetComponent<tk2dSprite>().color = GameData.visible;
	}

	public void ResetProfile(){
		ResetProfile (false);
	}

	public void DevReset(){
		ResetProfile (true);
	}

	public void PlayTitleTheme(){
		b3Audio.PlayMusic ("JetSpin_Hustle_Title_Theme", true, 1.0f);
		if (b3Screen.CurrentScreen () == "TitleScreen") {
			HideBannerAd ();
		}
	}

	public void PlayMenuTheme(){
		b3Audio.PlayMusic ("JetSpin_Hustle_Menu_Theme", true, 1.0f);
		HideBannerAd ();
		// Walks levels from 0 and stops at the first one that is not Watched (playable), so
		// furthestPlayableCheckpoint is the last level in an unbroken playable run from the start.
		for (int i = 0; i < GameData.LevelConfig.sheets[0].list.Count; i++) {
			if(GameData.LevelState(i) == (int)LevelState.Watched){
				furthestPlayableCheckpoint = i;
			} else {
				break;
			}
		}
		// The scroll position is the furthest level divided by the level count minus two; 17
		// levels with furthestPlayableCheckpoint 5 give 5 / 15 ≈ 0.33. If level 0 is not Watched,
		// the field keeps its earlier value.
		levelController.levelScroller.SetScrollPercentWithoutEvent ((float)furthestPlayableCheckpoint / (GameData.LevelConfig.sheets[0].list.Count-2));
		if(b3Core.connectedToInternet) {
			StartCoroutine(DelayShowFreeCoins());
		}
	}

	public void PlayShopTheme(){
		b3Audio.PlayMusic ("JetSpin_Hustle_Shop_Theme", true, 1.0f);
		ShowBannerAd ();
		GameData.NewItem = true;
		levelController.HideNewItem ();
	}

	public void HideFreeCoins(){
		freeCoins.instantHide ();
	}

	/// <summary>
	/// This is handed to PlayIn as its callback, so when it runs the panel is hidden again if the
	/// player has left LevelSelect or gone offline.
	/// </summary>
	private void FreeCoinsCheck(){
		if(b3Screen.CurrentScreen() != "LevelSelect" || !b3Core.connectedToInternet) {
			HideFreeCoins();
		}
	}

	IEnumerator DelayShowFreeCoins(){
		// Both conditions are read again after the 0.5 s wait, so a screen change or a lost
		// connection during the wait hides the panel instead.
		yield return new WaitForSeconds (0.5f);
		if (b3Screen.CurrentScreen () == "LevelSelect" && b3Core.connectedToInternet) {
			freeCoins.PlayIn(FreeCoinsCheck);
		} else {
			HideFreeCoins();
		}
	}

	public void UpdateVolume(){
		b3Audio.UpdateMusicVolume (GameData.MusicVol);
		b3Audio.UpdateSFXVolume (GameData.SFXVol);
	}

	public void ShowBannerAd() {
		b3Ads.instance.show ();
	}

	public void HideBannerAd(){
		b3Ads.instance.hide ();
	}

	public void RestorePurchases()
	{
		GameData.RestorePurchases();
		RefreshUI();
	}

	#endregion

	#region Functions
	/// <summary>
	/// Inventory counts, the coin balance and the doubler are read before ClearAll wipes GameData
	/// and are written back afterwards. A reset therefore keeps purchases while levels, lives,
	/// settings and prices return to their defaults.
	/// </summary>
	public void ResetProfile(bool devReset){
		int smallBoost = GameData.SmallBoost;
		int bigBoost = GameData.BigBoost;
		int supersuit = GameData.SuperSuit;
		int shrinkray = GameData.Shrink;
		int magnet = GameData.Magnet;
		int slowmo = GameData.SlowMo;
		int army = GameData.Army;
		int boxers = GameData.Underpants;
		int suit = GameData.ManSuit;
		int monkey = GameData.Monkey;
		int caped = GameData.Superman;
		int coins = GameData.GetCurrencyBalance("coins");
		bool doubler = GameData.DoubleCoins;

		GameData.ClearAll ();

		GameData.Lives = 2;
		GameData.ShopExtraLife = false;
		GameData.Level10ExtraLife = false;
		GameData.SuperSuitHealth = 5;
		GameData.SuperSuitEnabled = false;
		GameData.RevivePrice = 500;
		GameData.SelectedCharacter = "Astronauts";
		GameData.CharacterSprites = GameData.parsedShopConfig["Astronauts", "Sprite"];
		GameData.BestDistance = 0;
		GameData.CircleGuide = true;
		GameData.MusicVol = 1.0f;
		GameData.SFXVol = 1.0f;
		GameData.DoubleCoins = doubler;
		GameData.Astronauts = 1;
		GameData.WatchVideoReward = 50;
		GameData.StartPos = 0.0f;
		GameData.CheckPointPos = 0.0f;
		// Level 0 starts Playable and every later level starts Locked, each with its price copied
		// from the level sheet's Cost column.
		GameData.LevelState (0, "Playable");
		GameData.CreditBalance ("coins", coins);

		for(int i = 1; i < GameData.LevelConfig.sheets[0].list.Count; i++){
			GameData.LevelState (i, "Locked");
			GameData.LevelPrice(i, (int)GameData.LevelConfig.sheets[0].list[i].Cost);
		}
		GameData.SmallBoost = smallBoost;
		GameData.BigBoost = bigBoost;
		GameData.SuperSuit = supersuit;
		GameData.Shrink = shrinkray;
		GameData.Magnet = magnet;
		GameData.SlowMo = slowmo;

		GameData.Army = army;
		GameData.Underpants = boxers;
		GameData.ManSuit = suit;
		GameData.Monkey = monkey;
		GameData.Superman = caped;

		//for developers
		if (devReset) {
			// Both branches empty the balance, and only a balance under 900000 is refilled to
			// 900000, so repeated dev resets alternate: 1200 coins become 900000, and 900000
			// become 0.
			if(GameData.GetCurrencyBalance("coins") >= 900000) {
				GameData.DebitBalance ("coins", GameData.GetCurrencyBalance("coins"));
			} else {
				GameData.DebitBalance ("coins", GameData.GetCurrencyBalance("coins"));
				GameData.CreditBalance("coins", 900000);
			}
			
			// Levels 0 and 1 become Playable, levels 2 to 15 become Unlocked and get fixed
			// checkpoint values, and all powerups, characters and the doubler are then zeroed,
			// overriding the values kept above.
			GameData.LevelState (0, "Playable");
			GameData.LevelState (1, "Playable");
			for(int i = 2; i <= 15; i++){
				GameData.LevelState(i, "Unlocked");
			}
			GameData.Checkpoint(2, 12289);
			GameData.Checkpoint(3, 26148);
			GameData.Checkpoint(4, 37909);
			GameData.Checkpoint(5, 50927);
			GameData.Checkpoint(6, 61819);
			GameData.Checkpoint(7, 74876);
			GameData.Checkpoint(8, 85794);
			GameData.Checkpoint(9, 97135);
			GameData.Checkpoint(10, 112255);
			GameData.Checkpoint(11, 126955);
			GameData.Checkpoint(12, 139508);
			GameData.Checkpoint(13, 152810);
			GameData.Checkpoint(14, 166975);
			GameData.Checkpoint(15, 179565);
			GameData.SmallBoost = 0;
			GameData.BigBoost = 0;
			GameData.SuperSuit = 0;
			GameData.Shrink = 0;
			GameData.Magnet = 0;
			GameData.SlowMo = 0;
			GameData.Army = 0;
			GameData.Underpants = 0;
			GameData.ManSuit = 0;
			GameData.Monkey = 0;
			GameData.Superman = 0;
			GameData.DoubleCoins = false;
		}

		// RefreshUI reads GameData only after 0.1 s, so the flags set below are already stored
		// when the UI refreshes. With FirstRun set, Awake no longer resets the profile.
		RefreshUI ();
		GameData.FirstRun = true;
		GameData.Version2 = true;
	}

	private void Version2Defaults(){
		GameData.SelectedCharacter = "Astronauts";
		GameData.CharacterSprites = "Spacemen_flying_72dpi_0007_Group-17-copy-5";
		GameData.LevelState (0, "Playable");
		GameData.Astronauts = 1;
		// Army ownership is clamped to 0 or 1, and lives are rebuilt as 2 plus one per extra-life
		// flag, so with both flags set Lives becomes 4.
		GameData.Army = GameData.Army > 0 ? 1 : 0;
		GameData.Lives = 2;
		GameData.Lives += GameData.ShopExtraLife ? 1 : 0;
		GameData.Lives += GameData.Level10ExtraLife ? 1 : 0;

		RefreshUI ();
		GameData.Version2 = true;
	}

	private IEnumerator setTimeout(float time, UnityEngine.Events.UnityAction callback){
		yield return new WaitForSeconds (time);
		callback();
		yield return true;
	}
	#endregion
}
