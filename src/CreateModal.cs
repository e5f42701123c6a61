/*
 * Builds every pop-up dialog from one reusable modal box and dimmer panel, which are loaded from
 * Resources on the first Modal call and reused afterwards. Each Create method calls Modal to size,
 * centre and open the box, then Content to swap in a named content prefab, then adds buttons whose
 * delegates route to the private handlers below. Content objects are cached by resource name and
 * only deactivated when hidden, so the content field points at the box currently shown. Handlers
 * chain dialogs through calledFromBox, which records which box led to the current one so Cancel
 * can go back there. Modal must run before Content, HidePanel or DestroyModal, since modal and
 * dimmer stay null until then.
 */
using UnityEngine;
using System.Collections;
using b3Framework;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Class to create modal dialogs dynamically.
/// Only have to create one instance on main user interactive screen and future dialogues be spawned from this instance via uniform access and setup.
/// </summary>

public class CreateModal : MonoBehaviour
{
	public string title;

	//sliders
	private tk2dUIScrollbar musicSlider;
	/// <summary>
	/// musicSlider and sfxSlider are looked up again on every CreatePause; musicSlider is assigned
	/// nowhere else, so while it is null no pause box has been built yet.
	/// </summary>
	private tk2dUIScrollbar sfxSlider;

	//overview controllers
	private LevelOverview overview;
	/// <summary>
	/// Found by object name in Awake, so in a scene without that object the field stays null;
	/// handlers that use overview or mainMenu without a check only work in the matching scene.
	/// </summary>
	private MainMenuOverview mainMenu;

	//the modal type
	private b3Modal modal;

	//the dimmer background to be added to all modals
	private b3Panel dimmer;

	//modal strings, colors and objects
	public string button1Text = "Quit";
	public string button2Text = "Continue";
	/// <summary>
	/// These are Resources paths; CreateRevive appends "WithCoin" to button2ImageResourePath, so a
	/// prefab with that suffix must sit beside the green button prefab.
	/// </summary>
	public string button1ImageResourePath = "Prefabs/Modal/RedButton";
	public string button2ImageResourePath = "Prefabs/Modal/GreenButton";

	//content for modal, stores content currently instantiated in scene
	private GameObject content;
	//caching components within main dialog box
	private tk2dTextMesh countDown;
	private tk2dSlicedSprite timer;

	/// <summary>
	/// Name of the box that opened the current one, set by Quit, Revive, CreatePowerups and
	/// CreateOffline and read by CancelQuit and CancelBuyCoins to decide where Cancel returns.
	/// </summary>
	private string calledFromBox;

	/// <summary>
	/// meter and dValue are looked up on the first game-over display only, which works because the
	/// GameOver content is reused from the cache rather than rebuilt.
	/// </summary>
	private b3Text meter;

	private tk2dTextMesh dValue;

	//content cache, sacrifice RAM for the ultimate set and forget convenience
	private Dictionary<string, GameObject> cachedContent = new Dictionary<string,GameObject>();

	// Use this for initialization
	void Awake () 
	{
		// In a scene that holds only one of these controllers, the other field stays null.
		if (overview == null && GameObject.Find ("Overview") != null) 
		{
			overview = GameObject.Find ("Overview").GetComponent<LevelOverview> ();
		}

		if (mainMenu == null && GameObject.Find ("MMOverview")!= null) 
		{
			mainMenu = GameObject.Find("MMOverview").GetComponent<MainMenuOverview>();
		}
	}

