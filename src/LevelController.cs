/*
 * Builds and maintains the scrolling list of levels on the main menu. CreateLevelItems creates one
 * LevelItem and LevelButton per entry in the first sheet of GameData.LevelConfig and stores them
 * in two dictionaries keyed by level index. GetButtonState reads each level's state and price from
 * GameData and sets the button's look, padlock and click action. Refresh re-runs GetButtonState
 * for every level, and it depends on CreateLevelItems having filled both dictionaries first.
 * DisableClick, OnDown and ReEnableClick share scrollValue and onDown to move the scroller's
 * collider while a swipe is in progress.
 */
using UnityEngine;
using System.Collections.Generic;
using b3Framework;

public class LevelController : MonoBehaviour
{
    public tk2dUIScrollableArea levelScroller;

    public b3Button shopButton;
    public b3Button achievement;

    /// <summary>
    /// Both dictionaries use the level index as key, from 0 up to the config list count minus one.
    /// A missing index makes the indexer throw.
    /// </summary>
    Dictionary<int, LevelButton> levelButton = new Dictionary<int, LevelButton>();
    Dictionary<int, LevelItem> level = new Dictionary<int, LevelItem>();


    CreateModal createModal;

    int levelcount;

    tk2dTextMesh bestDistance;
    b3Text meter;

    float scrollValue;
    bool onDown;

    void Awake()
    {
        levelcount = 0;

        levelScroller = transform.FindChild("LevelScroller").GetComponent<tk2dUIScrollableArea>();
        bestDistance = transform.FindChild("BestDistance").FindChild("Distance").GetComponent<tk2dTextMesh>();
        shopButton = transform.FindChild("GoToShopButton").GetComponent<b3Button>();
        achievement = transform.FindChild("Achievements").GetComponent<b3Button>();
        meter = bestDistance.transform.FindChild("Meter").GetComponent<b3Text>();
        createModal = GameObject.Find("MMOverview").GetComponent<CreateModal>();
    }

    void Start()
    {
        // Calling HideNew from Start shows each "New" marker only if its GameData flag was false,
        // and then sets the flag.
        HideNew(achievement);
        HideNew(shopButton);

        CreateLevelItems();
    }

    public void Refresh()
    {
        bestDistance.text = GameData.BestDistance.ToString();
        meter.SetText();

        for (int i = 0; i < GameData.LevelConfig.sheets[0].list.Count; ++i)
        {
            GetButtonState(i);
        }
    }

    public void HideNewItem()
    {
        HideNew(shopButton);
    }

    public void HideNewAchievement()
    {
        HideNew(achievement);
    }

    /// <summary>
    /// The marker is active when the flag is false; the flag is then set to true. A second call
    /// therefore hides the marker. A button that is neither achievement nor shopButton still has
    /// its "New" child looked up but is otherwise left alone.
    /// </summary>
    public void HideNew(b3Button button)
    {
        GameObject newMarker = button.graphic.transform.FindChild("New").gameObject;

        if (button == achievement)
        {
            newMarker.SetActive(!GameData.NewAchievement);
            GameData.NewAchievement = true;
        }

        else if (button == shopButton)
        {
            newMarker.SetActive(!GameData.NewItem);
            GameData.NewItem = true;
        }
    }

    void LoadLevel(int i)
    {
        b3Audio.StopMusic();
        // The level is loaded inside the CloseShutters callback, so loading waits for the shutters
        // to close.
        GameManager.CloseShutters(delegate { GameManager.get().LoadLevel(i); });

    }

