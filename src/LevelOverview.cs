/*
 * Runs one level of a side-scrolling run. Each running frame it moves the player along x, turns
 * the x offset from GameData.StartPos into a distance of 75 units per point, updates the HUD and
 * steps the level objects inside a sliding render window. Level objects register into three static
 * lists; InitializeGame cleans, sorts and windows them, and ResetRenderingList and the incre
 * methods keep each list's window and the shared renderList in step. Hits go through Died, which
 * spends suit charge or lives and leads to the revive countdown or to game over; Revive and
 * Restart undo power-ups and refill lives. Power-ups sit in a left and a right PowerUp slot, and
 * each slot has a callback that undoes its effect, run when IconCountDown ends and on death,
 * revive and restart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using b3Framework;

public class LevelOverview : MonoBehaviour {

    /// <summary>
    /// When true, Died still takes lives and suit charge but never enters the death path; GodMode()
    /// sets it from the debug checkbox.
    /// </summary>
    public bool godMode = false;
    public bool debugMode = false;
    public bool isTutorial = false;

    public float rotationSpeed = 4.5f;
    public float invulnerableTime = 2;
    /// <summary>
    /// Forward speed in units per second before gameSpeedActual scales it; the boosts multiply it
    /// by 5 and their callbacks divide it back.
    /// </summary>
    public float moveSpeed = 267.3f;
    public float playerRadius = 120;
    /// <summary>
    /// Target speed multiplier. Update eases gameSpeedActual toward it, so a change here takes
    /// effect gradually unless gameSpeedActual is set as well.
    /// </summary>
    public float gameSpeed = 1.0f;
    /// <summary>
    /// Copy of moveSpeed taken in Start; Died puts it back on death so no boost multiplier outlives
    /// the run.
    /// </summary>
    private float savedMoveSpeed;
    /// <summary>
    /// Value of animationSpeed kept by Pause for Resume to put back.
    /// </summary>
    public float savedAnimationSpeed = 1.0f;

    public b3Button pauseButton;

    public bool magnetOn = false;

    /// <summary>
    /// Most items of each list kept active and stepped at once; GenericObjListReset deactivates
    /// everything past this count.
    /// </summary>
    public int colRenderLimit = 150;
    public int obsRenderLimit = 30;
    public int lightRenderLimit = 10;

    private Transform lifeContainer;
    private Transform bestRunIndicator;
    private GameObject player;
    private int playerLives;
    /// <summary>
    /// Five heart slots, filled in Start from the children life1 to life5; SetLives indexes them 0
    /// to 4.
    /// </summary>
    static private tk2dSprite[] playerHearts = new tk2dSprite[5];

    /// <summary>
    /// Looked up on every access rather than cached.
    /// </summary>
    private CreateModal createModal{
        get{
            return GetComponent<CreateModal>();
        }
    }

    private tk2dTextMesh distanceText;
    private tk2dTextMesh coinText;

    /// <summary>
    /// Static so other code can read them without an instance; Start and Restart set them back to
    /// 0.
    /// </summary>
    static public int collectedCoins;
    static public int distance;
    static public int revived = 0;

    /// <summary>
    /// Reused translation vector; only x is written, by Update and by the knockback in Died.
    /// </summary>
    static Vector3 moveForward = Vector3.zero;
    /// <summary>
    /// Counts hits that got past invulnerability; Revive sets it back to 0.
    /// </summary>
    static public int numCollisions = 0;

    private Vector3 savedPosition;
    private Quaternion savedRotation;

    /// <summary>
    /// True from a death until Revive or Restart; growAnimation checks it so it does not put speed
    /// back after a death.
    /// </summary>
    private bool diedFlag = false;

    public GameState gameState = GameState.running;
    /// <summary>
    /// The multiplier actually applied to movement each frame.
    /// </summary>
    public float gameSpeedActual = 1.0f;

    /// <summary>
    /// Name of the open dialog; CountDown keeps going only while it is "Revive".
    /// </summary>
    public string currentDialogBox = string.Empty;

    /// <summary>
    /// Static so the static light, alert and shake helpers can reach them; Start fills each one
    /// only when it is null.
    /// </summary>
    static private GameObject directionalLight;
    static private GameObject redAlertLight;
    static private GameObject superSuitContainer;
    static private CameraShake gameCamera;

    // collectables, obstacles and lights list
    static private List<GenericObj> obstaclesList = new List<GenericObj> ();
    /// <summary>
    /// Each list is filled through the Register methods and sorted by GenericObjComparer in
    /// InitializeGame before its window is built.
    /// </summary>
    static private List<GenericObj> collectablesList = new List<GenericObj> ();
    static private List<GenericObj> lightsList = new List<GenericObj> ();

    // objects in range to render
    static private List<GenericObj> renderList = new List<GenericObj> ();

    /// <summary>
    /// Per-list render window: items from the index up to but not including the end index are in
    /// renderList, and GenericObjListReset turns off the items past the end.
    /// </summary>
    private int cIndex, oIndex, lIndex, cIndexEnd, oIndexEnd, lIndexEnd;

    /// <summary>
    /// False until InitializeGame has sorted and windowed the lists; Update does nothing before
    /// that.
    /// </summary>
    private bool ready;

    /// <summary>
    /// Set to 0 by Pause, halved by slow motion and set to 1 by Play.
    /// </summary>
    private float animationSpeed = 1.0f;

    private GameObject leftInventory;
    private GameObject rightInventory;

    /// <summary>
    /// The left slot takes boosts and slow motion, the right slot shrink ray, super suit and
    /// magnet, as the two inventory switches show.
    /// </summary>
    public PowerUp leftPowerUp = new PowerUp();
    public PowerUp rightPowerUp = new PowerUp();

    private tk2dUIProgressBar superSuitFill;

    /// <summary>
    /// Set for 0.1 s after each counted hit, so a contact reported several times in a row costs one
    /// life.
    /// </summary>
    private bool invulnerable = false;

    public tk2dUIToggleControl godModeCheckBox;

    /// <summary>
    /// Static fields keep their contents across scene loads, so the three lists and renderList are
    /// emptied here before level objects register again. The layer 8 and 10 setting is global to
    /// Physics2D and the boosts turn it off, so it is set back to colliding.
    /// </summary>
    void Awake () {
        GameData.Tutorial = isTutorial;
        // A core speed of 0 means none was set, so 1.38 is used.
        b3Core.gameSpeed = b3Core.gameSpeed == 0 ? 1.38f : b3Core.gameSpeed;
        Physics2D.IgnoreLayerCollision (8, 10, false);

        leftPowerUp = new PowerUp();
        rightPowerUp = new PowerUp();

        obstaclesList.Clear();
        collectablesList.Clear();
        lightsList.Clear();
        renderList.Clear();
        if(ready)
            ResetRenderingList();
    }

    void Start() {
        gameSpeed = b3Core.gameSpeed;
        gameSpeedActual = gameSpeed;

        // The run counters are static and would otherwise carry over from a previous run.
        moveForward = Vector3.zero;
        distance = 0;
        revived = 0;
        collectedCoins = 0;
        savedMoveSpeed = moveSpeed;
        // Lives at the start of the run; SetLives compares it with GameData.Lives to choose
        // filled, outline and locked hearts.
        playerLives = GameData.Lives;

        if(player == null){
            player = GameObject.Find("Player&Cam");
        }

        // Static references outlive a scene reload, but Unity reports destroyed objects as null,
        // so these are looked up again after a reload.
        if(gameCamera == null)
            gameCamera = player.transform.FindChild("tk2dCamera").GetComponent<CameraShake> ();
        if(directionalLight == null)
            directionalLight = player.transform.FindChild("Directional light").gameObject;
        if(redAlertLight == null)
            redAlertLight = player.transform.FindChild("Red Alert Light").gameObject;

        if(lifeContainer == null)
            lifeContainer = player.transform.FindChild("LifeContainer");
        if(pauseButton == null)
            pauseButton = player.transform.FindChild("Pause").GetComponent<b3Button>();
        for ( int i = 0; i < 5; ++i )
            playerHearts[i] = lifeContainer.FindChild("life" + (i + 1)).GetComponent<tk2dSprite>();

        distanceText = player.transform.FindChild("Distance").FindChild("Text").GetComponent<tk2dTextMesh> ();
        coinText = player.transform.FindChild("CoinContainer").FindChild("Text").GetComponent<tk2dTextMesh> ();

        superSuitContainer = player.transform.FindChild("SuperSuitContainer").gameObject;
        superSuitFill = superSuitContainer.transform.FindChild("Outline").FindChild("Fill").GetComponent<tk2dUIProgressBar>();

        if (!GameData.Tutorial)
        {
            bestRunIndicator = GameObject.Find ("Best Run").transform;
            // Puts the marker at the x where distance reaches the best run: a best of 40 gives 40
            // * 75 + StartPos, the inverse of the distance formula in Update.
            if ( GameData.BestDistance > 0 )
                bestRunIndicator.position = new Vector3( GameData.BestDistance * 75 + GameData.StartPos, 0f, 0f );
            else
                bestRunIndicator.gameObject.SetActive (false);
        }

        if ( !debugMode )
        {
            // Outside debug mode the player is moved to the configured start x; savedPosition is
            // also where Restart sends the player back.
            savedPosition = player.transform.position;
            savedPosition.x = GameData.StartPos;
            player.transform.position = savedPosition;
        }

        savedRotation = player.transform.localRotation;

        currentDialogBox = string.Empty;

        // The suit bar starts full or empty from the saved flag; SetLives then shows either the
        // bar or the hearts.
        superSuitFill.Value = GameData.SuperSuitEnabled ? 1 : 0;
        superSuitContainer.SetActive( GameData.SuperSuitEnabled );


        // init inventory ui shit
        {
            leftInventory = player.transform.FindChild ("LeftInventory").gameObject;
            rightInventory = player.transform.FindChild ("RightInventory").gameObject;

            leftInventory.transform.FindChild ("ButtonGraphic").FindChild ("Icon").GetComponent<tk2dRadialSprite> ().color = GameData.hidden;
            rightInventory.transform.FindChild ("ButtonGraphic").FindChild ("Icon").GetComponent<tk2dRadialSprite> ().color = GameData.hidden;

            // The inventory buttons only dispatch on the slot's current action, so they do nothing
            // until a slot is set.
            leftInventory.GetComponent<b3Button> ().SetAction (() => {
                useLeftInventory ();
            });
            rightInventory.GetComponent<b3Button> ().SetAction (() => {
                useRightInventory ();
            });
        }

        {
            redAlertOff ();
        }

        SetLives();

        player.transform.FindChild("CoinContainer").gameObject.SetActive( !GameData.Tutorial );
        player.transform.FindChild("Distance").gameObject.SetActive( !GameData.Tutorial );
        rightInventory.SetActive( !GameData.Tutorial );
        leftInventory.SetActive( !GameData.Tutorial );

        b3Audio.UpdateMusicVolume( GameData.MusicVol );
        b3Audio.UpdateSFXVolume( GameData.SFXVol );

        // InitializeGame waits 0.2 s, leaving time for level objects to register, and sets
        // gameState again when it finishes.
        StartCoroutine(InitializeGame ());

        // The tutorial runs at once; otherwise the run stays paused behind the power-up modal
        // until Play is called.
        if ( GameData.Tutorial )
        {
            gameState = GameState.running;
            b3Ads.instance.hide();
            b3Audio.PlayMusic( "JetSpin_Hustle_Tutorial_Music", true );
        } else
        {
            gameState = GameState.paused;
            createModal.CreatePowerups();
            b3Audio.PlayMusic( "JetSpin_Hustle_Escape_Music", true );

            godModeCheckBox = player.transform.FindChild("Checkbox").GetComponent<tk2dUIToggleControl>();
            // The god-mode checkbox is only shown when the core runs in debug mode.
            godModeCheckBox.gameObject.SetActive( b3Core.instance.mode == Mode.DebugMode );
        }

		b3Analytics.instance.LogEvent ("Hearts", "Started with", "" + GameData.Lives, 1);

        PreloadAudio ();
    }

    /// <summary>
    /// PreloadAudio and UnloadAudio list the same names; a sound added to one list belongs in the
    /// other as well.
    /// </summary>
    static public void PreloadAudio() {
        b3Audio.PreloadSFX (new string[]
            {
                "checkpoint doors",
                "CoinCollect",
                "Power-up_Generic",
                "Powerups/Boost_start",
                "Powerups/Boost_Loop",
                "Powerups/Slow_Motion_FX",
                "Powerups/Slow_Motion_FX_Reversed",
                "Powerups/Shrink_Ray",
                "Powerups/Electricty Surge",
                "Powerups/Coin_Magnet_Loop",
                "Body Hit 08",
                "large_wooden_crate_being_smashed_by_car",
                "Whoosh _03_Longer",
                "Alarm",
                "Astroid Collision"
        });
    }

    static public void UnloadAudio() {
        b3Audio.UnloadSFX(new string[]{
            "checkpoint doors",
            "CoinCollect",
            "Power-up_Generic",
            "Powerups/Boost_start",
            "Powerups/Boost_Loop",
            "Powerups/Slow_Motion_FX",
            "Powerups/Slow_Motion_FX_Reversed",
            "Powerups/Shrink_Ray",
            "Powerups/Electricty Surge",
            "Powerups/Coin_Magnet_Loop",
            "Body Hit 08",
            "large_wooden_crate_being_smashed_by_car",
            "Whoosh _03_Longer",
            "Alarm",
            "Astroid Collision"
        });
    }

    void Update() {
        // Movement, distance and object stepping all stop while not ready or not running.
        if ( ready && gameState == GameState.running ) {
            if ( gameSpeedActual != gameSpeed )
            {
                // Lerp moves a deltaTime fraction of the gap each frame: at 60 fps, easing from
                // 1.38 toward 0, the first frame gives about 1.38 - 1.38 * 0.0167 = 1.357.
                gameSpeedActual = Mathf.Lerp ( gameSpeedActual, gameSpeed, Time.deltaTime);
                // Lerp alone never reaches 0, so small values snap to 0 and a target of 0 really
                // stops the player.
                if ( gameSpeedActual < .01f )
                    gameSpeedActual = 0f;
            }

            moveForward.x = moveSpeed * gameSpeedActual * Time.deltaTime;
            player.transform.Translate(moveForward);

            // Distance counts 75 world units per point from StartPos: x = StartPos + 7500 gives
            // 100.
            distance = Mathf.RoundToInt ((player.transform.position.x - GameData.StartPos) / 75);
            distanceText.text = "" + distance;
            coinText.text = ""+GameData.GetCurrencyBalance("coins");

            if ( obstaclesList.Count > 0 || lightsList.Count > 0 || collectablesList.Count > 0 ) {
                // Called once per frame before any DoStep.
                GenericObj.updateDelta ();

                // loop to step only in range
                foreach( GenericObj o in renderList )
                {
                    if ( o != null )
                    {
                        o.DoStep ();
                    }
                }
            }
        }
    }

    /// <summary>
    /// When the suit bar has charge the hearts are hidden and nothing else changes. Otherwise
    /// hearts are drawn in three bands: with GameData.Lives 3 and playerLives 1, slot 0 is filled,
    /// slots 1 and 2 are outlines and slots 3 and 4 are locked.
    /// </summary>
    private void SetLives()
    {
        if ( superSuitFill.Value > 0 )
        {
            superSuitContainer.SetActive( true );
            lifeContainer.gameObject.SetActive( false );
            return;
        }

        if ( playerLives > -1 )
        {
            // Locked slots are painted first, so the fill and outline loops win for every index
            // below GameData.Lives.
            for ( int i = 4; i >= GameData.Lives; --i )
            {
                playerHearts [i].SetSprite ("Heart_Small_locked");
            }	
            for ( int i = 0; i < playerLives; ++i )
            {
                playerHearts [i].SetSprite ("Heart_Small_fill");		
            }

            for ( int i = playerLives; i < GameData.Lives; ++i )
            {
                playerHearts [i].SetSprite ("Heart_Small_outline");
            }

            // Checked for null so a player without a PlayerController still gets its hearts
            // updated.
            if ( player.GetComponent<PlayerController>() != null )
                player.GetComponent<PlayerController>().hideSuit ();

            if ( superSuitContainer != null )
                superSuitContainer.SetActive( false );

            if ( lifeContainer != null )
                lifeContainer.gameObject.SetActive( true );
        }
    }

    /// <summary>
    /// Writes the core speed too, so Play, Revive and the end of a power-up restore this value
    /// rather than the old one.
    /// </summary>
    public void UpdateGameSpeed( float newGameSpeed ){
        b3Core.gameSpeed = newGameSpeed;
        gameSpeed = newGameSpeed;
    }

    /// <summary>
    /// Puts a list's window back to its start, from 0 to min(Count, limit), and deactivates every
    /// item past the limit; items inside the window are not activated here. Count 200 with limit
    /// 150 gives end 150 and items 150 to 199 off; Count 20 gives end 20.
    /// </summary>
    void GenericObjListReset( ref List<GenericObj> list, ref int start, ref int end, ref int limit ){
        start = 0;
        end = list.Count > limit ? limit : list.Count;

        if( list.Count > limit ){
            for (int i = limit; i < list.Count; i++) {
                list [i].gameObject.SetActive (false);
            }
        }
    }

    /// <summary>
    /// Fills a slot's radial icon from 0 to 1 while the power-up lasts, then hides the icon and
    /// runs the slot's callback to undo the effect. Setting action to None first makes further
    /// presses on that slot do nothing until a new power-up is set.
    /// </summary>
    IEnumerator IconCountDown( PowerUp item ){
        tk2dRadialSprite icon = (item.left? leftInventory : rightInventory).transform.FindChild ("ButtonGraphic").FindChild ("Icon").GetComponent<tk2dRadialSprite> ();

        float total = item.duration;
        item.action = "None";
        item.inUse = true;
        icon.Value = 0;

        while (icon.Value < 1) {
            if ( gameState == GameState.running )
            {
                // Each tick waits 0.1 s and subtracts 0.1 plus the frame time: a 5 s duration with
                // 0.016 s frames fills after about 44 ticks. Ticks while not running change
                // nothing, so pausing holds the bar.
                item.duration -= Time.deltaTime + 0.1f;
                icon.Value = 1 - (item.duration/total);
            }
            yield return new WaitForSeconds (.1f);
        }

        icon.GetComponent<tk2dRadialSprite> ().color = GameData.hidden;
        icon.Value = 0;

        // The callback is replaced by a no-op after this call, so a later call from Died, Revive
        // or Restart on the same slot undoes nothing a second time.
        item.callback();

        item.inUse = false;
        item.duration = 0;
        item.callback = () => {};

        yield return true;
    }

    /// <summary>
    /// With the suit on, an extra life adds one hit's worth of charge instead. Otherwise lives rise
    /// by one but never past GameData.Lives, which keeps the filled hearts in SetLives out of the
    /// locked slots.
    /// </summary>
    public void AddExtraLife()
    {
        b3Audio.PlaySFX("Power-up_Generic", 1, false);

        if ( superSuitFill.Value > 0 )
        {
            superSuitFill.Value += (1/GameData.SuperSuitHealth);
        }
        else 
        {
            playerLives++;
            if (playerLives > GameData.Lives)
                playerLives = GameData.Lives;
        }

        SetLives ();
    }

    /// <summary>
    /// After a 0.2 s delay it removes the entries GenericObj.GOPredicate matches, sorts each list,
    /// builds the render windows and opens the shutters if the scene has them. Only then is ready
    /// set, so Update never steps an unsorted list.
    /// </summary>
    public IEnumerator InitializeGame()
    {
        yield return new WaitForSeconds (.2f);
        // cleaning old reference
        GenericObjComparer goc = new GenericObjComparer ();
        collectablesList.RemoveAll (GenericObj.GOPredicate);
        obstaclesList.RemoveAll (GenericObj.GOPredicate);
        lightsList.RemoveAll (GenericObj.GOPredicate);

        // The windows index into the lists by position, so this order decides which items are
        // active first and which one ResetRenderingList checks at index 0.
        collectablesList.Sort( goc );
        obstaclesList.Sort( goc );
        lightsList.Sort( goc );

        ResetRenderingList ();

        if( GameObject.Find ("Shutters") != null )
            GameManager.OpenShutters ( () => { PowerItemManager.shuttersOpen = true; } );

        ready = true;

        RefreshUI ();

        if ( GameData.Tutorial ) {
            gameState = GameState.running;
        }
        else {
            gameState = GameState.paused;
        }

        yield return true;
    }

    public void RefreshUI(){
        SetLives();
        coinText.text = ""+GameData.GetCurrencyBalance("coins");
        distanceText.text = ""+distance;
    }

    /// <summary>
    /// Closes the power-up modal and starts the run; it also turns the pause button's collider back
    /// on, which Died turns off.
    /// </summary>
    public void Play()
    {
        createModal.DestroyModal ( true );
        gameState = GameState.running;
        gameSpeed = b3Core.gameSpeed;
        animationSpeed = 1.0f;
        showInventoryBoxes ();
        b3Ads.instance.hide();

        pauseButton.GetComponent<BoxCollider> ().enabled = true;
    }

    /// <summary>
    /// Ignored while invulnerable. Each counted hit costs suit charge or a life and grants 0.1 s of
    /// invulnerability. At 0 lives, unless godMode is on, it ends the run and shows the revive box
    /// or the game-over box 2 s later. Otherwise it slows the player and knocks them back.
    /// </summary>
    public void Died( string objName )
    {
        if( !invulnerable ){
            numCollisions++;

            // An active suit takes the hit instead of a life: with SuperSuitHealth 4 the fill goes
            // 1, 0.75, 0.5, 0.25, then drops below 0.01, is set to 0 and the suit is hidden.
            if ( superSuitFill.Value > 0 )
            {
                superSuitFill.Value -= (1f/GameData.SuperSuitHealth);
                if (superSuitFill.Value < .01f){
                    superSuitFill.Value = 0;
                    player.GetComponent<PlayerController>().hideSuit();
                }
            } else {
                playerLives--;
            }

            SetLives();

            // Both callbacks run first to undo any active effect; the slots are then cleared, so
            // the final callback call in a still-running IconCountDown does nothing.
            if( playerLives <= 0 && !godMode) {
                GameData.TotalDeaths++;
                diedFlag = true;

                leftPowerUp.callback();
                leftPowerUp.action = "None";
                leftPowerUp.inUse = false;
                leftPowerUp.duration = 0;
                leftPowerUp.callback = () => {};

                rightPowerUp.callback();
                rightPowerUp.action = "None";
                rightPowerUp.inUse = false;
                rightPowerUp.duration = 0;
                rightPowerUp.callback = () => {};

                // Set after the callbacks, so the speed from Start is what remains even if a boost
                // was running.
                moveSpeed = savedMoveSpeed;

                pauseButton.GetComponent<BoxCollider> ().enabled = false;
                Pause ();
                b3Audio.PlayMusic( "Escape Death", false);

                // The revive box shows if it is unlocked; a run past distance 100 unlocks it for
                // good; otherwise the game-over box shows.
                if ( GameData.UnlockReviveBox ) {
                    StartCoroutine( setTimeout(2.0f, () => { ShowReviveBox(); }) );
                } else if ( distance > 100 ) {
                    GameData.UnlockReviveBox = true;
                    StartCoroutine( setTimeout(2.0f, () => { ShowReviveBox(); }) );
                } else {
                    StartCoroutine( setTimeout(2.0f, () => { GameOverBox(); }) );
                }

                Achievements.Died(objName);
            } else {
                // On a hit that is not fatal, the current speed is halved and Update then eases it
                // back toward gameSpeed. The player is pushed back by twice the forward step of
                // this frame at the halved speed.
                gameSpeedActual /= 2.0f;

                moveForward.x = -moveSpeed * gameSpeedActual * Time.deltaTime * 2;
                player.transform.Translate (moveForward);
            }

            // Started for every counted hit, fatal or not.
            StartCoroutine ( Invulnerable() );
        }
    }

    private IEnumerator Invulnerable(){
        invulnerable = true;
        yield return new WaitForSeconds ( 0.1f );
        invulnerable = false;
    }

    /// <summary>
    /// Spends RevivePrice coins to continue from the current position. It undoes and empties both
    /// power-up slots, refills lives, makes the player invincible through PlayerController and sets
    /// both speeds at once, without easing. Without enough coins it opens the buy-coins or offline
    /// box instead; diedFlag is cleared either way.
    /// </summary>
    public void Revive(){
        if ( GameData.GetCurrencyBalance("coins") >= GameData.RevivePrice ) {
            GameData.TotalRevives++;
			b3Analytics.instance.LogEvent ("Revive", "Bought", "Player Revived", 1);

            GameData.DebitBalance("coins", GameData.RevivePrice);
            GameData.TotalCoinsUsed += GameData.RevivePrice;

            // With the dialog name cleared, the running CountDown stops at its next check without
            // calling GameOverBox.
            currentDialogBox = string.Empty;

            StopCoroutine(CountDown());
            revived++;

            tk2dRadialSprite leftInventoryTimer = leftInventory.transform.FindChild ("ButtonGraphic").FindChild ("Icon").GetComponent<tk2dRadialSprite> ();
            tk2dRadialSprite rightInventoryTimer = rightInventory.transform.FindChild ("ButtonGraphic").FindChild ("Icon").GetComponent<tk2dRadialSprite> ();

            leftPowerUp.duration = 0;
            rightPowerUp.duration = 0;

            leftInventoryTimer.color = GameData.hidden;
            rightInventoryTimer.color = GameData.hidden;

            // The callbacks run before the slots are replaced, so any effect still applied is
            // undone.
            leftPowerUp.callback();
            rightPowerUp.callback();

            leftPowerUp = new PowerUp();
            rightPowerUp = new PowerUp();

            leftInventoryTimer.transform.GetComponent<tk2dRadialSprite> ().Value = 0;
            rightInventoryTimer.transform.GetComponent<tk2dRadialSprite> ().Value = 0;

            leftInventoryTimer.color = GameData.hidden;
            rightInventoryTimer.color = GameData.hidden;

            pauseButton.GetComponent<BoxCollider> ().enabled = true;

            playerLives = GameData.Lives;
            numCollisions = 0;
            SetLives();

            player.GetComponent<PlayerController>().TriggerInvincible();

            gameState = GameState.running;
            gameSpeed = b3Core.gameSpeed;
            gameSpeedActual = b3Core.gameSpeed;

            b3Audio.PlayMusic( "JetSpin_Hustle_Escape_Music", true );

            Achievements.Revived ();
        }
        else {
            showBuyCoinsBox(true);
        }
        diedFlag = false;
    }

    /// <summary>
    /// Returns the level to its start without reloading the scene. StopAllCoroutines cancels
    /// pending timeouts, icon countdowns, animations and the revive countdown. Then counters,
    /// lives, suit, player transform, power-ups and level objects are reset, and the game waits
    /// paused behind the power-up modal.
    /// </summary>
    public void Restart(){
        StopAllCoroutines ();
        invulnerable = false;
        diedFlag = false;

        gameState = GameState.paused;

        tk2dRadialSprite leftInventoryTimer = leftInventory.transform.FindChild ("ButtonGraphic").FindChild ("Icon").GetComponent<tk2dRadialSprite> ();
        tk2dRadialSprite rightInventoryTimer = rightInventory.transform.FindChild ("ButtonGraphic").FindChild ("Icon").GetComponent<tk2dRadialSprite> ();

        distance = 0;
        revived = 0;
        collectedCoins = 0;
        leftPowerUp.duration = 0;
        rightPowerUp.duration = 0;

        leftInventoryTimer.color = GameData.hidden;
        rightInventoryTimer.color = GameData.hidden;

        distanceText.text = ""+distance;
        playerLives = GameData.Lives;
        superSuitFill.Value = 0;
        player.GetComponent<PlayerController>().hideSuit();
        SetLives();

        bestRunIndicator.gameObject.SetActive(true);
        // Same placement rule as in Start: BestDistance * 75 + StartPos.
        bestRunIndicator.position = new Vector3( GameData.BestDistance * 75 + GameData.StartPos, 0f, 0f );

        if ( !debugMode )
            savedPosition.x = GameData.StartPos;

        player.transform.position = savedPosition;
        player.transform.localRotation = savedRotation;

        player.GetComponent<PlayerController> ().Reset();
        player.GetComponent<PlayerController> ().Grow();

        // These run after StopAllCoroutines, so the timer a boost callback starts to turn
        // collisions back on still runs.
        leftPowerUp.callback();
        rightPowerUp.callback();

        leftPowerUp = new PowerUp();
        rightPowerUp = new PowerUp ();

        leftInventoryTimer.transform.GetComponent<tk2dRadialSprite> ().Value = 0;
        rightInventoryTimer.transform.GetComponent<tk2dRadialSprite> ().Value = 0;

        leftInventoryTimer.color = GameData.hidden;
        rightInventoryTimer.color = GameData.hidden;

        // Every item from the start of each list up to the window end is reset, which covers both
        // passed items and the current window, before the windows are rebuilt from index 0.
        for (int i = 0; i < oIndexEnd; i++) {
            obstaclesList [i].Reset ();
        }

        for (int i = 0; i < cIndexEnd; i++) {
            collectablesList [i].Reset ();
        }

        for (int i = 0; i < lIndexEnd; i++) {
            lightsList[i].Reset ();
        }

        ResetRenderingList ();

        hideInventoryBoxes ();

        createModal.CreatePowerups ();
        createModal.currentContent().GetComponent<PowerItemManager>().Reset();

        b3Audio.PlayMusic( "JetSpin_Hustle_Escape_Music", true );

        lightOn();
        redAlertOff ();
    }

    /// <summary>
    /// Runs callback once after time seconds; StopAllCoroutines in Restart cancels any that are
    /// still waiting.
    /// </summary>
    IEnumerator setTimeout( float time, UnityEngine.Events.UnityAction callback ){ //generic timeout
        yield return new WaitForSeconds(time);
        callback ();
        yield return true;
    }

    /// <summary>
    /// Rebuilds each window from index 0, destroys items whose x is already behind the player and
    /// refills renderList from the three windows. For each destroyed head item the incre call first
    /// slides the window on and activates the next item, then the removal and two decrements shift
    /// it back, so the window keeps its size: 200 collectables with limit 150 become 199, with
    /// items 0 to 149 in the window.
    /// </summary>
    void ResetRenderingList(){
        GameObject go;

        if ( collectablesList.Count > 0 )
        {
            GenericObjListReset ( ref collectablesList, ref cIndex, ref cIndexEnd, ref colRenderLimit );
            while (collectablesList[0].transform.position.x < player.transform.position.x) {
                increCollectables (collectablesList[0]);

                go = collectablesList [0].gameObject;
                collectablesList.Remove ( collectablesList[0] );
                Destroy (go);
                cIndex--;
                cIndexEnd--;
            }
        }

        // Reset Static Levels
        if ( !GameData.Tutorial && obstaclesList.Count > 0 ) {
            GenericObjListReset (ref obstaclesList, ref oIndex, ref oIndexEnd, ref obsRenderLimit);
            while (obstaclesList[0].transform.position.x < player.transform.position.x) {
                increObstacles (obstaclesList[0]);

                go = obstaclesList [0].gameObject;
                obstaclesList.Remove ( obstaclesList[0] );
                Destroy (go);
                oIndex--;
                oIndexEnd--;
            }
        }

        if ( lightsList.Count > 0 ) {
            GenericObjListReset (ref lightsList, ref lIndex, ref lIndexEnd, ref lightRenderLimit);
            while ( lightsList[0].transform.position.x < player.transform.position.x) {
                increLights (lightsList[0]);

                go = lightsList [0].gameObject;
                lightsList.Remove ( lightsList[0] );
                Destroy (go);

                lIndex--;
                lIndexEnd--;

                // Stops once the list is empty, so index 0 is never read from an empty list.
                if ( lightsList.Count <= 0 ) {
                    break;
                }
            }
        }

        // optimization to get all things in a list
        renderList.Clear();

        for (int i = cIndex; i < cIndexEnd; i++) {
            renderList.Add (collectablesList [i]);
        }

        for (int i = oIndex; i < oIndexEnd; i++) {
            renderList.Add (obstaclesList [i]);
        }

        for (int i = lIndex; i < lIndexEnd; i++) {
            renderList.Add (lightsList [i]);
        }
    }

    /// <summary>
    /// Deactivates a finished collectable and drops it from renderList, moves both window ends up
    /// by one, clamps them to Count and activates the item now at the end. With Count 200 and a
    /// window of 0 to 150, the window becomes 1 to 151 and item 150 is turned on.
    /// </summary>
    public void increCollectables( GenericObj o ){
        renderList.Remove (o);
        o.gameObject.SetActive (false);
        cIndex++;
        cIndexEnd++;
        // Taken before clamping: true only when the end moved onto an item that exists.
        bool entered = cIndexEnd <= collectablesList.Count;

        cIndex = cIndex >= collectablesList.Count ? collectablesList.Count : cIndex;
        cIndexEnd = cIndexEnd >= collectablesList.Count ? collectablesList.Count : cIndexEnd;
        collectablesList [cIndexEnd-1].gameObject.SetActive (true);

        // Only an item the end has just reached is added; once the end stays at Count, the last
        // item is not added to renderList again, which keeps it from being stepped twice.
        if ( entered )
            renderList.Add ( collectablesList [cIndexEnd-1] );
    }

    /// <summary>
    /// Same sliding step as increCollectables, for the obstacle window.
    /// </summary>
    public void increObstacles( GenericObj o ){
        renderList.Remove (o);
        o.gameObject.SetActive (false);
        oIndex++;
        oIndexEnd++;
        bool entered = oIndexEnd <= obstaclesList.Count;

        oIndex = oIndex >= obstaclesList.Count ? obstaclesList.Count : oIndex;
        oIndexEnd = oIndexEnd >= obstaclesList.Count ? obstaclesList.Count : oIndexEnd;
        obstaclesList [oIndexEnd-1].gameObject.SetActive (true);

        if( entered )
            renderList.Add (obstaclesList [oIndexEnd-1]);
    }

    /// <summary>
    /// Same sliding step as increCollectables, for the light window.
    /// </summary>
    public void increLights( GenericObj o ){
        renderList.Remove (o);
        o.gameObject.SetActive (false);
        lIndex++;
        lIndexEnd++;
        bool entered = lIndexEnd <= lightsList.Count;

        lIndex = lIndex >= lightsList.Count ? lightsList.Count : lIndex;
        lIndexEnd = lIndexEnd >= lightsList.Count ? lightsList.Count : lIndexEnd;
        lightsList [lIndexEnd-1].gameObject.SetActive (true);

        if( entered )
            renderList.Add (lightsList [lIndexEnd-1]);
    }

    /// <summary>
    /// Stops movement in Update and the icon countdowns, and keeps animationSpeed for Resume.
    /// </summary>
    public void Pause () {
        gameState = GameState.paused;
        savedAnimationSpeed = animationSpeed;
        animationSpeed = 0;
    }

    public void Resume () {
        gameState = GameState.running;
        animationSpeed = savedAnimationSpeed;
    }

    /// <summary>
    /// Pickups fill the right slot through setInventory and fire at once, using the duration from
    /// the shop config entry of the single-use item.
    /// </summary>
    public void pickedupShrinkRay(){
        pickedup ("Shrink Ray", "Shrink Ray (Single Use)", "Shrink", "Shrink_Ray");
        triggerShrinkRay ();
    }

    public void pickedupMagnet(){
        pickedup ("Coin Magnet", "Coin Magnet (Single Use)", "Magnet", "Coin_Magnet");
        triggerMagnet ();
    }

    void pickedup(string title, string shopItem, string action, string icon){
        // we treat it as a powerup for the UI part 
        PowerUp powerup = new PowerUp ();
        powerup.left = false;
        powerup.title = title;
        // float.Parse throws a FormatException if the config value is not a number.
        powerup.duration = float.Parse( GameData.parsedShopConfig[shopItem,"Duration"] );
        powerup.action = action;
        powerup.icon = icon;
        powerup.equipped = true;
        setInventory ( powerup );
    }

    /// <summary>
    /// Multiplies forward speed by 5 and turns off collisions between layers 8 and 10; the left
    /// callback divides by 5 and turns collisions back on one second later.
    /// </summary>
    public void triggerSmallBoost () {
        moveSpeed *= 5;
        Physics2D.IgnoreLayerCollision (8, 10, true);

        player.GetComponent<PlayerController>().showSmallBoost();
        player.GetComponent<PlayerController>().StopAllCoroutinesInController();

        b3Audio.PlaySFX("Powerups/Boost_start", 1, false);
        b3Audio.PlaySFX("Powerups/Boost_Loop", 1, true);

        // The callback divides whatever moveSpeed holds when it runs, so the multiply here and the
        // divide there must stay paired.
        leftPowerUp.callback = () => {
            moveSpeed /= 5;
            StartCoroutine( setTimeout(1, () => {
                Physics2D.IgnoreLayerCollision (8, 10, false);
            } ) );

            player.GetComponent<PlayerController>().hideSmallBoost();

            b3Audio.StopLoopedSFX("Powerups/Boost_Loop");
        };

        StartCoroutine ( IconCountDown ( leftPowerUp ) );
    }

    /// <summary>
    /// Halves the target speed, which Update eases toward, and halves animationSpeed. The callback
    /// plays the reverse effect, restores the music and gameSpeed after 2 s, then restores
    /// animationSpeed and the visual 1 s later.
    /// </summary>
    public void triggerSlowMo () {
		b3Audio.FadeOut ("JetSpin_Hustle_Escape_Music", 4f, true);
		b3Audio.PlaySFX("Powerups/Slow_Motion_FX", 1, false);
		StartCoroutine( setTimeout(1f, () => { b3Audio.PlayMusic( "Slow_Mo_Music", true ); }) );

        var timeFreeze = 2f;
        this.gameSpeed = b3Core.gameSpeed/timeFreeze;
        this.animationSpeed /= timeFreeze;

        player.GetComponent<PlayerController>().showSlowMo();

        leftPowerUp.callback = () => {
            b3Audio.PlaySFX("Powerups/Slow_Motion_FX_Reversed", 1, false);
        	StartCoroutine( setTimeout(2, () => {
				b3Audio.PlayMusic ("JetSpin_Hustle_Escape_Music", true);
				gameSpeed = b3Core.gameSpeed;
				StartCoroutine(setTimeout(1, () => {
						animationSpeed = 1.0f;
						player.GetComponent<PlayerController>().hideSlowMo();
					}));
        	}));
        };
        StartCoroutine ( IconCountDown ( leftPowerUp ) );
    }

    /// <summary>
    /// Same speed and collision handling as the small boost; only the PlayerController visuals
    /// differ.
    /// </summary>
    public void triggerBigBoost() {
        moveSpeed *= 5;
        Physics2D.IgnoreLayerCollision (8, 10, true);

        player.GetComponent<PlayerController>().showBigBoost();
        player.GetComponent<PlayerController>().StopAllCoroutinesInController();

        b3Audio.PlaySFX("Powerups/Boost_start", 1, false);
        b3Audio.PlaySFX("Powerups/Boost_Loop", 1, true);

        leftPowerUp.callback = () => {
            moveSpeed /= 5;
            StartCoroutine( setTimeout(1, () => {
                Physics2D.IgnoreLayerCollision (8, 10, false);
            } ) );

            player.GetComponent<PlayerController>().hideBigBoost();

            b3Audio.StopLoopedSFX("Powerups/Boost_Loop");
        };

        StartCoroutine ( IconCountDown ( leftPowerUp ) );
    }

    /// <summary>
    /// Stops the player dead while shrinkAnimation plays: with both speeds at 0, Update adds
    /// nothing. The icon countdown only starts when that animation ends. The callback stops the
    /// player again and plays growAnimation.
    /// </summary>
    public void triggerShrinkRay() {
        gameSpeed = 0;
        gameSpeedActual = 0;

        rightPowerUp.callback = () => {
            gameSpeed = 0;
            gameSpeedActual = 0;
            StartCoroutine(growAnimation());
        };

        StartCoroutine(shrinkAnimation());
    }

    /// <summary>
    /// Alternates Shrink and Grow with waits growing from 0.1 s to 0.3 s and ends on Shrink; the
    /// waits add up to 2 s before speed comes back.
    /// </summary>
    IEnumerator shrinkAnimation() {
        b3Audio.PlaySFX("Powerups/Shrink_Ray", 1, false);

        PlayerController player = this.player.GetComponent<PlayerController>();

        player.playShrinkRay();

        yield return new WaitForSeconds(0.25f);
        player.Shrink();

        yield return new WaitForSeconds(0.1f);
        player.Grow();

        yield return new WaitForSeconds(0.1f);
        player.Shrink();

        yield return new WaitForSeconds(0.15f);
        player.Grow();

        yield return new WaitForSeconds(0.15f);
        player.Shrink();

        yield return new WaitForSeconds(0.2f);
        player.Grow();

        yield return new WaitForSeconds(0.2f);
        player.Shrink();

        yield return new WaitForSeconds(0.3f);
        player.Grow();

        yield return new WaitForSeconds(0.3f);
        player.Shrink();

        yield return new WaitForSeconds(0.25f);
        player.stopShrinkRay();

        gameSpeed = b3Core.gameSpeed;
        gameSpeedActual = b3Core.gameSpeed;

        StartCoroutine ( IconCountDown ( rightPowerUp ) );
        yield return true;
    }

    /// <summary>
    /// Mirror of shrinkAnimation that ends on Grow.
    /// </summary>
    IEnumerator growAnimation() {
        b3Audio.PlaySFX("Powerups/Shrink_Ray", 1, false);

        PlayerController player = this.player.GetComponent<PlayerController>();

        player.playShrinkRay();

        yield return new WaitForSeconds(0.25f);
        player.Grow();

        yield return new WaitForSeconds(0.1f);
        player.Shrink();

        yield return new WaitForSeconds(0.1f);
        player.Grow();

        yield return new WaitForSeconds(0.15f);
        player.Shrink();

        yield return new WaitForSeconds(0.15f);
        player.Grow();

        yield return new WaitForSeconds(0.2f);
        player.Shrink();

        yield return new WaitForSeconds(0.2f);
        player.Grow();

        yield return new WaitForSeconds(0.3f);
        player.Shrink();

        yield return new WaitForSeconds(0.3f);
        player.Grow();

        yield return new WaitForSeconds(0.25f);
        player.stopShrinkRay();

        // After a death the speed stays at 0; Revive or Restart set it themselves.
        if ( !diedFlag ) {
            gameSpeed = b3Core.gameSpeed;
            gameSpeedActual = b3Core.gameSpeed;
        }
        yield return true;
    }

    /// <summary>
    /// The no-op callback leaves nothing to undo if a death, revive or restart comes during the 0.8
    /// s animation.
    /// </summary>
    public void triggerSuperSuit() {
        gameSpeed = 0;
        gameSpeedActual = 0;

        rightPowerUp.callback = () => {};
        StartCoroutine(superSuitAnimation());
    }

    /// <summary>
    /// After the 0.8 s effect it fills the suit bar to 1 and calls SetLives, which then shows the
    /// bar in place of the hearts. The expiry callback set at the end clears only
    /// GameData.SuperSuitEnabled.
    /// </summary>
    IEnumerator superSuitAnimation() {
        PlayerController player = this.player.GetComponent<PlayerController>();

        b3Audio.PlaySFX("Powerups/Electricty Surge", 1, false);
        player.playSuitSFX();

        yield return new WaitForSeconds(0.8f);
        player.stopSuitSFX();

        GameData.SuperSuitEnabled = true;
        superSuitContainer.SetActive( true );
        superSuitFill.Value = 1;

        player.GetComponent<PlayerController>().showSuit();

        SetLives();

        rightPowerUp.callback = () => {
            GameData.SuperSuitEnabled = false;
        };

        gameSpeed = b3Core.gameSpeed;
        gameSpeedActual = b3Core.gameSpeed;

        StartCoroutine ( IconCountDown ( rightPowerUp ) );
        yield return true;
    }

    /// <summary>
    /// The magnet effect lasts while magnetOn is true; the right callback clears it, hides the
    /// visual and stops the loop sound.
    /// </summary>
    public void triggerMagnet (){
        magnetOn = true;
        player.GetComponent<PlayerController>().showMagnet();
        b3Audio.PlaySFX("Powerups/Coin_Magnet_Loop", 2, true);

        rightPowerUp.callback = () => {
            magnetOn = false;
            player.GetComponent<PlayerController>().hideMagnet();
            b3Audio.StopLoopedSFX("Powerups/Coin_Magnet_Loop");
        };
        StartCoroutine ( IconCountDown ( rightPowerUp ) );
    }

    /// <summary>
    /// Dispatches on the slot's action string; None, which IconCountDown sets while an effect runs,
    /// and any unknown string do nothing.
    /// </summary>
    public void useLeftInventory( ){
        switch ( leftPowerUp.action )
        {
            case "None":
                break;
            case "SmallBoost":
				b3Analytics.instance.LogEvent ("Powerup", "Used", "Small Boost", 1L);
                triggerSmallBoost ();
                break;
            case "BigBoost":
				b3Analytics.instance.LogEvent ("Powerup", "Used", "Big Boost", 1L);
                triggerBigBoost ();
                break;
            case "SlowMo":
				b3Analytics.instance.LogEvent ("Powerup", "Used", "Slow Mo", 1L);
                triggerSlowMo ();
                break;
        }
    }

    /// <summary>
    /// Same dispatch for the right slot.
    /// </summary>
    public void useRightInventory(){
        switch ( rightPowerUp.action )
        {
            case "None":
                break;
            case "Shrink":
				b3Analytics.instance.LogEvent ("Powerup", "Used", "Shrink Ray", 1L);
                triggerShrinkRay();
                break;
            case "SuperSuit":
				b3Analytics.instance.LogEvent ("Powerup", "Used", "Super Suit", 1L);
                triggerSuperSuit();
                break;
            case "Magnet":
				b3Analytics.instance.LogEvent ("Powerup", "Used", "Magnet", 1L);
                triggerMagnet();
                break;
        }
    }

    /// <summary>
    /// These static helpers use references set in Start, so Start must have run first.
    /// </summary>
    static public void cameraShake(){
        gameCamera.Shake ();
    }

    static public void redAlertOn(){
        redAlertLight.SetActive( true );
    }

    static public void redAlertOff(){
        redAlertLight.SetActive( false );
    }

    static public void lightOn(){
        directionalLight.SetActive( true );
    }

    static public void lightOff(){
        directionalLight.SetActive( false );
    }

    /// <summary>
    /// Items added after InitializeGame are not sorted; they only enter a window when
    /// ResetRenderingList runs again.
    /// </summary>
    public void RegisterObstacle( GenericObj item ){
        obstaclesList.Add (item);
    }

    public void RegisterCollectable( GenericObj item ){
        collectablesList.Add (item);
    }

    public void RegisterLight( GenericObj item ){
        lightsList.Add (item);
    }

    /// <summary>
    /// Opens the game-over modal with the run's score and saves a new best distance or high score,
    /// taking a screenshot on a new best distance and reporting both values through
    /// GameCenterController.
    /// </summary>
    public void GameOverBox()
    {
        currentDialogBox = "GameOver";
        StopCoroutine(CountDown());

        // Integer arithmetic: distance 200, 45 coins and one revive give 200 * (45 / 10 = 4) / 2 =
        // 400; fewer than 10 coins makes the middle factor 0.
        int score = distance * ((collectedCoins == 0 ? 1 : collectedCoins)/10)/(revived+1);
        createModal.CreateGameOver( distance, score, collectedCoins, revived, false );

        if ( GameData.BestDistance < distance ) {
            GameData.BestDistance = distance;
			b3Analytics.instance.LogEvent ("Distance", "New Best", "" + distance, 1);
            Application.CaptureScreenshot ("JetSpinHustleBest.png");
        }

        if ( GameData.HighScore < score ) {
            GameData.HighScore = score;
			b3Analytics.instance.LogEvent ("Score", "New Score", "" + score, 1);
        }

		GetComponent<GameCenterController>().ReportBestDistance(distance);
        GetComponent<GameCenterController>().ReportBestScore(score);
		b3Analytics.instance.LogEvent ("GameOver", "Distance", "" + distance, 1);
		b3Analytics.instance.LogEvent ("GameOver", "Score", "" + score, 1);
    }

    /// <summary>
    /// Shows the revive modal and starts CountDown 0.1 s later rather than at once.
    /// </summary>
    public void ShowReviveBox()
    {
        b3Ads.instance.show();
        createModal.CreateRevive();
        currentDialogBox = "Revive";

        StopCoroutine(CountDown());
        StartCoroutine(setTimeout(.1f, () =>
        {
            StartCoroutine
            (
                CountDown()
            );
        }));
    }

    /// <summary>
    /// Stores the power-up in the slot its left flag names. If it is equipped, the icon is shown
    /// with its sprite and an empty radial; otherwise the icon is hidden.
    /// </summary>
    public void setInventory( PowerUp pow ){
        tk2dRadialSprite icon = (pow.left ? leftInventory : rightInventory).transform.FindChild ("ButtonGraphic").FindChild ("Icon").GetComponent<tk2dRadialSprite> ();

        if ( pow.equipped ) {
            icon.color = GameData.visible;
            icon.SetSprite ( pow.icon );
            icon.Value = 0.01f;
            icon.Value = 0;
        }
        else {
            icon.color = GameData.hidden;
        }

        if ( pow.left )
            leftPowerUp = pow;
        else
            rightPowerUp = pow;
    }

    public void showInventoryBoxes(){
        leftInventory.SetActive (true);
        rightInventory.SetActive (true);
    }

    public void hideInventoryBoxes(){
        leftInventory.SetActive (false);
        rightInventory.SetActive (false);
    }

    /// <summary>
    /// With a connection the buy-coins box opens, otherwise the offline box.
    /// </summary>
    public void showBuyCoinsBox(bool reviveScreen){
        if ( b3Core.connectedToInternet )
            createModal.CreateBuyCoins ();
        else
            createModal.CreateOffline ("Powerup");
    }

    /// <summary>
    /// Shows 9 down to 1, one per second, and stops early once the dialog is no longer Revive. If
    /// the revive box is still open after the last second, GameOverBox runs.
    /// </summary>
    IEnumerator CountDown()
    {
        int i = 9;
        do
        {
            createModal.ReviveCountDown(i);
            yield return new WaitForSeconds(1.0f); i--;
        } while (i > 0 && currentDialogBox == "Revive");

        if ( currentDialogBox == "Revive" )
        {
            GameOverBox();
        }
        yield return true;
    }

    /// <summary>
    /// Copies the debug checkbox state into godMode.
    /// </summary>
    public void GodMode() {
        godMode = godModeCheckBox.IsOn;
    }
}
