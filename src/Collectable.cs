/*
 * A level pickup. A positive value makes it a coin, which credits the level count, the lifetime
 * total and the "coins" balance and shows a sparkle. Otherwise the extraLife, magnet or shrinkRay
 * flag triggers an overview effect. Destroy hides the object and disables its collider rather than
 * removing it, and Reset restores it for reuse. DoStep moves it every step: it is pulled toward
 * the player while the magnet is on and it is in range, and otherwise it bounces between y -150
 * and 150.
 */
using UnityEngine;

public class Collectable : GenericObj
{
    public int value = 1;
    bool collected;
    public float bounceSpeed;
    public Vector3 move = new Vector3(0, 0, 0);
    public bool shield;
    public bool extraLife;
    public bool magnet;
    public bool boost;
    public bool shrinkRay;
    static float yMoveUp = 150;
    static float yMoveDo = -150;
    static Vector3 magnetCollectionPoint;
    Vector3 offset;

    #region Unity Functions
    void Start()
    {
        // Start runs once per object, so the value is doubled once and before any pickup.
        if (GameData.DoubleCoins)
        {
            value *= 2;
        }
        gameObject.tag = "collectable";
        gameObject.layer = 11;
        GenericStart(TriggerType.collectable);
        // Static and shared by all collectables, this is the spot 15 units below the player that
        // coins are pulled toward.
        magnetCollectionPoint = new Vector3(0, -15, 0);
        collected = false;

        //check move offsets
        if (bounceSpeed != 0)
        {
            // The coin starts moving upward; with a bounceSpeed of 0.5, move.y is 75.
            move.y = yMoveUp * bounceSpeed;
        }
        overview.RegisterCollectable(this);
    }
    void Update()
    {
    }
    void FixedUpdate()
    {
        // Any collectable whose x is less than collectablesAwayFromCamera ahead of the player
        // meets this test, including ones behind the player, so the call can repeat on every
        // physics step.
        if (transform.position.x - PlayerController.GetPlayerPos().x < collectablesAwayFromCamera)
        {
            overview.increCollectables(this);
        }
    }
    #endregion

    #region Functions
    public void Destroy()
    {
        TurnOffRendering();
        // The branches exclude each other, so a coin that also has a flag set only counts as a
        // coin.
        if (value > 0)
        {
            LevelOverview.collectedCoins += value;
            GameData.TotalCoinsPickedUp += value;
            GameData.CreditBalance("coins", value);
            ShowSparkle();
            // Setting collected stops the magnet pull in DoStep.
            collected = true;

            Achievements.CollectedCoins();
        }
        else if (extraLife)
        {
            overview.AddExtraLife();
        }
        else if (magnet)
        {
            overview.pickedupMagnet();
        }
        else if (shrinkRay)
        {
            overview.pickedupShrinkRay();
        }
    }

    public override void Reset()
    {
        GenericReset();
        TurnOnRendering();
        // Only coins use the sparkle child at index 0.
        if (value > 0)
        {
            HideSparkle();
        }
        collected = false;
    }

    void ShowSparkle()
    {
        transform.GetChild(0).gameObject.SetActive(true);
    }

    void HideSparkle()
    {
        transform.GetChild(0).gameObject.SetActive(false);
    }

    void TurnOnRendering()
    {
        GetComponent<MeshRenderer>().enabled = true;
        GetComponent<CircleCollider2D>().enabled = true;
    }

    void TurnOffRendering()
    {
        GetComponent<MeshRenderer>().enabled = false;
        GetComponent<CircleCollider2D>().enabled = false;
    }


    public override void DoStep()
    {
        if (!paused)
        {
            if (overview.magnetOn && value > 0)
            {
                offset = transform.position - PlayerController.GetPlayerPos();
                // 435600 is 660 squared, so the pull acts within 660 units. Lerp moves the coin
                // delta*4 of the remaining gap each step; with a delta of 0.02 that is 8 percent.
                if (!collected && offset.sqrMagnitude < 435600)
                {
                    transform.position = Vector3.Lerp(transform.position, PlayerController.GetPlayerPos() + magnetCollectionPoint, delta * 4);
                }
                else
                {
                    // Collected or out-of-range coins keep their current move, and the bounce
                    // bounds are not checked on this path.
                    transform.position += move * delta;
                }
            }
            else
            {
                if (bounceSpeed != 0)
                {
                    // Direction flips at each bound; with a bounceSpeed of 0.5 at y 150, move.y
                    // becomes -75.
                    if (transform.position.y <= yMoveDo)
                    {
                        move.y = yMoveUp * bounceSpeed;
                    }
                    else if (transform.position.y >= yMoveUp)
                    {
                        move.y = yMoveDo * bounceSpeed;
                    }
                }
                transform.position += move * delta;
            }
        }
    }
    #endregion
}