    /// <summary>
    /// price is the sum of LevelPrice(j) over every level j from 0 to i whose state is Unlocked.
    /// For example, if levels 1 and 2 are Unlocked at 100 and 200, level 2 gets a price of 300. The
    /// delegates below capture the parameter i, so each button keeps its own index.
    /// </summary>
    public void GetButtonState(int i)
    {
        float price = 0;

        for (int j = 0; j <= i; j++)
        {
            if (GameData.LevelState(j) == (int)LevelState.Unlocked)
                price += GameData.LevelPrice(j);
        }

        bool currency = GameData.LevelConfig.sheets[0].list[i].isCurrency;

        switch (GameData.LevelState(i))
        {
            case (int)LevelState.Locked:

                levelButton[i].SetButton(LevelStateTK2D.Locked, price, currency);
                level[i].ShowPadlock(true);

                levelButton[i].SetAction(delegate { createModal.CreateLockedLevel(); }, true);
                break;

            case (int)LevelState.Unlocked:

                // The click action uses the same balance-below-price test that LevelButton uses
                // for its red sprite. A short balance opens the store prompt; otherwise it opens
                // the purchase dialog with the title, the price cast to int, and the index.
                if (GameData.GetCurrencyBalance("coins") < price)
                {
                    levelButton[i].SetAction(delegate { createModal.CreateGoToStore("You do not have enough coins to unlock this checkpoint..."); }, true);

                }
                else
                {
                    levelButton[i].SetAction(delegate { createModal.CreatePurchaseLevel(GameData.LevelConfig.sheets[0].list[i].Title, (int)price, i); }, true);

                }

                levelButton[i].SetButton(LevelStateTK2D.Unlocked, price, currency);
                level[i].ShowPadlock(false);
                break;

            case (int)LevelState.Watched:
                // Only indexes 0 and 16 get the "Watch" label; every other watched level shows
                // "Play". All of them load the level on click.
                if (i == 0 || i == 16)
                    levelButton[i].SetButton(LevelStateTK2D.Playable, price, currency, true);
                else
                    levelButton[i].SetButton(LevelStateTK2D.Playable, price, currency);
                level[i].ShowPadlock(false);
                levelButton[i].SetAction(delegate { LoadLevel(i); }, true);
                break;
        }
    }


    public void CreateLevelItems()
    {
        tk2dUILayout levelPrefab = Resources.Load<tk2dUILayout>("Prefabs/MainMenu/Level");
        tk2dUILayout levelLayout = null;

        Transform levels = levelScroller.transform.FindChild("Levels");
        tk2dUILayoutContainerSizer sizer = levels.GetComponent<tk2dUILayoutContainerSizer>();

        for (int i = 0; i < GameData.LevelConfig.sheets[0].list.Count; i++)
        {
            // levelcount mirrors i during the loop and holds the last index afterwards; with an
            // empty list the loop is skipped and it stays 0.
            levelcount = i;

            levelLayout = Instantiate<tk2dUILayout>(levelPrefab);
            levelLayout.transform.SetParent(levels);
            // SetParent keeps the world transform by default, which can change the local scale, so
            // the scale is reset to one afterwards.
            levelLayout.transform.localScale = Vector3.one;
            levelLayout.name = "Level " + levelcount;

            // The layout must be added before GetButtonState and before sizer.Refresh, which sizes
            // the container from every added item.
            sizer.AddLayout(levelLayout, tk2dUILayoutItem.FixedSizeLayoutItem());

            level[i] = levelLayout.GetComponent<LevelItem>();

            levelButton[i] = level[i].transform.FindChild("LevelButton").GetComponent<LevelButton>();

            // GetButtonState runs only after level[i] and levelButton[i] are stored, because it
            // indexes both.
            GetButtonState(i);

            level[i].SetTitle(GameData.LevelConfig.sheets[0].list[levelcount].Title);

            level[i].SetPreview(GameData.LevelConfig.sheets[0].list[levelcount].Background);
        }

        sizer.Refresh();

        // Measured after sizer.Refresh so the scroll length covers all the new items.
        levelScroller.ContentLength = levelScroller.MeasureContentLength();
    }

    public void GoBeginningOfScroller()
    {
        // A Value of 0 and a Value of 1 are used here as the two ends of the scroll range.
        levelScroller.Value = 0;
    }

    public void GoEndOfScroller()
    {
        levelScroller.Value = 1;
    }


    /// <summary>
    /// A swipe is detected when the scroll value differs from the last recorded value while onDown
    /// is set. The collider's z centre then moves to -1 and the new value is recorded. Any other
    /// case resets through ReEnableClick.
    /// </summary>
    public void DisableClick()
    {
        if (scrollValue != levelScroller.Value && onDown)
        {
            //if it is swiping, the collider is put back so swiping is not interuppted by clicking
            levelScroller.GetComponent<BoxCollider>().center = new Vector3(levelScroller.GetComponent<BoxCollider>().center.x, levelScroller.GetComponent<BoxCollider>().center.y, -1);
            scrollValue = levelScroller.Value;
        }
        else
        {
            ReEnableClick();
        }

    }

    public void OnDown()
    {
        onDown = true;
    }

    public void ReEnableClick()
    {
        scrollValue = levelScroller.Value;
        // Records the current scroll value, puts the collider's z centre back to 0.02 and clears
        // onDown, so the next DisableClick sees no movement until a new OnDown.
        levelScroller.GetComponent<BoxCollider>().center = new Vector3(levelScroller.GetComponent<BoxCollider>().center.x, levelScroller.GetComponent<BoxCollider>().center.y, .02f);
        onDown = false;
    }

}
