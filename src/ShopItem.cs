/*
 * Unity component for one shop entry. Awake finds the child objects under "Box" and "Panel" by
 * name, caches their text meshes, icon sprite and button, and hides the purchased marker. The
 * setters then write into those cached parts, so they work only after Awake has run.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour {
    tk2dTextMesh TitleText;
    tk2dTextMesh DescriptionText;
    Transform box;
    Transform panel;
   
    public int amountOwned;

    public Transform owned;
    public Transform purchased;

    public tk2dTextMesh amountOwnedText;
    public tk2dSprite Icon;
    public ShopButton button;

    /// <summary>
    /// Lookups go by exact child names; if one is missing, FindChild returns null and the chained
    /// call throws.
    /// </summary>
    void Awake() {
        box = transform.FindChild("Box");
        panel = transform.FindChild("Panel");

        TitleText = panel.FindChild("Title").GetComponent<tk2dTextMesh>();
        DescriptionText = panel.FindChild("Description").GetComponent<tk2dTextMesh>();
        button = panel.FindChild("ShopButton").GetComponent<ShopButton>();

        Icon = box.FindChild("Icon").GetComponent<tk2dSprite>();
        purchased = box.FindChild("Purchased");
        // AmountOwned sits inside Purchased, so hiding Purchased also hides the count text.
        owned = purchased.FindChild("AmountOwned");

        amountOwnedText = owned.FindChild("Text").GetComponent<tk2dTextMesh>();

        ShowAmountOwned(false);
    }

    public void SetTitle(string newTitle) {
        TitleText.text = newTitle;
    }

    public void SetDescription(string newDescription) {
        DescriptionText.text = newDescription;
    }

    public void SetImage(string s) {
        Icon.SetSprite(s);
    }

    /// <summary>
    /// Toggles the whole Purchased object.
    /// </summary>
    public void ShowAmountOwned(bool a) {
        if (a) {
            purchased.gameObject.SetActive(true);
        } else {
            purchased.gameObject.SetActive(false);
        }
    }
}
