/*
 * Drives the pair of player bodies that orbit a shared centre. The touch-button handlers set
 * clockwise and counter-clockwise flags. While a flag is set, FixedUpdate turns the guide circle,
 * pins player1 and player2 at opposite radius offsets, and copies the guide's rotation onto the
 * parent while counter-rotating the bodies. Update switches the flames when movement starts or
 * stops, and releasing a button adds the counted rotation to the totals. Trigger contacts fire
 * checkpoints, scripts and objects, disabling used colliders until Reset turns them back on.
 */
using UnityEngine;
using System.Collections.Generic;
using b3Framework;
using System;

public class PlayerController : MonoBehaviour {

	/// <summary>
	/// Static so GetPlayerPos and other code can reach the bodies without an instance. They are set
	/// in Awake.
	/// </summary>
	public static Transform player;
	public static Transform player1;
	public static Transform player2;
	
	public GameObject p1FlameLeft;
	public GameObject p1FlameRight;
	public GameObject p2FlameLeft;
	public GameObject p2FlameRight;

	/// <summary>
	/// The guide's rotation is what SyncRotation copies onto the player on every step.
	/// </summary>
	static GameObject guide;

	bool CWDown = false;
	bool CCWDown = false;
	/// <summary>
	/// Whether the flames are currently on; Update compares it with the button flags.
	/// </summary>
	bool moving = false;

	/// <summary>
	/// Opposite offsets on local y. For example, playerRadius 3 gives (0, 3, 0) for player1 and (0,
	/// -3, 0) for player2.
	/// </summary>
	static Vector3 radius1;
	static Vector3 radius2;
	LevelOverview overview;

	/// <summary>
	/// Captured once in Start. The guide turns at this starting speed, while totalRotation uses the
	/// overview's current rotationSpeed.
	/// </summary>
	float savedRotationSpeed;

	GameObject magnetEffect;
	GameObject smallBoost1;
	GameObject smallBoost2;
	GameObject motionBlur;
	GameObject bigBoost1;
	GameObject bigBoost2;
	GameObject slowMo;
	GameObject shrinkRay;
	GameObject superSuitSFX1;
	GameObject superSuitSFX2;
	GameObject superSuitSFXSuit1;
	GameObject superSuitSFXSuit2;


	/// <summary>
	/// Rotation counted since movement started or since a button was last released.
	/// </summary>
	float totalRotation = 0f;
	/// <summary>
	/// Trigger colliders that were switched off after firing. Reset turns them back on and empties
	/// the list.
	/// </summary>
	List<Collider2D> disabledCollider = new List<Collider2D>();

	/// <summary>
	/// Child lookups run in Awake so the body and flame references exist before any Start uses
	/// them.
	/// </summary>
	void Awake()
	{
		if (overview == null) {
			overview = GameObject.Find ("Overview").GetComponent<LevelOverview> ();	// get a hook to the level overview
		}
		player = transform.FindChild ("Player");
		player1 = player.transform.FindChild ("player1");
		player2 = player.transform.FindChild ("player2");

		p1FlameLeft = player1.FindChild("left_flame").gameObject;
		p1FlameRight = player1.FindChild("right_flame").gameObject;
		p2FlameLeft = player2.FindChild("left_flame").gameObject;
		p2FlameRight = player2.FindChild("right_flame").gameObject;
	}

	

