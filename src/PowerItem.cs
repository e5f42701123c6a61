/*
 * One powerup button in the pre-level picker: PowerItemManager fills its fields, Setup then wires
 * the button, and each touch is sent back to the manager to buy or select. Select and Deselect
 * move one unit between own and the equipped state, and Refresh redraws either the price or the
 * Use label with the count.
 */
using UnityEngine;
using System.Collections;
using b3Framework;

public class PowerItem : MonoBehaviour {

	#region Public
	public bool left = true;
	public PowerItemManager parent;

	public string darkIcon;
	public string lightIcon;
	public string title;
	public int own;
	public string action = "None";
	public bool equipped;
	public float duration;
	public int price;

	public GameObject circle;
	public tk2dSprite iconImage;
	public tk2dSprite coin;
	#endregion

	#region Private
	private tk2dSlicedSprite selected;
	private tk2dTextMesh amount;
	private tk2dTextMesh text;
	private bool ready;
	#endregion

	// Use this for initialization
	void Start () {
		this.selected = transform.FindChild ("ButtonGraphic").GetComponent<tk2dSlicedSprite>();
		this.text = selected.transform.FindChild ("Text").GetComponent<tk2dTextMesh> ();
		this.iconImage = selected.transform.FindChild ("Powerup").GetComponent<tk2dSprite>();
		if (circle == null) {
			circle = selected.transform.FindChild ("Circle").gameObject;
		}
		this.amount = this.circle.transform.FindChild ("Amount").GetComponent<tk2dTextMesh> ();
		coin = selected.transform.FindChild("Coin").GetComponent<tk2dSprite> ();
		circle.SetActive (false);
		// A value of -1 marks own as not yet set; Setup polls every 0.1 s until the manager
		// assigns a count from GameData.
		own = -1;
		StartCoroutine(Setup ());
	}

	private IEnumerator Setup(){
		while (own == -1) {
			yield return new WaitForSeconds(0.1f);
		}
		iconImage.SetSprite (darkIcon);
		amount.text = own.ToString ();
		text.text = price.ToString ();
		GetComponent<b3Button>().SetAction (()=>{
			Touched ();
		}, false);

		Deselect ();
		ready = true;
		yield return null;
	}

	public void Select(){
		selected.color = GameData.visible;
		iconImage.SetSprite (lightIcon);
		// The equipped flag keeps repeated calls from counting twice: with own 3, Select gives 2,
		// a second Select leaves 2, and Deselect restores 3.
		if (!equipped) {
			equipped = true;
			own--;
		}
		Refresh ();
	}

	public void Deselect(){
		selected.color = GameData.hidden;
		iconImage.SetSprite (darkIcon);
		if (equipped) {
			equipped = false;
			own++;
		}
		Refresh ();
	}

	private IEnumerator delayRefresh(){
		while(!ready) {
			yield return new WaitForSeconds(0.1f);
		}
		// With no copies left, the price and coin show unless the item is already equipped;
		// otherwise the label reads Use and shows the remaining count.
		if (own < 1) {
			if(!equipped){
				coin.color = GameData.visible;
				text.text = price.ToString();
			}
			circle.SetActive(false);
		} else {
			text.text = "Use";
			coin.color = GameData.hidden;
			circle.SetActive(true);
		}
		amount.text = own.ToString ();
		yield return true;
	}

	public void Refresh(){
		StartCoroutine (delayRefresh ());
	}

	public void Touched(){
		// A purchase needs no copies left and none equipped; if the player is short of coins, the
		// manager opens the buy-coins box instead.
		if (own < 1 && !equipped) {
			if (GameData.GetCurrencyBalance ("coins") < price) {
				parent.BuyCoins ();
			} else {
				parent.Bought (this);
				parent.Selected (this);
			}
		} else {
			parent.Selected (this);
		}
	}
	
	public PowerUp GetSummary(){
		return new PowerUp {
			left = this.left,
			equipped = this.equipped,
			action = this.action, 
			duration = this.duration,
			icon = this.lightIcon,
			title = this.title
		};
	}
}