	/// <summary>
	/// Example: Modal(true, true, 75, 60, 5) pauses a running level, makes the box 75 by 60,
	/// centres it on the main camera, shifts its margin by 5 in y, shows the dimmer, and once open
	/// relayouts the title and buttons and shows an ad.
	/// </summary>
	public void Modal (bool nativeResolution, bool showAd = false, float width = 85, float height = 75, float yOffset = 5, UnityAction action = null)
	{
		// Only a running level is paused, so opening a box from another box does not call Pause
		// twice.
		if (overview != null && overview.gameState == GameState.running) 
		{
			overview.Pause();
		}

		// Runs only on the first call; later calls reuse the same box, which is why every Create
		// method resets the title, content and buttons.
		if (modal == null)
		{
			modal = Instantiate(UnityEngine.Resources.Load<b3Framework.b3Modal>("Prefabs/Modal/DialogBox"));
			dimmer = Instantiate(UnityEngine.Resources.Load<b3Framework.b3Panel>("Prefabs/Modal/Dimmer"));
			
			//set up modal for automatic positioning where it is instantiated
			modal.anchor = b3Layout.AnchorPositions.NoAnchor;
		}

		//adjust specifications
		modal.anchorToNative = nativeResolution;
		modal.SetSize (width, height);
		// Keeps the prefab's own z so draw order against the scene does not change.
		modal.transform.position = new Vector3 (Camera.main.transform.position.x, Camera.main.transform.position.y, modal.transform.position.z);
		modal.AdjustMargin (new Vector3 (0, yOffset, 0));

		dimmer.transform.position = new Vector3 (modal.transform.position.x, modal.transform.position.y, dimmer.transform.position.z);
		dimmer.ShowPanel ();
	
		// Starting from an empty delegate lets the += below work without null checks and always
		// hands ShowPanel a callable value.
		UnityAction openCallback = delegate{};

		//call to update the titlebar position when the parent modal is changed
		modal.UpdateTitlePosition ();

		//add an event to update title position
		openCallback += delegate {
			modal.UpdateTitlePosition ();
			modal.SetButtonLayout();
		};
		
		//add ad show call to callback on open modal
		if (showAd)
			openCallback += delegate {
				b3Ads.instance.show ();
			};

		// The caller's action is appended last, so it runs after the layout update and the ad
		// call.
		if(action != null)
			openCallback += action;

		//open the pop up
		modal.GetComponent<b3Panel> ().ShowPanel (openCallback);
	}

	/// <summary>
	/// Example: the first Content("Pause") instantiates Prefabs/Modal/Pause, parents it to the box
	/// at scale 0.75 and caches it; a later call reactivates that same object and ignores width and
	/// height.
	/// </summary>
	public void Content(string resourceName, float width = 75, float height = 75)
	{
		// Buttons from the previous box are removed before the caller adds new ones.
		modal.DestroyButtons ();

		// The previous content is only deactivated, so it stays in the cache for reuse.
		if (content != null) {
			content.SetActive(false);
		}

		if (!cachedContent.ContainsKey(resourceName))
		{
			content = Instantiate (UnityEngine.Resources.Load<GameObject> ("Prefabs/Modal/" + resourceName));
			// The name equals the cache key, which HideContent, Quit and ReviveCountDown rely on
			// when they read content.name.
			content.name = resourceName;
			content.transform.SetParent (modal.transform);
			// Width and height are percentages of the box, so 80 becomes a local scale of 0.8.
			content.transform.localScale = new Vector3(width / 100, height / 100, 1);
			content.transform.localPosition = Vector3.zero;
			
			cachedContent.Add (resourceName, content);
		}
		else
		{
			//restore cached object, making it visible and ready for use
			content = cachedContent[resourceName];
			cachedContent[resourceName].SetActive(true);
		}
	}

	/// <summary>
	/// Unlike DestroyModal, this keeps the buttons and the current content, and leaves the ad state
	/// alone.
	/// </summary>
	public void HidePanel(UnityAction callback = null)
	{
		//hide modal in main scene
		if (callback != null) {
			modal.GetComponent<b3Panel>().HidePanel(callback);
		}
		else {
			modal.GetComponent<b3Panel>().HidePanel();
		}

		dimmer.HidePanel ();
	}

	private void Continue()
	{
		// Resumes the level before closing, and the close also hides the ad shown with the pause
		// box.
		overview.Resume ();
		DestroyModal (true);
	}

