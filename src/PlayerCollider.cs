/*
 * Handles hits on one of the two player bodies. An obstacle hit starts a red blink, asks
 * PlayerController for invincibility, knocks the body away and reports the death to the level
 * overview. A movable hit flings the object and calls Collided, and trigger contact with a
 * Collectable destroys it. Invincible switches off the layer 8/10 collision for the overview's
 * invulnerable time, then restores it and calls Reset, which clears the velocity, the red blink
 * and the colour.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using b3Framework;

public class PlayerCollider : MonoBehaviour {

	public bool invulnerable;
	public PlayerController pc;
	public CircleCollider2D head;
	public CircleCollider2D body;
	Color redColour;
	Color startingColour;
	Color blink;
	tk2dSprite sprite;
	tk2dSprite superSuit;

	private static LevelOverview overview = null;


	void Start () {
		if (overview == null) {
			overview = GameObject.Find ("Overview").GetComponent<LevelOverview> ();	// get a hook to the level overview
		}
		sprite = transform.FindChild ("Sprite").GetComponent<tk2dSprite> ();
		startingColour = new Vector4 (1f, 1f, 1f, 1f);
		redColour = startingColour;
		blink = startingColour;

		if (!GameData.Tutorial) {
			superSuit = transform.FindChild ("SuperSuit_SUIT_Overlay").GetComponent<tk2dSprite> ();
		}
	}

	void Update () {
	}


	void OnCollisionEnter2D(Collision2D coll)
	{
		switch(coll.gameObject.tag)
		{	
		case "obstacle":
			// BlinkRed keeps repeating until Reset cancels it, so it also marks a hit in progress.
			// Any other obstacle hit during that time is ignored.
			if(!IsInvoking("BlinkRed"))		//if not currently collided
			{
					InvokeRepeating("BlinkRed",0,0.1f);
					pc.TriggerInvincible();
					Knockback(coll.transform.position-this.transform.position);
					tk2dSprite coll_sprite = coll.gameObject.GetComponent<tk2dSprite>();
					// The obstacle's sprite may sit on its first child instead.
					if(coll_sprite == null)
					{
						coll_sprite = coll.transform.GetChild(0).GetComponent<tk2dSprite>();
					}
					overview.Died(coll_sprite.CurrentSprite.name);
					b3Audio.PlaySFX("Body Hit 08",1f);

			}
			break;
		case "movable":
			Vector3 direction = coll.transform.position - transform.position;
			direction.Normalize();
			coll.rigidbody.velocity = direction *390;
			Movable movable = coll.gameObject.GetComponent<Movable>();
			movable.Collided();
			b3Audio.PlaySFX("large_wooden_crate_being_smashed_by_car",0.5f);
			break;
		default:
			b3Log.Log (coll);
			break;			
		}

	}

	float redStep = -0.2f;
	float alphaStep = -0.1f;
	/// <summary>
	/// Runs every 0.1 s, stepping green and blue together. From white they go 0.8, 0.6, 0.4, then
	/// clamp to 0.5 and climb 0.7, 0.9, which gives a red pulse.
	/// </summary>
	void BlinkRed()
	{
		if(redColour.g<=0.5f)
		{
			redColour.g = 0.5f;
			redStep = 0.2f;
		}
		else if(redColour.g>=1f)
		{
			redColour.g = 1f;
			redStep = -0.2f;
		}
		redColour.g +=redStep;
		redColour.b = redColour.g;
		sprite.color = redColour;
		if (superSuit != null)
			superSuit.color = redColour;
	}

	/// <summary>
	/// Starts from the sprite's current colour, so any red tint stays. Alpha swings between about
	/// 0.5 and 0.8 in steps of 0.1.
	/// </summary>
	void Blink()
	{
		blink = sprite.color;
		if(blink.a<=0.5f)
		{
			blink.a = 0.5f;
			alphaStep = 0.1f;
		}
		else if(blink.a>=0.8f)
		{
			blink.a = 0.8f;
			alphaStep = -0.1f;
		}
		blink.a +=alphaStep;
		sprite.color = blink;
		if (superSuit != null)
			superSuit.color = blink;
	}

	/// <summary>
	/// Sends this body away from the obstacle at speed 390. The coroutine sets the velocity back to
	/// zero one second later.
	/// </summary>
	void Knockback(Vector3 direction)
	{
		direction.Normalize();
		this.GetComponent<Rigidbody2D>().velocity = -direction * 390;
		StartCoroutine(delayZeroVelocity());
	}

	void OnTriggerEnter2D(Collider2D coll)
	{
		if(coll.gameObject.GetComponent<Collectable>()!=null)
		{
			coll.gameObject.GetComponent<Collectable>().Destroy();
			b3Audio.PlaySFX("CoinCollect",0.1f);
		}
	}


	IEnumerator delayZeroVelocity()
	{
		yield return new WaitForSeconds(1f);
		this.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
		yield return true;
	}


	/// <summary>
	/// Runs as a coroutine started on PlayerController. Each pass waits 0.25 s and counts down only
	/// while the game is running with speed above zero, taking deltaTime plus 0.25 off the timer.
	/// An invulnerableTime of 2 therefore ends after about eight running passes.
	/// </summary>
	public IEnumerator Invincible()
	{
		float loopRate = 0.25f;
		Physics2D.IgnoreLayerCollision (8, 10, true);	//ignore obstacle layer with player layer
		float timer = overview.invulnerableTime;
		invulnerable = true;
		while(timer > 0)
		{
			if(overview.gameState == GameState.running && overview.gameSpeed > 0)
			{
				timer -= Time.deltaTime+loopRate;
				if(!IsInvoking("Blink"))
				{	
					Blink();
				}

			}
			
			yield return new WaitForSeconds (loopRate);
		}
		Physics2D.IgnoreLayerCollision (8, 10, false);	//reinstate obstacle collion with player layer
		invulnerable = false;
		Reset();
		yield return true;
	}


	public void Reset()
	{
		GetComponent<Rigidbody2D>().angularVelocity = 0;
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;		//reset after collision bounce-back
		CancelInvoke("BlinkRed");
		sprite.color = startingColour;
		if (superSuit != null)
			superSuit.color = startingColour;
	}
}