	void Start () {

		radius1 = new Vector3 (0, overview.playerRadius, 0);
		radius2 = new Vector3 (0, -overview.playerRadius, 0);

		// guide must be set before SetSprites runs, because SetSprites calls showGuide on it.
		guide = transform.FindChild("Blue_Circle_glowIER").gameObject;

		savedRotationSpeed = overview.rotationSpeed;

		p1FlameLeft.SetActive (false);
		p2FlameLeft.SetActive (false);
		p1FlameRight.SetActive (false);
		p2FlameRight.SetActive (false);

		SetSprites ();

		// Effect objects are looked up only outside the tutorial. In the tutorial they stay null,
		// and only showSuit and hideSuit check for that themselves.
		if (!GameData.Tutorial) {

			Transform effectsChild = transform.FindChild ("Effects");
			magnetEffect = effectsChild.FindChild ("Coin Magnet FX").gameObject;
			smallBoost1 = player1.FindChild ("Small Boost FX").gameObject;
			smallBoost2 = player2.FindChild ("Small Boost FX").gameObject;
			motionBlur = effectsChild.FindChild ("Motion Lines ALL").gameObject;
			bigBoost1 = player1.FindChild ("Big Boost FX").gameObject;
			bigBoost2 = player2.FindChild ("Big Boost FX").gameObject;
			slowMo = effectsChild.FindChild ("Slow Motion").gameObject;
			shrinkRay = effectsChild.FindChild ("Shrink Ray").gameObject;
			superSuitSFX1 = player1.FindChild ("Super Suit").gameObject;
			superSuitSFX2 = player2.FindChild ("Super Suit").gameObject;
			superSuitSFXSuit1 = player1.FindChild ("SuperSuit_SUIT_Overlay").gameObject;
			superSuitSFXSuit2 = player2.FindChild ("SuperSuit_SUIT_Overlay").gameObject;

			magnetEffect.SetActive (false);
			smallBoost1.SetActive (false);
			smallBoost2.SetActive (false);
			motionBlur.SetActive (false);
			bigBoost1.SetActive (false);
			bigBoost2.SetActive (false);
			slowMo.SetActive (false);
			shrinkRay.SetActive (false);
			superSuitSFX1.SetActive (false);
			superSuitSFX2.SetActive (false);
			superSuitSFXSuit1.SetActive (false);
			superSuitSFXSuit2.SetActive (false);
		}
	}



	public void showMagnet(){
		magnetEffect.SetActive (true);
	}

	public void hideMagnet(){
		magnetEffect.SetActive (false);
	}

	public void showSmallBoost(){
		smallBoost1.SetActive (true); 
		smallBoost2.SetActive (true);
		motionBlur.SetActive (true);
	}

	public void hideSmallBoost(){
		smallBoost1.SetActive (false); 
		smallBoost2.SetActive (false);
		motionBlur.SetActive (false);
	}

	public void showBigBoost(){
		bigBoost1.SetActive (true); 
		bigBoost2.SetActive (true);
		motionBlur.SetActive (true);
	}

	public void hideBigBoost(){
		bigBoost1.SetActive (false); 
		bigBoost2.SetActive (false);
		motionBlur.SetActive (false);
	}

	public void showSlowMo(){
		slowMo.SetActive (true);
	}

	public void hideSlowMo(){
		slowMo.SetActive (false);
	}

	/// <summary>
	/// Halves the local scale of both bodies; Grow sets it back to 1.
	/// </summary>
	public void Shrink(){
		player1.transform.localScale = new Vector3 (0.5f, 0.5f, 1f);
		player2.transform.localScale = new Vector3 (0.5f, 0.5f, 1f);
	}
	
	public void Grow(){
		player1.transform.localScale = new Vector3 (1f, 1f, 1f);
		player2.transform.localScale = new Vector3 (1f, 1f, 1f);
	}

	public void playShrinkRay(){
		shrinkRay.SetActive (true);
	}

	public void stopShrinkRay(){
		shrinkRay.SetActive (false);
	}

	public void playSuitSFX(){
		superSuitSFX1.SetActive (true); 
		superSuitSFX2.SetActive (true);
	}

	public void stopSuitSFX(){
		superSuitSFX1.SetActive (false); 
		superSuitSFX2.SetActive (false);
	}

	public void showSuit(){
		if (!GameData.Tutorial) {
		
			superSuitSFXSuit1.SetActive (true);
			superSuitSFXSuit2.SetActive (true);

			// The Astronauts character gets its own overlay scale and offset.
			if (GameData.SelectedCharacter == "Astronauts") {
				superSuitSFXSuit1.GetComponent<tk2dSprite> ().scale = new Vector3 (0.78f, 0.78f, 0.78f);
				superSuitSFXSuit2.GetComponent<tk2dSprite> ().scale = new Vector3 (0.78f, 0.78f, 0.78f);

				superSuitSFXSuit1.transform.localPosition = new Vector3 (-0.85f, 1.73f, 0);
				superSuitSFXSuit2.transform.localPosition = new Vector3 (-0.85f, 1.73f, 0);
			} else {
				superSuitSFXSuit1.GetComponent<tk2dSprite> ().scale = new Vector3 (0.81f, 0.81f, 0.81f);
				superSuitSFXSuit2.GetComponent<tk2dSprite> ().scale = new Vector3 (0.81f, 0.81f, 0.81f);

				superSuitSFXSuit1.transform.localPosition = new Vector3 (-0.03f, -0.1f, 0);
				superSuitSFXSuit2.transform.localPosition = new Vector3 (-0.03f, -0.1f, 0);
			}

		}
	}