	/// <summary>
	/// Quit stores content.name before opening the prompt, so Cancel here rebuilds the Pause or
	/// GameOver box that was showing; any other origin only closes the dialog.
	/// </summary>
	private void CancelQuit()
	{
		if(calledFromBox == "GameOver")
		{
			overview.GameOverBox();
		}
		else if(calledFromBox == "Pause")
		{
			CreatePause();
		}
		else
		{
			b3Log.LogError(calledFromBox + " should not create Quit");
			DestroyModal(false);
		}
	}

	private void CancelBuyCoins()
	{
		// Revive and Powerups reopen the box the player came from; every other origin closes the
		// dialog and hides the ad.
		if(calledFromBox == "Revive")
		{
			DestroyModal(false);
			overview.ShowReviveBox();
		}
		else if(calledFromBox == "Powerups")
		{
			DestroyModal(false);
			CreatePowerups();
		}
		else
		{
			DestroyModal(true);
		}
	}

	private void Quit()
	{
		// Must run before CreateQuit, which replaces content with the Quit prompt.
		calledFromBox = content.name;
		CreateQuit ();
	}

	/// <summary>
	/// Removes the buttons, optionally hides the ad, fades the dimmer, then hides the box and
	/// deactivates its content only once the hide callback fires.
	/// </summary>
	public void DestroyModal(bool hideAd)
	{	
		modal.DestroyButtons ();

		if (hideAd)
			b3Ads.instance.hide();

		dimmer.HidePanel ();

		//hide modal in main scene
		GameObject shown = content;
		modal.GetComponent<b3Panel> ().HidePanel (delegate {
			HideContent(shown);
		});
	}

	private void HideContent(GameObject shown)
	{
		// Hides the content that was showing when the box began to close, even if another box has
		// set content since; calling DestroyModal before any Content call fails on null.
		cachedContent [shown.name].SetActive (false);
	}

	/// <summary>
	/// Example: with enough coins for GameData.RevivePrice the box closes and the level revives;
	/// short of coins while online, BuyCoins opens with calledFromBox set to Revive so Cancel
	/// returns here; offline, the offline box for Revive opens.
	/// </summary>
	private void Revive()
	{
		//Revive
		if (GameData.GetCurrencyBalance("coins") >= GameData.RevivePrice) {
			DestroyModal (true);
			overview.Revive ();
		} else if (b3Core.connectedToInternet == true) {
			overview.currentDialogBox = "BuyCoins";
			calledFromBox = "Revive";
			CreateBuyCoins ();
		} else {
			overview.currentDialogBox = "Offline";
			CreateOffline("Revive");
		}
	}

	private void BuyCoins ()
	{
		//buy coins
		content.GetComponent<BuyCoins> ().buy ();

		overview.RefreshUI ();
	}

	private void FreeCoinAd()
	{
		// The box closes straight away; coins are credited only when the video reports back
		// through FreeCoinAdWatched.
		b3Ads.instance.ShowVideoAd (new UnityAction (FreeCoinAdWatched));
		DestroyModal (true);

	}

	private void FreeCoinAdWatched ()
	{
		GameData.CreditBalance ("coins", GameData.WatchVideoReward);
		// Uses mainMenu, so the reward callback expects the main menu scene.
		mainMenu.RefreshUI ();
	}

	private void GoToStore()
	{
		DestroyModal (false);

		// On the level select screen the shop is first opened by simulating its button, then the
		// coins tab is selected.
		if(b3Screen.CurrentScreen() == "LevelSelect")
		{
			GameObject.Find("GoToShopButton").GetComponent<b3Button>().SimulateClick();
		}

		GameObject.Find("Shop").GetComponent<ShopController>().ShowTab("Get Coins");
	}

	private void ResetProfile()
	{
		mainMenu.ResetProfile ();
		DestroyModal (false);
	}

