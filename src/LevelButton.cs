/*
 * Drives the look of one level-select button. AwakeEx sets up the sprite names shared by all
 * instances and finds the coin icon. SetButton then picks a green or red sprite pair and the label
 * for a level state, and finishes by calling the inherited GraphicChanger. In the Unlocked case,
 * CheckCurrency writes the price label and decides whether the coin icon shows.
 */
using UnityEngine;
using b3Framework;

public class LevelButton : b3Framework.b3Button
{
    public tk2dSprite coinIcon;

    /// <summary>
    /// These static sprite names are shared by every LevelButton; they are filled once by the first
    /// instance whose AwakeEx runs.
    /// </summary>
    private static string greenButton;
    private static string redButton;
    private static string greenRollover;
    private static string redRollover;

    protected override void AwakeEx()
    {
        // Checking only greenButton is enough because all four names are assigned together in this
        // block.
        if (greenButton == null)
        {
            greenRollover = "UI_Buttons_72dpi_0005_Continue-button-rollover";
            greenButton = "UI_Buttons_72dpi_0006_Continue-button";

            redRollover = "UI_Buttons_72dpi_0007_Quit-button-rollover";
            redButton = "UI_Buttons_72dpi_0008_Quit-button";
        }

        // This reassigns coinIcon from the ButtonGraphic/Icon child path, so any value set on the
        // public field beforehand is replaced.
        coinIcon = transform.FindChild("ButtonGraphic").FindChild("Icon").GetComponent<tk2dSprite>();
        buttonGraphicChanger = b3Framework.b3Button.ButtonGraphicChanger.Image;

        if (buttonText == null)
            b3Framework.b3Log.LogError("Button Text does not exist");
        if (button == null)
            b3Framework.b3Log.LogError("Button does not exist");

    }

    /// <summary>
    /// newPrice and Currency are used only in the Unlocked case, and watch only in the Playable
    /// case. An enum value with no case still reaches GraphicChanger with the previous sprites.
    /// </summary>
    public void SetButton(LevelStateTK2D state, float newPrice, bool Currency, bool watch = false)
    {

        switch (state)
        {

            case LevelStateTK2D.Playable:
                {
                    graphic.SetSprite(greenButton);

                    normalSprite = greenButton;

                    highlightedSprite = greenRollover;

                    //set button text, depending on if video is being played
                    if (watch)
                        buttonText.text = "Watch";
                    else
                        buttonText.text = "Play";

                    coinIcon.gameObject.SetActive(false);


                    break;

                }
            case LevelStateTK2D.Locked:
                {
                    graphic.SetSprite(redButton);

                    normalSprite = redButton;

                    highlightedSprite = redRollover;

                    coinIcon.gameObject.SetActive(false);

                    buttonText.text = "Locked";

                    break;
                }
            case LevelStateTK2D.Unlocked:
                {
                    // Red means the coin balance is below the price, for example a balance of 300
                    // against a price of 500. An equal balance gets green.
                    if (GameData.GetCurrencyBalance("coins") < newPrice)
                    {
                        graphic.SetSprite(redButton);

                        normalSprite = redButton;

                        highlightedSprite = redRollover;
                    }
                    else
                    {
                        graphic.SetSprite(greenButton);

                        normalSprite = greenButton;

                        highlightedSprite = greenRollover;
                    }

                    // The label is set here rather than in the branches above, so the text follows
                    // the Currency flag while the colour follows the coin balance.
                    CheckCurrency(newPrice, Currency);

                    break;
                }
        }

        GraphicChanger();

    }

    /// <summary>
    /// For real-money prices, the label is the number formatted with the string from
    /// GameData.GetCurrency as a prefix and two decimals, and the coin icon is hidden. Otherwise
    /// the label is a coin amount and the icon is shown.
    /// </summary>
    void CheckCurrency(float newPrice, bool currency = false)
    {
        // Thousands are shortened with a literal K: 12000 becomes 12 and shows as "12K", while 800
        // becomes 0.8 and falls through to show "800".
        float shortNewPrice = newPrice / 1000;

        if (currency)
        {
            buttonText.text = newPrice.ToString(GameData.GetCurrency() + "0.00");
            coinIcon.gameObject.SetActive(false);
        }
           
        else
        {
            if (shortNewPrice >= 1)
                buttonText.text = shortNewPrice.ToString("0K");
            else
                buttonText.text = newPrice.ToString();

            coinIcon.gameObject.SetActive(true);
        }

        
    }
}