	/// <summary>
	/// Fills in any missing body or overlay references itself, so it still works if called before
	/// Awake or Start have stored them.
	/// </summary>
	public void hideSuit(){
		
		if(!GameData.Tutorial)
		{
			if (player == null) {
				player = transform.FindChild ("Player");
			}
			if (player1 == null) {
				player1 = player.transform.FindChild ("player1");
			}
			if (player2 == null) {
				player2 = player.transform.FindChild ("player2");
			}

			if (superSuitSFXSuit1 == null) {
				superSuitSFXSuit1 = player1.FindChild ("SuperSuit_SUIT_Overlay").gameObject;
			}
			if (superSuitSFXSuit2 == null) {
				superSuitSFXSuit2 = player2.FindChild ("SuperSuit_SUIT_Overlay").gameObject;
			}


			if (superSuitSFXSuit1 != null) {
				superSuitSFXSuit1.SetActive (false);
			}
			if (superSuitSFXSuit2 != null) {
				superSuitSFXSuit2.SetActive (false);
			}
		}
	}

	/// <summary>
	/// GameData.CharacterSprites is a comma-separated list of names, and two different ones are
	/// picked at random. For example, "A,B,C" with picks 1 and 0 gives "B_Float" and "A_Float".
	/// </summary>
	void SetSprites()
	{
		//get characters and carousel to set them up
		string[] spritesString =  GameData.CharacterSprites.Split(',');
		int index1;
		int index2;
		int attempts = 0;
		// With a single name, both bodies use it.
		if(spritesString.Length == 1)
		{	
			index1 = 0;
			index2 = 0;
		}
		else
		{
			index1 = UnityEngine.Random.Range (0, spritesString.Length);
			index2 = index1;
			while (index2 == index1) {
					index2 = UnityEngine.Random.Range (0, spritesString.Length);
				attempts++;
				// After 20 equal draws the loop gives up, so both bodies can end up with the same
				// sprite.
				if(attempts==20)
				{
					break;
				}
			}
		}

		player1.FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite(spritesString[index1]+"_Float");
		player2.FindChild("Sprite").GetComponent<tk2dSprite>().SetSprite(spritesString[index2]+"_Float");

		showGuide(GameData.CircleGuide);
	}

	public void showGuide(bool enabled)
	{
		guide.GetComponent<MeshRenderer> ().enabled = enabled;
		guide.GetComponent<BlinkingCircleGuide> ().enabled = enabled;
	}

	/// <summary>
	/// Acts only when "any button held" differs from moving. Pressing CW from rest turns moving and
	/// the flames on, and releasing the last button turns them off. The rotation count restarts at
	/// each change.
	/// </summary>
	void Update () {
		if((CWDown || CCWDown) != moving)
		{
			totalRotation = 0;
			moving = !moving;
			ActivateFlames();
		}
	}

	void FixedUpdate()
	{

		if (overview.gameState == GameState.running) {
			// Clockwise wins if both buttons are held.
			if (CWDown) {
					Rotate (new Vector3 (0, 0, -1));
			} else if (CCWDown) {
					Rotate (new Vector3 (0, 0, 1));
			}
			// The bodies are put back at their radius offsets on every physics step.
			player1.localPosition = radius1;
			player2.localPosition = radius2;
	
			SyncRotation ();
		}
	}

	/// <summary>
	/// Transform.Rotate takes degrees, so with gameSpeedActual 1 and savedRotationSpeed 3 the guide
	/// turns 3 degrees per step. totalRotation grows by rotationSpeed × gameSpeedActual whichever
	/// way it turns.
	/// </summary>
	void Rotate(Vector3 direction)
	{
		totalRotation += overview.rotationSpeed * overview.gameSpeedActual ;
		guide.transform.Rotate(direction * overview.gameSpeedActual *savedRotationSpeed);
	}

	void ActivateFlames()
	{
		p1FlameLeft.SetActive (moving);
		p2FlameLeft.SetActive (moving);
		p1FlameRight.SetActive (moving);
		p2FlameRight.SetActive (moving);
	}

	public void CWTouchButtonDown()
	{
		CWDown = true;
	}

	public void CWTouchButtonUp()
	{
		// Releasing adds the count so far to the totals and achievements, then starts it again, so
		// no turning is counted twice when both buttons were held.
		GameData.TotalRotations += totalRotation;
		Achievements.Rotated (totalRotation);
		totalRotation = 0;
		CWDown = false;

	}

	public void CCWTouchButtonDown()
	{
		CCWDown = true;
	}