	/// <summary>
	/// Example: levelNumber 12 at price 300 debits 300 coins, marks checkpoints 1 to 12 Playable
	/// and, passing checkpoint 10, grants one extra life; levelNumber 8 grants none.
	/// </summary>
	private void PurchaseLevel(int levelNumber, int price)
	{
		DestroyModal (true);
		//deduct transaction from player coins
		GameData.DebitBalance ("coins", price);

		mainMenu.furthestPlayableCheckpoint = levelNumber;

		//set unlocked levels to playable
		for(int checkpoint = 1; checkpoint <= levelNumber; checkpoint++)
		{
            // The Level10ExtraLife flag keeps the bonus life to one across all purchases.
            if (checkpoint == 10 && !GameData.Level10ExtraLife)
            {
                GameData.Lives++;
                GameData.Level10ExtraLife = true;
            }
			GameData.LevelState(checkpoint, "Playable");
		}

		//play sfx
		b3Audio.PlaySFX ("cash_register");

		mainMenu.RefreshUI ();
	}

	void LoadMainMenu()
	{
		//first hide this dialog
		DestroyModal (true);
		// The flag is set before the shutters close, and the music stop, level unload and MainMenu
		// load run only in the close callback.
		GameData.GoToLevel = true;
		GameManager.CloseShutters(delegate 
        {
			b3Audio.StopMusic();	
			GameManager.unloadLevel();
			GameManager.get().load ("MainMenu");
		});
	}

	//back to level down
	void SkipPowerupCountdown()
	{
		// Closes the power-ups box and starts play from it.
		DestroyModal (true);
		overview.Play ();
	}

	//Dialogue Boxes

	//conditions
	public void CreatePurchaseLevel(string title, int price, int levelNumber)
	{
		Modal (false, false, 85, 75, 5, null);
		modal.SetTitle ("Confirm");

		Content ("BuyLevel", 80, 80);
		// The content prefab must contain children named Text and CoinsValue with text meshes; the
		// delegates below capture levelNumber and price for the Unlock button.
		content.transform.FindChild ("Text").GetComponent<tk2dTextMesh> ().text = "Unlock " + title + " checkpoint for";
		content.transform.FindChild ("CoinsValue").GetComponent<tk2dTextMesh> ().text = price.ToString ();
	
		modal.AddButton ("Prefabs/Modal/RedButton", "Cancel", 60, 60,  delegate{DestroyModal(true);});
		modal.AddButton ("Prefabs/Modal/GreenButton", "Unlock", 60, 60, delegate{PurchaseLevel(levelNumber, price);});
	}

	public void CreateFreeCoins()
	{
		Modal (false, false, 85, 75, 5, null);
		modal.SetTitle ("Free Coins");

		Content ("Layout1", 75, 75);
		content.transform.FindChild ("Text").GetComponent<tk2dTextMesh> ().text = "Watch an ad to get " + GameData.WatchVideoReward + " coins?";

		modal.AddButton ("Prefabs/Modal/RedButton", "Cancel", 60, 60, delegate{DestroyModal(true);});
		modal.AddButton ("Prefabs/Modal/GreenButton", "Watch", 60, 60, delegate{FreeCoinAd ();});
	}

	public void CreateBuyCoins()
	{
		// If the biller is not ready no store box is built; the offline box for BuyCoins is shown
		// instead.
		if (GameData.BillerReady()) {
			Modal (true, true, 85, 70, 4.9f, null);
			modal.SetTitle ("Buy Coins");

			Content ("BuyCoins", 75, 75);
			modal.AddButton ("Prefabs/Modal/RedButton", "Cancel", 60, 60, delegate {CancelBuyCoins ();});
			modal.AddButton ("Prefabs/Modal/GreenButton", "Buy", 60, 60, delegate {BuyCoins ();});
		} else {
			CreateOffline("BuyCoins");
		}
	}

	public void CreateGoToStore(string text)
	{
		Modal (false, false, 85, 75, 5, null);
		modal.SetTitle ("Get Coins");

		Content ("GoToStore", 75, 75);
		content.transform.FindChild ("Text").GetComponent<tk2dTextMesh> ().text = text;

		modal.AddButton ("Prefabs/Modal/RedButton", "Cancel", 60, 60, delegate {DestroyModal(false);});
		modal.AddButton ("Prefabs/Modal/GreenButton", "Get Coins", 60, 60, delegate {GoToStore ();});
	}

