/*
 * Runs a three-pack coin store screen. Start finds each pack's button, its graphic sprite, coin
 * label and price label by child name, and wires each button to select its pack. It then fills in
 * the prices and selects pack 0. triggerSelected tints the chosen graphic visible and the other
 * two hidden, and records the product ID that buy hands to GameData.initiatePurchase. Every field
 * is static, so all instances share one set of lookups and one selection.
 */
using UnityEngine;
using b3Framework;


public class BuyCoins : MonoBehaviour
{

    /// <summary>
    /// Index 0 to 2 in each of these arrays matches CoinPack1 to CoinPack3.
    /// </summary>
    private static tk2dTextMesh[] localizedPrice = new tk2dTextMesh[3];
    private static tk2dTextMesh[] coinAmount = new tk2dTextMesh[3];
    private static b3Button[] coinPacks = new b3Button[3];
    private static tk2dSlicedSprite[] selected = new tk2dSlicedSprite[3];
    private static string[] price = new string[3];
    /// <summary>
    /// Only triggerSelected assigns this, and only for indexes 0 to 2; any other index keeps the
    /// previous ID.
    /// </summary>
    private static string selectedPackID;

    // Use this for initialization
    void Start()
    {
        // Child names must match the hierarchy exactly, because a missing child makes the chained
        // GetComponent call fail.
        coinPacks[0] = transform.FindChild("CoinPack1").GetComponent<b3Button>();
        coinPacks[1] = transform.FindChild("CoinPack2").GetComponent<b3Button>();
        coinPacks[2] = transform.FindChild("CoinPack3").GetComponent<b3Button>();


        selected[0] = coinPacks[0].transform.FindChild("ButtonGraphic").GetComponent<tk2dSlicedSprite>();
        selected[1] = coinPacks[1].transform.FindChild("ButtonGraphic").GetComponent<tk2dSlicedSprite>();
        selected[2] = coinPacks[2].transform.FindChild("ButtonGraphic").GetComponent<tk2dSlicedSprite>();

        //set text meshes and buttons
        coinAmount[0] = selected[0].transform.FindChild("CoinValue").GetComponent<tk2dTextMesh>();
        coinAmount[1] = selected[1].transform.FindChild("CoinValue").GetComponent<tk2dTextMesh>();
        coinAmount[2] = selected[2].transform.FindChild("CoinValue").GetComponent<tk2dTextMesh>();
        localizedPrice[0] = selected[0].transform.FindChild("SpeechBubble").FindChild("Price").GetComponent<tk2dTextMesh>();
        localizedPrice[1] = selected[1].transform.FindChild("SpeechBubble").FindChild("Price").GetComponent<tk2dTextMesh>();
        localizedPrice[2] = selected[2].transform.FindChild("SpeechBubble").FindChild("Price").GetComponent<tk2dTextMesh>();

        // Each lambda captures a constant index, so a button always selects its own pack.
        coinPacks[0].SetAction(() => triggerSelected(0), false);
        coinPacks[1].SetAction(() => triggerSelected(1), false);
        coinPacks[2].SetAction(() => triggerSelected(2), false);
        // This must come after the lookups above, since Initialize writes to localizedPrice and
        // calls triggerSelected.
        Initialize();
    }

    void Initialize()
    {
        //Get prices
        price[0] = GameData.GetLocalizedPrice("JSH1CoinStarterPack");
        price[1] = GameData.GetLocalizedPrice("JSH1CoinSuperPack");
        price[2] = GameData.GetLocalizedPrice("JSH1CoinValuePack");

        // A null price leaves whatever text the label already shows.
        if (price[0] != null)
        {
            localizedPrice[0].text = price[0];
        }
        if (price[1] != null)
        {
            localizedPrice[1].text = price[1];
        }
        if (price[2] != null)
        {
            localizedPrice[2].text = price[2];
        }
        triggerSelected(0);
    }

    public void triggerSelected(int i)
    {
        // selected[0] is null until Start has filled the lookups, so an earlier call does nothing
        // and leaves selectedPackID unchanged.
        if (selected[0] != null)
        {
            //reset sprites
            for (int j = 0; j < selected.Length; j++)
            {
                // With i = 1 the graphics become hidden, visible, hidden.
                selected[j].color = (i == j) ? GameData.visible : GameData.hidden;
            }

            //set purchase
            switch (i)
            {
                case 0:
                    selectedPackID = "JSH1CoinStarterPack";
                    break;
                case 1:
                    selectedPackID = "JSH1CoinSuperPack";
                    break;
                case 2:
                    selectedPackID = "JSH1CoinValuePack";
                    break;
            }

        }
    }

    public void buy()
    {
        GameData.initiatePurchase(selectedPackID);
    }
}