	public void CCWTouchButtonUp()
	{
		GameData.TotalRotations += totalRotation;
		Achievements.Rotated (totalRotation);
		totalRotation = 0;
		CCWDown = false;
	}

	void OnTriggerEnter2D(Collider2D coll)
	{
		switch(coll.gameObject.tag)
		{
		case "checkpoint":
			// Checkpoint animations play at the current game speed before progress is stored. The
			// collider is then switched off, so the checkpoint fires only once until Reset.
			foreach(Animation anim in coll.gameObject.GetComponentsInChildren<Animation>())
			{
				foreach(AnimationState state in anim)
				{
					state.speed = overview.gameSpeedActual;
				}
				anim.Play();
			}

			coll.gameObject.GetComponent<CheckpointProperties>().UpdatePlayerProgress();
			disabledCollider.Add(coll);
			coll.enabled = false;

			break;
		case "collectable":
			// GenericTrigger is the component that GenericObj.GenericStart puts on a parent.
			if(coll.GetComponent<GenericTrigger>()){
				coll.GetComponent<GenericTrigger>().play();
			}
			break;
		case "trigger":
		case "obstacle":
			// Only the first matching component is triggered, in this order. All of them except
			// GenericTrigger also switch the collider off.
			if(coll.GetComponent<EnvironmentController>()){
				coll.GetComponent<EnvironmentController>().TriggerScript();
				disabledCollider.Add(coll);
				coll.enabled = false;
			}
			else if(coll.GetComponent<TutorialOverlay>()){
				coll.GetComponent<TutorialOverlay>().TriggerScript();
				disabledCollider.Add(coll);
				coll.enabled = false;
			}
			else if(coll.GetComponent<TextDisplay>()){
				coll.GetComponent<TextDisplay>().TriggerDisplay();				
				disabledCollider.Add(coll);
				coll.enabled = false;
			}
			else if(coll.GetComponent<SpeedupTrigger>()){
				coll.GetComponent<SpeedupTrigger>().TriggerScript();				
				disabledCollider.Add(coll);
				coll.enabled = false;
			}
			else if(coll.GetComponent<GenericTrigger>()){
				coll.GetComponent<GenericTrigger>().play();
			}
			break;
		case "moveable":
			// Starts every Movable directly under the trigger object.
			foreach(Transform child in coll.transform)
			{
				if(child.GetComponent<Movable>()) {
					child.GetComponent<Movable>().play();
				}
			}
			break;
		default :
			b3Log.Log ("Default trigger:" + coll.tag);
			break;
		}
	}

	/// <summary>
	/// The parent takes the guide's rotation and each body takes the inverse. A guide at 30 degrees
	/// turns the bodies -30 degrees locally, so their world facing stays unchanged.
	/// </summary>
	void SyncRotation()
	{
		player.localRotation = guide.transform.localRotation;
		player1.localRotation = Quaternion.Inverse(guide.transform.localRotation);
		player2.localRotation = player1.localRotation;
	}

	
	public void Reset() //player state is reset when player dies. Can also be called to reset state
	{
		guide.transform.localRotation = Quaternion.identity;
		player.localRotation = Quaternion.identity;
		player1.localRotation = Quaternion.identity;
		player2.localRotation = Quaternion.identity;
		player1.GetComponent<PlayerCollider>().Reset();
		player2.GetComponent<PlayerCollider>().Reset();
		// Re-enables every collider that triggers switched off, so checkpoints and scripts can
		// fire again.
		for(int i = 0; i<disabledCollider.Count; i++)
		{
			disabledCollider[i].enabled = true;
		}
		disabledCollider.Clear();
	}

	public void TriggerInvincible()		//start invincibility to kickback after hitting player
	{
		// Stopping first ends any earlier invincibility run, since those coroutines run on this
		// controller. A new one then starts for each body.
		StopAllCoroutines();
		StartCoroutine(player1.GetComponent<PlayerCollider>().Invincible());
		StartCoroutine(player2.GetComponent<PlayerCollider>().Invincible());
	}

	/// <summary>
	/// Stops the invincibility coroutines running on this controller and resets both bodies'
	/// velocity and colour.
	/// </summary>
	public void StopAllCoroutinesInController()
	{
		StopAllCoroutines();
		player1.GetComponent<PlayerCollider>().Reset();
		player2.GetComponent<PlayerCollider>().Reset();
	}

	/// <summary>
	/// Needs Awake to have set player.
	/// </summary>
	public static Vector3 GetPlayerPos()
	{
		return player.position;
	}
}