	/// <summary>
	/// Creates the pause box.
	/// </summary>
	public void CreatePause()
	{	
		// The ad is shown before the box opens; Continue later closes it with DestroyModal(true),
		// which hides it again.
		b3Ads.instance.show ();
		Modal (true, false, 85, 75, 5, null);
		modal.SetTitle ("Paused");

		Content ("Pause", 75, 75);

		// Read before the lookups below, which is the only place musicSlider is assigned.
		bool firstPause = musicSlider == null;
		musicSlider = content.transform.FindChild ("MusicSlider").GetComponent<tk2dUIScrollbar>();
		sfxSlider = content.transform.FindChild ("SFXSlider").GetComponent<tk2dUIScrollbar>();

		// Setting the saved volumes without events keeps OnScroll from firing, which would write
		// the values back and play the beep.
		musicSlider.SetScrollPercentWithoutEvent (GameData.MusicVol);
		sfxSlider.SetScrollPercentWithoutEvent (GameData.SFXVol);

		// The content is cached, so the handlers are added on the first CreatePause call only.
		if (firstPause) {
			musicSlider.OnScroll += delegate(tk2dUIScrollbar obj) {UpdateMusicVolume ();};
			sfxSlider.OnScroll += delegate(tk2dUIScrollbar obj) {UpdateSFXVolume ();};
		}
		
		modal.AddButton (button1ImageResourePath, "Quit", 60, 60, delegate{Quit();} );

		// Buttons appear in the order added, so during the tutorial the box has only Quit and
		// Continue.
		if(!GameData.Tutorial)
			modal.AddButton (button2ImageResourePath, "Retry", 60, 60, delegate{CreateRetry();});
		
		modal.AddButton (button2ImageResourePath, "Continue", 60, 60, delegate{Continue();} );
	}

	public void CreateRetry()
	{
		Modal (true, true, 75, 60, 5, null);
		modal.SetTitle ("Retry");

		// Reuses the Quit content with new text; Cancel rebuilds the pause box rather than just
		// closing this one.
		Content ("Quit", 75, 75);
		content.transform.FindChild ("Text").GetComponent<tk2dTextMesh> ().text = "Are you sure you want to retry?";

		modal.AddButton (button1ImageResourePath, "Cancel", 60, 60, delegate{CreatePause();});
		modal.AddButton (button2ImageResourePath, "Retry", 60, 60, delegate{overview.Restart();});
	}

	public void CreateRevive()
	{
		Modal (true, false, 85, 75, 5, null);
		modal.SetTitle ("Revive");

		Content ("Revive", 75, 75);

		modal.AddButton (button1ImageResourePath, "Give Up", 60, 60, delegate{
			DestroyModal(false);
			overview.GameOverBox();	});

		// The button label is the revive price itself.
		modal.AddButton (button2ImageResourePath + "WithCoin", GameData.RevivePrice.ToString(), 60, 60, delegate{Revive();});
	}

	/// <summary>
	/// Decrements the timer in revive modal.
	/// </summary>
	public void ReviveCountDown(int time)
	{
		// Calls made while another box is shown are ignored; the countdown text is cached on first
		// use.
		if (content != null && content.name.Contains ("Revive")) {
			if (countDown == null) {
				countDown = content.transform.FindChild ("Countdown").GetComponent<tk2dTextMesh> ();
			}

			countDown.text = time.ToString();
		}
	}

