/*
 * A shop button that shows one of six states. SetButton picks a green or red sliced sprite,
 * switches between the price text and a status label, and sets the normal and highlighted sprite
 * names, then applies them through the base button's GraphicChanger. SetText fills in the price,
 * either as a ready-made store string or as a coin amount with a thousands separator. AwakeEx must
 * run first, because both methods use the child text meshes and the sprite it looks up.
 */
using UnityEngine;
using b3Framework;

/// <summary>
/// Purchasable and NotEnoughCoins show a price. The other four states show a status label instead.
/// </summary>
public enum ShopState { Purchasable, NotEnoughCoins, SoldOut, Selectable, Selected, Offline };

public class ShopButton : b3Button {

    public ShopState value;

    tk2dTextMesh SoldOutText;
    tk2dTextMesh PriceText;
    tk2dSprite CoinIcon;

    /// <summary>
    /// These sprite names are shared by every shop button. The first button to wake fills them in,
    /// detected by greenButton still being null.
    /// </summary>
    static string greenButton;
    static string redButton;

    static string greenRollover;
    static string redRollover;

    protected override void AwakeEx() {
        base.AwakeEx();

        if (greenButton == null) {
            greenRollover = "UI_Buttons_72dpi_0005_Continue-button-rollover";
            greenButton = "UI_Buttons_72dpi_0006_Continue-button";

            redRollover = "UI_Buttons_72dpi_0007_Quit-button-rollover";
            redButton = "UI_Buttons_72dpi_0008_Quit-button";
        }

        // AwakeEx expects ButtonGraphic to hold SoldOutText, Icon and Text children. Each lookup
        // that comes back missing is logged by name.
        graphicSliced = transform.FindChild("ButtonGraphic").GetComponent<tk2dSlicedSprite>();
        SoldOutText = graphicSliced.transform.FindChild("SoldOutText").GetComponent<tk2dTextMesh>();
        CoinIcon = graphicSliced.transform.FindChild("Icon").GetComponent<tk2dSprite>();
        PriceText = graphicSliced.transform.FindChild("Text").GetComponent<tk2dTextMesh>();

        if (SoldOutText == null)
            b3Log.LogError("Sold Out Text does not exist.");

        if (CoinIcon == null)
            b3Log.LogError("Icon does not exist.");

        if (PriceText == null)
            b3Log.LogError("Price Text does not exist.");

        if (graphicSliced == null)
            b3Log.LogError("Button Image does not exist.");

        if (button == null)
            b3Log.LogError("Button does not exist");

        buttonGraphicChanger = ButtonGraphicChanger.Image;
    }

    public void SetButton() {
        switch (value) {
            // Purchasable and NotEnoughCoins differ only in colour. CoinIcon is not switched on
            // here; SetText turns it on for coin prices.
            case ShopState.Purchasable:
                graphicSliced.SetSprite(greenButton);
                SoldOutText.gameObject.SetActive(false);
                PriceText.gameObject.SetActive(true);
                normalSprite = greenButton;
                highlightedSprite = greenRollover;
                break;
            case ShopState.NotEnoughCoins:
                graphicSliced.SetSprite(redButton);
                SoldOutText.gameObject.SetActive(false);
                PriceText.gameObject.SetActive(true);
                normalSprite = redButton;
                highlightedSprite = redRollover;
                break;
            // The remaining four states hide the price and the coin icon and show a label in their
            // place. Of these four, only Selected is green.
            case ShopState.SoldOut:
                graphicSliced.SetSprite(redButton);
                SoldOutText.text = "Sold Out";
                SoldOutText.gameObject.SetActive(true);
                PriceText.gameObject.SetActive(false);
                CoinIcon.gameObject.SetActive(false);
                normalSprite = redButton;
                highlightedSprite = redRollover;
                break;
            case ShopState.Selectable:
                graphicSliced.SetSprite(redButton);
                SoldOutText.text = "Inactive";
                SoldOutText.gameObject.SetActive(true);
                PriceText.gameObject.SetActive(false);
                CoinIcon.gameObject.SetActive(false);
                normalSprite = redButton;
                highlightedSprite = redRollover;
                break;
            case ShopState.Selected:
                graphicSliced.SetSprite(greenButton);
                SoldOutText.text = "Active";
                SoldOutText.gameObject.SetActive(true);
                PriceText.gameObject.SetActive(false);
                CoinIcon.gameObject.SetActive(false);
                normalSprite = greenButton;
                highlightedSprite = greenRollover;
                break;
            case ShopState.Offline:
                graphicSliced.SetSprite(redButton);
                SoldOutText.text = "Offline";
                SoldOutText.gameObject.SetActive(true);
                PriceText.gameObject.SetActive(false);
                CoinIcon.gameObject.SetActive(false);
                normalSprite = redButton;
                highlightedSprite = redRollover;
                break;
        }

        GraphicChanger();
    }

    public void SetText(float newPrice, bool currency, string currencyPrice = "") {
        // thousands is used only by the coin branch.
        float thousands = newPrice / 1000f;

        // For store prices, newPrice is ignored and currencyPrice is shown exactly as given, with
        // the scale and position reset and no coin icon. CheckState passes 0 for newPrice.
        if (currency) {
            PriceText.text = currencyPrice;
            PriceText.scale = new Vector3(1f, 1f, 1f);
            PriceText.transform.localPosition = Vector3.zero;
            CoinIcon.gameObject.SetActive(false);
        }
        else {
            // Coin prices get one thousands separator: 12345 gives thousands 12.345, remainder
            // (12.345 - 12) * 1000 = 345, text "12,345". Only one comma is inserted, so 1234567
            // shows as "1234,567". Format "000" rounds float error such as 344.9999 to "345" and
            // keeps leading zeros, so 5007 gives "5,007".
            if (thousands >= 1) {
                newPrice = (newPrice / 1000f - (int)thousands) * 1000;
                PriceText.text = ((int)thousands).ToString() + "," + newPrice.ToString("000");
            }
            else {
                // Below 1000 the plain float text is used, so 250 shows as "250".
                PriceText.text = newPrice.ToString();
            }

            CoinIcon.gameObject.SetActive(true);
        }
    }
}
