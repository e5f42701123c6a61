/*
 * Builds and runs the main-menu shop from the first sheet of GameData.ShopConfig. Start first
 * creates one tab button and one item container for each distinct Tab value. It then instantiates
 * an item layout for each config row inside the container named after that row's tab, fills in the
 * title, description, icon and price, and calls CheckState. CheckState reads owned counts, the
 * coin balance, connectivity and store readiness to give every button a ShopState, and
 * SetButtonAction then rebuilds the button's click handler for that state. Both methods index
 * config rows by each item's position in itemButtons, which CreateShopItem fills in config order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using b3Framework;

public class ShopController : MonoBehaviour {
    // Script Variables
    private ShopButton button;
    private ShopItem item;
    private int itemCount;
    /// <summary>
    /// A static copy of the connection flag, taken in Awake. The purchase checks in this class read
    /// b3Core.connectedToInternet directly instead.
    /// </summary>
    public static bool shopConnected;

    // Layout Variables
    tk2dUIScrollableArea shopScroller;
    tk2dUILayoutContainerSizer sizer;
    Transform TabContentsContainer;

    PurchasableItem shopID;

    // Refrences
    CreateModal createModal;
    MainMenuOverview overview;

    /// <summary>
    /// Maps a tab name to a two-slot array: slot 0 is the tab button and slot 1 is that tab's item
    /// container.
    /// </summary>
    private Dictionary<string, GameObject[]> tabs = new Dictionary<string, GameObject[]>();
    /// <summary>
    /// Maps every shop item to its button, filled in config-row order.
    /// </summary>
    private Dictionary<ShopItem, ShopButton> itemButtons = new Dictionary<ShopItem, ShopButton>();
    /// <summary>
    /// Holds only the items whose Tab is Characters. Selectable uses it to switch the active
    /// character.
    /// </summary>
    private Dictionary<ShopItem, ShopButton> characters = new Dictionary<ShopItem, ShopButton>();
    private Dictionary<string, float> tabSavedScroll = new Dictionary<string, float>();

    void Awake() {
        itemCount = 0;
        shopScroller = transform.FindChild("ShopScroller").GetComponent<tk2dUIScrollableArea>();
        sizer = shopScroller.transform.FindChild("Tabs").GetComponent<tk2dUILayoutContainerSizer>();
        TabContentsContainer = shopScroller.transform.FindChild("TabContents");
        // Requires a scene object named MMOverview that carries both CreateModal and
        // MainMenuOverview.
        createModal = GameObject.Find("MMOverview").GetComponent<CreateModal>();
        overview = createModal.transform.GetComponent<MainMenuOverview>();
        shopConnected = b3Core.connectedToInternet;
    }

    void Start() {
        // The tabs must exist first, because CreateShopItem finds each item's container under
        // TabContents by its tab name.
        CreateTab();
        CreateShopItem();
    }

    // Change the button text and colour depending on button state
    public void SetPurchasableState(ShopButton btn) {
        btn.value = ShopState.Purchasable;
        btn.SetButton();
    }

    public void SetSoldOutState(ShopButton btn) {
        btn.value = ShopState.SoldOut;
        btn.SetButton();
    }

    public void SetNotEnoughCoinsState(ShopButton btn) {
        btn.value = ShopState.NotEnoughCoins;
        btn.SetButton();
    }

    public void SetOfflineState(ShopButton btn) {
        btn.value = ShopState.Offline;
        btn.SetButton();
    }

    // Executes for the selected character
    public void SetSelectedState(ShopItem shopItem, ShopButton btn) {
        // A description that starts with Unlock is rewritten for an owned character. For example,
        // "Unlock Bankers" has every Unlock removed and becomes "Play as Bankers". Later calls
        // leave it alone because it no longer starts with Unlock.
        tk2dTextMesh description = shopItem.transform.FindChild("Panel").FindChild("Description").GetComponent<tk2dTextMesh>();

        string unlock = description.text;

        if(unlock.StartsWith("Unlock")) {
            unlock = unlock.Replace("Unlock", string.Empty);
            description.text = "Play as" + unlock;
        }
        
        // The selected character shows its owned overlay; SetSelectableState hides it.
        shopItem.ShowAmountOwned(true);

        btn.value = ShopState.Selected;
        btn.SetButton();
    }

    // Executes for the unselected characters
    public void SetSelectableState(ShopItem shopItem, ShopButton btn) {
        tk2dTextMesh description = shopItem.transform.FindChild("Panel").FindChild("Description").GetComponent<tk2dTextMesh>();

        string unlock = description.text;

        if(unlock.StartsWith("Unlock")) {
            unlock = unlock.Replace("Unlock", string.Empty);
            description.text = "Play as" + unlock;
        }

        shopItem.ShowAmountOwned(false);
        
        btn.value = ShopState.Selectable;
        btn.SetButton();
    }

    public void ChangeTitle() {
        // Reads the config row at itemCount, so it is only meaningful while CreateShopItem has
        // item and itemCount on the same row.
        item.SetTitle(GameData.ShopConfig.sheets[0].list[itemCount].Title);
    }

    public void ChangeDescription() {
        item.SetDescription(GameData.ShopConfig.sheets[0].list[itemCount].Description);
    }

    public void SetScrollerLength() { 
        // Re-measures the content after the items or the visible tab change, then scrolls back to
        // the start.
        shopScroller.ContentLength = shopScroller.MeasureContentLength();
        shopScroller.Value = 0;
    }

    // Checks the state of the items in the shop
    public void CheckState() {
        // j walks itemButtons in enumeration order and serves as the config row index, matching
        // the order in which CreateShopItem added the items.
        int j = 0, ownedCount = 0;

        foreach (ShopItem shopItem in itemButtons.Keys) {
            ownedCount = 0;
            // Item names are config titles. A title with no case here keeps ownedCount at 0. Flags
            // such as Extra Heart count as 0 or 1.
            switch (shopItem.name) {
                case "Coin Magnet (Single Use)":
                    ownedCount = GameData.Magnet;
                    break;
                case "Slow-Motion (Single Use)":
                    ownedCount = GameData.SlowMo;
                    break;
                case "Small Boost (Single Use)":
                    ownedCount = GameData.SmallBoost;
                    break;
                case "Shrink Ray (Single Use)":
                    ownedCount = GameData.Shrink;
                    break;
                case "Big Boost (Single Use)":
                    ownedCount = GameData.BigBoost;
                    break;
                case "Super Suit (Single Use)":
                    ownedCount = GameData.SuperSuit;
                    break;
                case "Extra Heart":
                    ownedCount = GameData.ShopExtraLife ? 1 : 0;
                    break;
                case "Astronauts":
                    ownedCount = GameData.Astronauts;
                    break;
                case "Bankers":
                    ownedCount = GameData.ManSuit;
                    break;
                case "Commandos":
                    ownedCount = GameData.Army;
                    break;
                case "Super Heroes":
                    ownedCount = GameData.Superman;
                    break;
                case "Space Monkeys":
                    ownedCount = GameData.Monkey;
                    break;
                case "Beach Buddies":
                    ownedCount = GameData.Underpants;
                    break;
                case "Double coins (forever)":
                    ownedCount = GameData.DoubleCoins ? 1 : 0;
                    break;
            }

            int maxAmountConfig = GameData.ShopConfig.sheets[0].list[j].MaxAmount;
            float priceConfig = GameData.ShopConfig.sheets[0].list[j].Price;
            bool isCurrency = GameData.ShopConfig.sheets[0].list[j].isCurrency;

            // When nothing is owned, the purchased overlay is hidden. It is only turned on again
            // below, for sold-out items that are not characters.
            if (ownedCount == 0) {
                shopItem.purchased.gameObject.SetActive(false);
            }

            // MaxAmount 0 means there is no limit. For example, an item with MaxAmount 0 and 5
            // owned stays in this branch, while one with MaxAmount 3 and 3 owned falls to the else
            // branch.
            if (ownedCount < maxAmountConfig || maxAmountConfig == 0) {
                // A coin item the player cannot afford becomes NotEnoughCoins unless it is already
                // SoldOut. Store items never reach this test.
                if (GameData.GetCurrencyBalance("coins") < priceConfig  && !isCurrency && itemButtons[shopItem].value != ShopState.SoldOut) {
                    SetNotEnoughCoinsState(itemButtons[shopItem]);
                } else if (GameData.GetCurrencyBalance("coins") >= priceConfig  || isCurrency) {
                    if (!isCurrency) {
                        SetPurchasableState(itemButtons[shopItem]);
                    } else if (!b3Core.connectedToInternet || !GameData.BillerReady()) {
                        SetOfflineState(itemButtons[shopItem]);
                    } else {
                        string locPrice = GameData.GetLocalizedPrice(GameData.ShopConfig.sheets[0].list[j].UnibillID);

                        if (locPrice != null && locPrice != string.Empty) {
                            itemButtons[shopItem].SetText(0, true, locPrice);
                            SetPurchasableState(itemButtons[shopItem]);
                        } else {
                            SetOfflineState(itemButtons[shopItem]);
                        }
                    }  
                }
            } else {
                // At the limit, a character becomes Selected if it is the stored choice, or
                // Selectable if it is owned exactly once. Items on other tabs show the purchased
                // overlay and become SoldOut.
                if (GameData.ShopConfig.sheets[0].list[j].Tab == "Characters") {
                    if (GameData.SelectedCharacter == shopItem.name) {
                        // Keeps the character sprites in step with the selected row on every
                        // check.
                        GameData.CharacterSprites = GameData.ShopConfig.sheets[0].list[j].Sprite;
                        SetSelectedState(shopItem, itemButtons[shopItem]);
                    } else if (ownedCount == 1) {
                        SetSelectableState(shopItem, itemButtons[shopItem]);
                    }
                } else {
                    shopItem.purchased.gameObject.SetActive(true);
                    SetSoldOutState(itemButtons[shopItem]);
                }
            }

            // The click handler is rebuilt on every pass because it depends on the state just set.
            SetButtonAction(shopItem, itemButtons[shopItem], j);
            j++;
        }
    }

    // Sets the correct functionality depending on the buttons state
    private void SetButtonAction(ShopItem shopItem, ShopButton btn, int i) {
        // Starts from an empty delegate so that each += has something to combine with. The
        // combined handlers run in the order they are added.
        Action clickAction = delegate() { return; };

        int maxAmountConfig = GameData.ShopConfig.sheets[0].list[i].MaxAmount;
        string tabConfig = GameData.ShopConfig.sheets[0].list[i].Tab;
        bool isCurrency = GameData.ShopConfig.sheets[0].list[i].isCurrency;

        if (btn.value == ShopState.Purchasable) {
            // Only limited coin items raise an owned counter. Coin items with MaxAmount 0 just
            // debit coins, and store items get no counter change here.
            if (maxAmountConfig != 0 && !isCurrency) {
                clickAction += delegate() {
                    AddAmount(shopItem, btn, i);
                };
            }

            if (isCurrency) {
                clickAction += delegate() {
                    PurchaseUsingCash(shopItem, btn, i);
                };
            } else {
                clickAction += delegate() {
                    PurchaseUsingCoins(shopItem, btn, i);
                };
            }
           
            // Added after the purchase step, so it runs after the debit and the counter change.
            clickAction += delegate() {
                overview.RefreshUI();
                Achievements.BuyItem();
            };

            // Only coin purchases are logged here, with zero passed for the three numeric
            // arguments.
            if (!isCurrency) {
                clickAction += delegate() {
                    LogTransaction(shopItem.name, tabConfig);
                };
            }
        } 
        else if (btn.value == ShopState.NotEnoughCoins) {
            clickAction += delegate() {
                createModal.CreateGoToStore("You do not have enough coins to purchase this item...");
            };
        }
        else if (btn.value == ShopState.SoldOut) {
            clickAction += delegate() {
                b3Audio.PlaySFX("sold_out");
            };
        }
        else if (btn.value == ShopState.Offline) {
            clickAction += delegate() {
                createModal.CreateOffline("MainMenu");
            };
        }

        if (tabConfig == "Characters") {
            // Purchasable characters also get Selectable, so one click both buys and selects. For
            // example, AddAmount raises Bankers from 0 to 1, the debit runs, and then Selectable
            // sees ownedCount 1 and selects it.
            if (btn.value == ShopState.Selectable || btn.value == ShopState.Selected || btn.value == ShopState.Purchasable) {
                clickAction += delegate() {
                    Selectable(shopItem);
                };
            }
        }

        btn.SetAction(clickAction, true);
    }

    private void PurchaseUsingCoins(ShopItem shopItem, ShopButton btn, int i) {
        b3Log.Log("Buying with coins");

        // The float config price is converted to decimal for the debit. The balance check happens
        // in CheckState, not here.
        GameData.DebitBalance("coins", (decimal)GameData.ShopConfig.sheets[0].list[i].Price);
    }

    private void PurchaseUsingCash(ShopItem shopItem, ShopButton btn, int i) {
        // Connectivity is checked again at click time, because it may have changed since
        // CheckState ran.
        if (b3Core.connectedToInternet) {
            b3Log.Log("Buying with cash");

            GameData.initiatePurchase(GameData.ShopConfig.sheets[0].list[i].UnibillID);
        } else {
            createModal.CreateOffline("MainMenu");
        }
    }

    /// <summary>
    /// Single-use items increment their counter and show the new count. Extra Heart sets its flag
    /// and adds a life. Character rows raise their ownership count. Names with no case here, such
    /// as Astronauts or Double coins (forever), change no counter.
    /// </summary>
    private void AddAmount(ShopItem shopItem, ShopButton btn, int i) {
        b3Log.Log("Adding");

        switch (shopItem.name) {
            case "Coin Magnet (Single Use)":
                GameData.Magnet += 1;
                shopItem.amountOwnedText.text = GameData.Magnet.ToString();

                break;
            case "Slow-Motion (Single Use)":
                GameData.SlowMo += 1;
                shopItem.amountOwnedText.text = GameData.SlowMo.ToString();

                break;
            case "Small Boost (Single Use)":
                GameData.SmallBoost += 1;
                shopItem.amountOwnedText.text = GameData.SmallBoost.ToString();

                break;
            case "Shrink Ray (Single Use)":
                GameData.Shrink += 1;
                shopItem.amountOwnedText.text = GameData.Shrink.ToString();

                break;
            case "Big Boost (Single Use)":
                GameData.BigBoost += 1;
                shopItem.amountOwnedText.text = GameData.BigBoost.ToString();

                break;
            case "Super Suit (Single Use)":
                GameData.SuperSuit += 1;
                shopItem.amountOwnedText.text = GameData.SuperSuit.ToString();

                break;
            case "Extra Heart":
                GameData.ShopExtraLife = true;
                GameData.Lives += 1;

                break;
            case "Bankers":
                GameData.ManSuit += 1;

                break;
            case "Commandos":
                GameData.Army += 1;

                break;
            case "Super Heroes":
                GameData.Superman += 1;
                
                break;
            case "Space Monkeys":
                GameData.Monkey += 1;
                
                break;
            case "Beach Buddies":
                GameData.Underpants += 1;
                
                break;
        }

        // Every call shows the owned overlay and plays the register sound, whichever name was
        // matched.
        shopItem.ShowAmountOwned(true);
        b3Audio.PlaySFX("cash_register");
    }

    private void LogTransaction(string shopItemName, string tabName) {
        b3Analytics.instance.LogTransaction(shopItemName, tabName, 0, 0, 0);
    }

    /// <summary>
    /// The clicked character becomes Selected if it is not already Selected and is either
    /// Selectable or owned once. That stores its name and sprites and counts one character change.
    /// Every other character that is Selected, or whose owned count reads 1, drops to Selectable.
    /// </summary>
    private void Selectable(ShopItem clickedItem) {
        b3Log.Log("Selecting");

        int ownedCount = 0;

        foreach (ShopItem shopItemCycle in characters.Keys) {
            switch (shopItemCycle.name) {
                case "Astronauts":
                    ownedCount = GameData.Astronauts;
                    break;
                case "Bankers":
                    ownedCount = GameData.ManSuit;
                    break;
                case "Commandos":
                    ownedCount = GameData.Army;
                    break;
                case "Super Heroes":
                    ownedCount = GameData.Superman;
                    break;
                case "Space Monkeys":
                    ownedCount = GameData.Monkey;
                    break;
                case "Beach Buddies":
                    ownedCount = GameData.Underpants;
                    break;
            }

            if (clickedItem == shopItemCycle) {
                if (characters[shopItemCycle].value != ShopState.Selected && (characters[shopItemCycle].value == ShopState.Selectable || ownedCount == 1)) {
                    GameData.SelectedCharacter = shopItemCycle.name;
                    // Here the sprites come from parsedShopConfig by name, whereas CheckState
                    // reads them from the config row.
                    GameData.CharacterSprites = GameData.parsedShopConfig[shopItemCycle.name, "Sprite"];

                    SetSelectedState(shopItemCycle, characters[shopItemCycle]);

                    GameData.TotalCharacterChanges++;
                    Achievements.ChangedCharacter();
                }
            } else {
                if (characters[shopItemCycle].value == ShopState.Selected || ownedCount == 1) {
                    SetSelectableState(shopItemCycle, characters[shopItemCycle]);
                }
            }
        }
    }

    // Spawns in the shop item layout as many times as needed
    public  void CreateShopItem() {
        tk2dUILayout tempLayout;
        tk2dUILayout shopItemPrefab = (tk2dUILayout)Resources.Load("Prefabs/MainMenu/Shopitem", typeof(tk2dUILayout));

        for (int i = 0; i < GameData.ShopConfig.sheets[0].list.Count; i++) {
            itemCount = i;

            // Sprite holds comma-separated sprite names. Random.Range with int bounds excludes the
            // upper bound, so two names give index 0 or 1.
            string[] sprites = GameData.ShopConfig.sheets[0].list[itemCount].Sprite.Split(new char[] {','});

            tempLayout = MonoBehaviour.Instantiate(shopItemPrefab);
            tempLayout.transform.localScale = Vector3.one;

            tempLayout.name = GameData.ShopConfig.sheets[0].list[itemCount].Title;
            tk2dUILayoutContainerSizer tempItemSizer = TabContentsContainer.transform.FindChild(GameData.ShopConfig.sheets[0].list[itemCount].Tab).GetComponent<tk2dUILayoutContainerSizer>();

            item = tempLayout.transform.GetComponent<ShopItem>();
            button = tempLayout.transform.FindChild("Panel").FindChild("ShopButton").GetComponent<ShopButton>();
            item.Icon.SetSprite(sprites[UnityEngine.Random.Range(0, sprites.Length)]);

            tempItemSizer.AddLayout(tempLayout, tk2dUILayoutItem.FixedSizeLayoutItem());

            ChangeTitle();
            ChangeDescription();

            // Only single-use items preload an owned count for the badge.
            switch (tempLayout.name) {
                case "Coin Magnet (Single Use)":
                    item.amountOwned = GameData.Magnet;
                    break;
                case "Slow-Motion (Single Use)":
                    item.amountOwned = GameData.SlowMo;
                    break;
                case "Small Boost (Single Use)":
                    item.amountOwned = GameData.SmallBoost;
                    break;
                case "Shrink Ray (Single Use)":
                    item.amountOwned = GameData.Shrink;
                    break;
                case "Big Boost (Single Use)":
                    item.amountOwned = GameData.BigBoost;
                    break;
                case "Super Suit (Single Use)":
                    item.amountOwned = GameData.SuperSuit;
                    break;
            }
            
            if (item.amountOwned > 0) {
                item.amountOwnedText.text = item.amountOwned.ToString();
                item.ShowAmountOwned(true);
            }

            // Items with MaxAmount 1 relabel the purchased banner "In Use" and hide the count.
            if (GameData.ShopConfig.sheets[0].list[i].MaxAmount == 1) {
                item.purchased.FindChild("PurchasedBanner").FindChild("Text").GetComponent<tk2dTextMesh>().text = "In Use";
                item.purchased.FindChild("AmountOwned").gameObject.SetActive(false);
            }

            if (GameData.ShopConfig.sheets[0].list[i].Tab == "Characters") {
                characters.Add(item, button);
            }

            itemButtons.Add(item, button);

            // Store items need a UnibillID. Without one, an error is logged and no price text is
            // set.
            if (GameData.ShopConfig.sheets[0].list[itemCount].isCurrency) {
                if (GameData.ShopConfig.sheets[0].list[itemCount].UnibillID != string.Empty) {
                    if (b3Core.connectedToInternet && GameData.BillerReady()) {
                        string locPrice = GameData.GetLocalizedPrice(GameData.ShopConfig.sheets[0].list[itemCount].UnibillID);

                        if (locPrice != null && locPrice != string.Empty) {
                            button.SetText(0, true, locPrice);
                        } else {
                            SetOfflineState(button);
                        }
                    } else {
                        SetOfflineState(button);
                    }
                } else {
                    b3Log.LogError(item.name + " does not have a unibill id");
                }
            } else {
                button.SetText(GameData.ShopConfig.sheets[0].list[itemCount].Price, false); 
            }

            // The layout is refreshed after each item so the container grows as items are added.
            tempItemSizer.SetAllFixedLayout();
            tempItemSizer.Refresh();
        }

        // States and handlers are set only once every button exists, and then the scroller is
        // sized.
        CheckState();
        SetScrollerLength();
    }

    // Spawns in the shop tab layout as many times as needed
    public void CreateTab() {
        tk2dUILayout tempLayout;
        
        tk2dUILayout tempTabButton = (tk2dUILayout)Resources.Load("Prefabs/MainMenu/TabButton", typeof(tk2dUILayout));
        tk2dUILayoutContainerSizer tempContainer = (tk2dUILayoutContainerSizer)Resources.Load("Prefabs/MainMenu/ItemsTabs", typeof(tk2dUILayoutContainerSizer));

        List<string> tabAdded = new List<string>();

        for (int i = 0; i < GameData.ShopConfig.sheets[0].list.Count; i++) {
            string tabName = GameData.ShopConfig.sheets[0].list[i].Tab;

            if (!tabAdded.Contains(tabName)) {
                tabAdded.Add(tabName);
             
                tempLayout = MonoBehaviour.Instantiate(tempTabButton);
                tk2dUILayoutContainerSizer tempItemHolder = MonoBehaviour.Instantiate(tempContainer);
               
                tempLayout.gameObject.name = tabName;
                tempItemHolder.name = tabName;
                tempLayout.transform.localScale = Vector3.one;

                sizer.AddLayout(tempLayout, tk2dUILayoutItem.FixedSizeLayoutItem());
                // All containers sit at the same local position; ShowTab keeps only one of them
                // active.
                tempItemHolder.transform.SetParent(TabContentsContainer);
                tempItemHolder.transform.localPosition = Vector3.zero;                
            }
        }

        shopScroller.GetComponent<b3Layout>().UpdatePosition();
        sizer.SetAllProportionLayout();
        sizer.Refresh();

        // SetupClickAction fills tabs, which SetTabGraphic then reads, so this order is required.
        SetupClickAction();
        SetTabGraphic();
    }

    // Changes the graphic altering the length of the box depending on the length of the text
    private void SetTabGraphic() {
        tk2dTextMesh text;
        tk2dSlicedSprite tabGraphic;

        foreach (string key in tabs.Keys) {
            tabGraphic = tabs[key][0].transform.FindChild("ButtonGraphic").GetComponent<tk2dSlicedSprite>();
            text = tabGraphic.transform.FindChild("Text").GetComponent<tk2dTextMesh>();
            text.text = key;

            // The button width is the estimated text width plus 30 units of padding; the height is
            // kept.
            tabGraphic.dimensions = new Vector2(text.GetEstimatedMeshBoundsForString(key).size.x + 30, tabGraphic.dimensions.y);
        }
    }

    // Sets which tab the player is able to see when clicking on the tab
    private void SetupClickAction() {
        foreach (Transform child in sizer.transform) {
            // A fresh array is made for each child, so each click closure shows its own tab.
            GameObject[] contents = new GameObject[2];
            contents[0] = child.gameObject;

            tabs.Add(child.name, contents);
            tabSavedScroll.Add(child.name, 0);

            contents[0].GetComponent<tk2dUIItem>().OnClick += delegate() {
                ShowTab(contents[0].name);
                // The scroller is re-measured because the visible content has just changed.
                SetScrollerLength();
            };
        }

        // Containers are paired with buttons by name; a container with no matching button is
        // logged.
        foreach (Transform child in TabContentsContainer) {
            if (tabs.ContainsKey(child.name)) {
                tabs[child.name][1] = child.gameObject;
            } else {
                b3Log.LogError("Key:" + (child.name) + " - settings content not found!");
            }
        }

        // Opens the middle container by child index: index 1 with 3 tabs, index 2 with 4 tabs.
        ShowTab(TabContentsContainer.GetChild(tabs.Count / 2).name);
    }

    /// <summary>
    /// Shows the named tab's button and container and hides all the others. A name that is not in
    /// tabs hides everything.
    /// </summary>
    public void ShowTab(string selectedTab) {
        foreach (string key in tabs.Keys) {
            if (selectedTab == key) {
                tabs[key][0].GetComponent<b3Button>().Show();
                tabs[key][1].SetActive(true);
            } else {
                tabs[key][0].GetComponent<b3Button>().Hide();
                tabs[key][1].SetActive(false);
            }
        }
    }
}