	/// <summary>
	/// Creates the game over box.
	/// </summary>
	/// <param name="distance">Distance.</param>
	/// <param name="score">Score.</param>
	public void CreateGameOver(int distance, int score, int coinsCollected, int revivesUsed, bool ending = false)
	{
		b3Ads.instance.show ();
		Modal (true, false, 85, 75, 5, null);

		//initialize stats from overview
		Content ("GameOver", 75, 75);
		//leaderboards button action
		System.Action Leaderboard = delegate(){overview.transform.GetComponent<GameCenterController>().ShowLeaderboard();};
		// The leaderboard action is set each time the box is built and reads GameCenterController
		// from the overview object.
		content.transform.FindChild("LeaderboardButton").GetComponent<b3Button>().SetAction(Leaderboard, false);

		if (dValue == null) {
			dValue = content.transform.FindChild("dValue").GetComponent<tk2dTextMesh>();
		}

		content.transform.FindChild("DarkPanel").FindChild ("rValue").GetComponent<tk2dTextMesh>().text = revivesUsed.ToString();
		content.transform.FindChild("DarkPanel").FindChild ("cValue").GetComponent<tk2dTextMesh>().text = coinsCollected.ToString();
		content.transform.FindChild("DarkPanel").FindChild ("fValue").GetComponent<tk2dTextMesh>().text = score.ToString();

		dValue.text = distance.ToString();

		if (meter == null) {
			meter = dValue.transform.FindChild ("m").GetComponent<b3Text> ();
		}

		// Re-anchors the unit label after the distance text changes so it sits at the end of the
		// new number.
		meter.AnchorToEndOfParent ();
		// Example: with a best of 1200, a distance of 1500 shows the New Best marker and 1200 does
		// not, since the test is strictly greater.
		content.transform.FindChild("New Best").gameObject.SetActive (distance > GameData.BestDistance);

		// ending swaps the normal Quit, Share and Retry buttons for a single button that loads the
		// ending.
		if (!ending) {
			modal.SetTitle ("Game Over");
	
			modal.AddButton (button1ImageResourePath, "Quit", 60, 60, delegate { Quit (); });
			modal.AddButton (button2ImageResourePath, "Share", 60, 60, delegate { Share (distance); });
			modal.AddButton (button2ImageResourePath, "Retry", 60, 60, delegate { overview.Restart (); });
		} else {
			modal.SetTitle ("You did it!");

			modal.AddButton(button2ImageResourePath, "Ending", 60, 60,  delegate { 
				overview.GetComponent<SceneManager>().loadEnding();
				DestroyModal(true); });
		}
	}

	void Share(int distance)
	{
		// Shares a fixed message containing the distance in metres.
		b3Share.instance.Share ("I travelled " + distance.ToString() + "m in JetSpin Hustle. Download for free on Android and iOS at http://download.example/app ", string.Empty, string.Empty, "JetSpin Hustle", null, null);
	}

	public void CreateQuit()
	{
		Modal (true, true, 75, 60, 5, null);
		modal.SetTitle ("Quit");

		Content ("Quit", 75, 75);
		content.transform.FindChild ("Text").GetComponent<tk2dTextMesh> ().text = "Are you sure you want to quit?";

		modal.AddButton (button1ImageResourePath, "Cancel", 60, 60, delegate{CancelQuit();});
		modal.AddButton (button2ImageResourePath, "Quit", 60, 60, delegate{LoadMainMenu();});
	}

	public void CreatePowerups()
	{
		// A shorter box with a smaller y offset than the default, and content at full scale.
		Modal (true, true, 85, 70, 3.9f, null);
		modal.SetTitle ("Power Ups");


		Content ("Powerups", 100, 100);
		// Recorded so that cancelling a coin purchase started here returns to this box.
		calledFromBox = content.name;

		content.GetComponent<PowerItemManager> ().Show ();
		modal.AddButton (button2ImageResourePath, "Play", 60, 60, delegate{SkipPowerupCountdown();});
	}

	public void CreateResetProfile()
	{
		Modal (false, false, 85, 75, 5, null);
		modal.SetTitle ("Reset Profile");

		Content ("ResetProfile", 75, 75);

		modal.AddButton (button1ImageResourePath, "No", 55, 55, delegate{DestroyModal(false);});
		modal.AddButton (button2ImageResourePath, "Yes", 55, 55, delegate{ResetProfile();});
	}

