/*
 * Runs the powerup picker shown before a level: Start binds six PowerItem children, three on the
 * left panel and three on the right, loads their prices and durations from the shop config, and
 * loads owned counts from GameData. Each side holds at most one selection, kept as a PowerUp
 * summary and passed to the LevelOverview inventory. Buying debits coins and raises the matching
 * GameData counter. Show starts a 3.5 s countdown that begins once shuttersOpen is set and ends by
 * calling overview.Play, unless stopTimerHide stops it first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using b3Framework;
using System;

public class PowerItemManager : MonoBehaviour {

	#region public
	public LevelOverview overview;
	public PowerItem[] item = new PowerItem[6];

	/// <summary>
	/// Nothing in this class sets it; the countdown polls it every 0.1 s before the timer line
	/// starts shrinking.
	/// </summary>
	public static bool shuttersOpen = false;
	#endregion

	#region private
	/// <summary>
	/// This is the current choice for each side, and action "None" means nothing is selected on
	/// that side.
	/// </summary>
	private PowerUp leftItem, rightItem;
	private tk2dTextMesh desc1, desc2;
	private tk2dClippedSprite timeline;
	private bool ready;
	private static Dictionary<string, int> levelValues;
	/// <summary>
	/// Kept so that stopTimerHide can stop the countdown started by Show.
	/// </summary>
	private IEnumerator countdown;
	#endregion

	// Use this for initialization
	void Start () {
		this.leftItem = new PowerUp ();
		this.rightItem = new PowerUp ();
		Transform pannelLeft = transform.FindChild("Panel_Left");
		Transform pannelRight = transform.FindChild ("Panel_Right");
		desc1 = transform.FindChild ("Desc1").GetComponent<tk2dTextMesh> ();
		desc2 = transform.FindChild ("Desc2").GetComponent<tk2dTextMesh> ();
		timeline = transform.FindChild ("TimerLine").GetComponent<tk2dClippedSprite> ();
		if(overview == null){
			overview = GameObject.Find("Overview").GetComponent<LevelOverview>();
		}
		this.item [0] = pannelLeft.FindChild ("PowerItem1").GetComponent<PowerItem> ();
		this.item [1] = pannelLeft.FindChild ("PowerItem2").GetComponent<PowerItem> ();
		this.item [2] = pannelLeft.FindChild ("PowerItem3").GetComponent<PowerItem> ();
		this.item [3] = pannelRight.FindChild ("PowerItem4").GetComponent<PowerItem> ();
		this.item [4] = pannelRight.FindChild ("PowerItem5").GetComponent<PowerItem> ();
		this.item [5] = pannelRight.FindChild ("PowerItem6").GetComponent<PowerItem> ();
		this.item [0].parent = this;
		this.item [1].parent = this;
		this.item [2].parent = this;
		this.item [3].parent = this;
		this.item [4].parent = this;
		this.item [5].parent = this;

		desc1.text = "None Selected";
		desc2.text = "None Selected";

		// Items 0–2 have left set to true and items 3–5 false; Selected uses this to pick the side
		// and its index range.
		this.item [0].left = true;
		this.item [0].title = "Small Boost";
		this.item [0].darkIcon = "Small_Boost_Dark";
		this.item [0].lightIcon = "Small_Boost";
		// int.Parse and float.Parse throw FormatException on malformed config text.
		this.item [0].price = int.Parse (GameData.parsedShopConfig ["Small Boost (Single Use)", "Price"]);
		this.item [0].duration = float.Parse (GameData.parsedShopConfig ["Small Boost (Single Use)", "Duration"]);
		this.item [0].own = GameData.SmallBoost;
		this.item [0].action = "SmallBoost";

		this.item [1].left = true;
		this.item [1].title = "Slow-Motion";
		this.item [1].darkIcon = "Slow_Mo_Dark";
		this.item [1].lightIcon = "Slow_Mo";
		this.item [1].price = int.Parse (GameData.parsedShopConfig ["Slow-Motion (Single Use)", "Price"]);
		this.item [1].duration = float.Parse (GameData.parsedShopConfig ["Slow-Motion (Single Use)", "Duration"]);
		this.item [1].own = GameData.SlowMo;
		this.item [1].action = "SlowMo";

		this.item [2].left = true;
		this.item [2].title = "Big Boost";
		this.item [2].darkIcon = "Big_Boost_Dark";
		this.item [2].lightIcon = "Big_Boost";
		this.item [2].price = int.Parse (GameData.parsedShopConfig ["Big Boost (Single Use)", "Price"]);
		this.item [2].duration = float.Parse (GameData.parsedShopConfig ["Big Boost (Single Use)", "Duration"]);
		this.item [2].own = GameData.BigBoost;
		this.item [2].action = "BigBoost";

		this.item [3].left = false;
		this.item [3].title = "Shrink Ray";
		this.item [3].darkIcon = "Shrink_Ray_Dark";
		this.item [3].lightIcon = "Shrink_Ray";
		this.item [3].price = int.Parse (GameData.parsedShopConfig ["Shrink Ray (Single Use)", "Price"]);
		this.item [3].own = GameData.Shrink;
		this.item [3].duration = float.Parse (GameData.parsedShopConfig ["Shrink Ray (Single Use)", "Duration"]);
		this.item [3].action = "Shrink";

		this.item [4].left = false;
		this.item [4].title = "Super Suit";
		this.item [4].darkIcon = "SuperSuit_Dark";
		this.item [4].lightIcon = "SuperSuit";
		this.item [4].price = int.Parse (GameData.parsedShopConfig ["Super Suit (Single Use)", "Price"]);
		this.item [4].own = GameData.SuperSuit;
		// Super Suit reads no duration from the config, so its duration stays at the field's
		// current value.
		this.item [4].action = "SuperSuit";

		this.item [5].left = false;
		this.item [5].title = "Coin Magnet";
		this.item [5].darkIcon = "Coin_Magnet_Dark";
		this.item [5].lightIcon = "Coin_Magnet";
		this.item [5].price = int.Parse (GameData.parsedShopConfig ["Coin Magnet (Single Use)", "Price"]);
		this.item [5].own = GameData.Magnet;
		this.item [5].duration = float.Parse (GameData.parsedShopConfig ["Coin Magnet (Single Use)", "Duration"]);
		this.item [5].action = "Magnet";

		// ready lets delayRefresh wait until all six items are bound.
		ready = true;
	}

	public void Reset () {
		gameObject.SetActive (true);
		// Deselect hands equipped units back to own, and Refresh then reloads every count from
		// GameData.
		for (int i = 0; i < item.Length; i++) {
			item [i].Deselect ();
		}
		leftItem.action = "None";
		rightItem.action = "None";
		desc1.text = "None Selected";
		desc1.color = new Color (1f, 1f, 1f, 0.5f);
		desc2.text = "None Selected";
		desc2.color = new Color (1f, 1f, 1f, 0.5f);
		Refresh ();
	}

	public void Hide () {
		transform.parent.GetComponent<b3Panel> ().instantHide ();
	}

	public void stopTimerHide(){
		if (countdown != null) {
			StopCoroutine (countdown);
		}
		// The countdown is stopped first; otherwise it would still call overview.Play after the
		// panel plays out.
		transform.parent.GetComponent<b3Panel>().PlayOut();
	}

	public void Show () {
		Refresh ();
		b3Log.Log (this.transform.parent);
		countdown = StartCountDown();
		StartCoroutine (countdown);
	}

	public void Bought (PowerItem item) {
        GameData.DebitBalance("coins", item.price); 
		overview.RefreshUI ();
		// These titles must match the ones set in Start, because an unmatched title debits coins
		// without adding a unit.
		switch (item.title) {
		case "Small Boost":
			GameData.SmallBoost += 1;
			break;
		case "Slow-Motion":
			GameData.SlowMo += 1;
			break;
		case "Big Boost":
			GameData.BigBoost += 1;
			break;
		case "Shrink Ray":
			GameData.Shrink += 1;
			break;
		case "Super Suit":
			GameData.SuperSuit += 1;
			break;
		case "Coin Magnet":
			GameData.Magnet += 1;
			break;
		}
		Refresh ();
		b3Analytics.instance.LogEvent ("Powerup", "Bought", item.title, 1);
		Achievements.BuyItem ();
	}

	public void Selected (PowerItem touchedItem) {
		PowerUp item;
		int start, end;
		if (touchedItem.left == true) {
			start = 0;
			end = 3;
			item = this.leftItem;
		} else {
			start = 3;
			end = 6;
			item = this.rightItem;
		}
		
		// There are three cases. With nothing selected on this side, the touched item is equipped;
		// touching the selected item again unequips it; touching another item first unequips every
		// equipped item on the side. Each change writes the item's remaining own count to GameData
		// under its action key.
		if (item.action == "None") {
			touchedItem.Select();
			GameData.Set(touchedItem.action, touchedItem.own);
			item = touchedItem.GetSummary();
		} else if  (item.action == touchedItem.GetSummary().action) {
			touchedItem.Deselect();
			GameData.Set(touchedItem.action, touchedItem.own);
			item.action = "None";
			item.equipped = false;
		} else {
			for (; start < end; start++) {
				
				if (this.item [start].equipped == true) {
					this.item [start].Deselect ();
					GameData.Set(this.item[start].action, this.item[start].own);
				}
			}
			touchedItem.Select();
			GameData.Set(touchedItem.action, touchedItem.own);
			item = touchedItem.GetSummary();
		}
		if (touchedItem.left == true) {
			leftItem = item;
			if(item.action == "None") {
				desc1.text = "None Selected";
				desc1.color = new Color(1f, 1f, 1f, 0.5f);
			} else {
				desc1.text = item.title;
				desc1.color = GameData.visible;
			}
		} else {
			rightItem = item;
			if(item.action == "None") {
				desc2.text = "None Selected";
				desc2.color = new Color(1f, 1f, 1f, 0.5f);
			} else {
				desc2.text = item.title;
				desc2.color = GameData.visible;
			}
		}
		// The overview receives the summary even when it has been cleared to None.
		overview.setInventory (item);
		b3Analytics.instance.LogEvent ("Powerup", "Selected", touchedItem.title, 1);
	}

	public void Refresh () {
		StartCoroutine (delayRefresh ());
	}

	public void BuyCoins()
	{
		overview.showBuyCoinsBox(false);
	}
	#region Countdown
	/// <summary>
	/// The timer line is reset to full width, then clipped from width 1 to 0 over 3.5 s of frame
	/// time; at t = 0.5, which is 1.75 s in, half the line remains.
	/// </summary>
	IEnumerator StartCountDown(){
		b3Log.Log ("Starting countdown");
		float Duration = 3.50f;
		if(timeline == null){
			timeline = transform.FindChild ("TimerLine").GetComponent<tk2dClippedSprite> ();
		}
		timeline.ClipRect = new Rect (0f, 0f, 1f, 1f);
		while (!shuttersOpen) {
			yield return new WaitForSeconds(0.1f);		
		}
		float t = 0f;
		while(t < 1f)
		{
			timeline.ClipRect = new Rect (0f, 0f, Mathf.Lerp (1f, 0f, t), 1f);
			yield return null;
			t += Time.deltaTime/Duration;
		}
		overview.Play ();
		yield return true;
	}
	#endregion

	private IEnumerator delayRefresh(){
		while(!ready) {
			yield return new WaitForSeconds(0.1f);
		}
		// Counts are reloaded from GameData, which overwrites any own values that Select or
		// Deselect changed since the last GameData write.
		item [0].own = GameData.SmallBoost;
		item [1].own = GameData.SlowMo;
		item [2].own = GameData.BigBoost;
		item [3].own = GameData.Shrink;
		item [4].own = GameData.SuperSuit;
		item [5].own = GameData.Magnet;
		for (int i = 0; i < item.Length; i++) {
			item [i].Refresh ();
		}
		if (leftItem.action == "None") {
			desc1.text = "None Selected";
			desc1.color = new Color(1f, 1f, 1f, 0.5f);
		} else {
			desc1.text = leftItem.title;
			desc1.color = GameData.visible;
		}
		if (rightItem.action == "None") {
			desc2.text = "None Selected";
			desc2.color = new Color(1f, 1f, 1f, 0.5f);
		} else {
			desc2.text = rightItem.title;
			desc2.color = GameData.visible;
		}
		yield return true;
	}
}