	/// <summary>
	/// Creates the purchases restored.
	/// </summary>
	/// <param name="success">Whether the restore succeeded.</param>
	public void CreatePurchasesRestored(bool success)
	{
		Modal (false, false, 85, 75, 5, null);
		modal.SetTitle ("Restore");

		Content ("PurchasesRestored", 75, 75);
		// Success shows a two-line message, failure a single word.
		content.transform.FindChild ("Text").GetComponent<tk2dTextMesh> ().text = success ? "Purchases" + '\n' + "Restored" : "Failed";

		modal.AddButton (button2ImageResourePath, "OK", 60, 60, delegate{DestroyModal(false);});
	}

	public void CreateLockedLevel()
	{
		Modal (false, false, 85, 75, 5, null);
		modal.SetTitle ("Level Locked");


		Content ("LockedLevel", 90, 90);

		modal.AddButton (button2ImageResourePath, "OK", 60, 60, delegate{DestroyModal(true);});
	}

	/// <summary>
	/// screen picks the heading, message and Cancel target; Retry is always added and calls
	/// CheckConnection with the same screen, so failed retries reopen this box. For an unlisted
	/// screen value the prefab's text is kept and only Retry appears.
	/// </summary>
	public void CreateOffline(string screen)
	{
		Modal (false, false, 85, 75, 5, null);
		modal.SetTitle ("Oops...");

		Content ("Offline", 75, 75);
		tk2dTextMesh heading = content.transform.FindChild ("Connection")
			.GetComponent<tk2dTextMesh> ();
		tk2dTextMesh message = content.transform.FindChild ("Offline")
			.GetComponent<tk2dTextMesh> ();

		if (screen == "MainMenu") 
		{
			heading.text = "Connection Error!";
			message.text = "You're offline";

			modal.AddButton (button1ImageResourePath, "Cancel", 60, 60, delegate{DestroyModal(false);});
		} 
		else if (screen == "Powerup") 
		{
			// Set so that a later CancelBuyCoins returns to the power-ups box.
			calledFromBox = "Powerups";

			heading.text = "Connection Error!";
			message.text = "You're offline. Connect to buy coins";
			modal.AddButton (button1ImageResourePath, "Cancel", 60, 60, delegate{CreatePowerups();});
		}
		else if (screen == "Revive") 
		{
			calledFromBox = "Revive";

			heading.text = "Connection Error!";
			message.text = "You're offline. Connect to buy coins";
			modal.AddButton (button1ImageResourePath, "Cancel", 60, 60, delegate{overview.ShowReviveBox();});
		}
		else if (screen == "GameOver") 
		{
			heading.text = "Connection Error!";
			message.text = "You're offline";
			
			modal.AddButton (button1ImageResourePath, "Cancel", 60, 60, delegate{overview.GameOverBox();});
		} 
		else if (screen == "BuyCoins") 
		{
			heading.text = "Connection Error!";
			message.text = "Unable to connect to store";
			modal.AddButton (button1ImageResourePath, "Cancel", 60, 60, delegate{CancelBuyCoins();});
		}

		modal.AddButton (button2ImageResourePath, "Retry", 60, 60, delegate{CheckConnection(screen);});
	}

	public void CreateExitGame()
	{
		Modal (false, false, 85, 75, 5, null);
		modal.SetTitle ("Exit Game");

		Content ("ExitGame", 75, 75);

		modal.AddButton (button1ImageResourePath, "Cancel", 60, 60, delegate{DestroyModal(false);});
		modal.AddButton (button2ImageResourePath, "Exit", 60, 60, delegate{ExitGame();});
	}

	/// <summary>
	/// Powerup and Revive continue to the coin store; the other screens close the box or return to
	/// their origin.
	/// </summary>
	public void CreateConnectionSuccesful(string screen)
	{
		Modal (false, false, 85, 75, 5, null);
		modal.SetTitle ("Connected");

		Content ("ConnectionSuccessful", 75, 75);
		
		if (screen == "MainMenu") 
		{			
			modal.AddButton (button2ImageResourePath, "Ok", 60, 60, delegate{DestroyModal(false);});
		} 
		else if (screen == "Powerup") 
		{
			modal.AddButton (button2ImageResourePath, "Ok", 60, 60, delegate{CreateBuyCoins();});
		}
		else if (screen == "Revive") 
		{
			modal.AddButton (button2ImageResourePath, "Ok", 60, 60, delegate{CreateBuyCoins();});
		}
		else if (screen == "GameOver") 
		{			
			modal.AddButton (button2ImageResourePath, "Ok", 60, 60, delegate{overview.GameOverBox();});
		}
		else if (screen == "BuyCoins") 
		{
			modal.AddButton (button2ImageResourePath, "Ok", 60, 60, delegate{CancelBuyCoins();});
		}
	}

	/// <summary>
	/// Each screen value returns to the box it names, or closes the dialog for MainMenu.
	/// </summary>
	public void CreateConnectionFailed(string screen)
	{
		Modal (false, false, 85, 75, 5, null);
		modal.SetTitle ("Connected Failed");

		Content ("ConnectionFailed", 75, 75);

		if (screen == "MainMenu") 
		{			
			modal.AddButton (button2ImageResourePath, "Ok", 60, 60, delegate{DestroyModal(false);});
		} 
		else if (screen == "Powerups") 
		{
			modal.AddButton (button2ImageResourePath, "Ok", 60, 60, delegate{CreatePowerups();});
		}
		else if (screen == "Revive") 
		{
			modal.AddButton (button2ImageResourePath, "Ok", 60, 60, delegate{overview.ShowReviveBox();});
		}
		else if (screen == "GameOver") 
		{			
			modal.AddButton (button2ImageResourePath, "Ok", 60, 60, delegate{overview.GameOverBox();});
		}
		else if (screen == "BuyCoins") 
		{
			modal.AddButton (button2ImageResourePath, "Ok", 60, 60, delegate{CancelBuyCoins();});
		}
	}

	void ExitGame()
	{
		Application.Quit ();
	}

	/// <summary>
	/// Online with the biller ready shows the success box and refreshes the main menu if present;
	/// online without the biller, or offline, shows the offline box again. The shop flag is updated
	/// only on the online path.
	/// </summary>
	void CheckConnection(string screen)
	{
		if (b3Core.connectedToInternet == true) 
		{
			if(GameData.BillerReady())
			{
				CreateConnectionSuccesful(screen);
				if (mainMenu != null) mainMenu.RefreshUI ();
			}
			else
			{
				CreateOffline(screen);
			}

			//update connection state for the shop
			ShopController.shopConnected = b3Core.connectedToInternet;
		} 
		else 
		{
			CreateOffline(screen);
		}
	}

	public void UpdateMusicVolume()
	{
		// The slider value is saved to GameData first, then pushed to the audio system.
		GameData.MusicVol = musicSlider.Value;
		b3Audio.UpdateMusicVolume (GameData.MusicVol);
	}
	
	public void UpdateSFXVolume()
	{
		GameData.SFXVol = sfxSlider.Value;
		b3Audio.UpdateSFXVolume (GameData.SFXVol);
		// Restarting the coroutine on every scroll cancels the pending beep, so a drag gives one
		// beep 0.3 seconds after the last move: moves at 0, 0.1 and 0.2 seconds beep at 0.5.
		StopCoroutine ("BleepSound");
		StartCoroutine ("BleepSound");
	}

	/// <summary>
	/// Started and stopped by name, because stopping a coroutine by its string only affects ones
	/// started the same way.
	/// </summary>
	IEnumerator BleepSound()
	{
		yield return new WaitForSeconds (0.3f);
		b3Audio.PlaySFX ("beep1");
		yield return true;
	}

	public GameObject currentContent()
	{
		// content is never cleared, so after DestroyModal this still returns the last content
		// shown.
		return content;
	}
}
