/*
 * An object that takes a single physics push. play() or Collided() clears paused, and the next
 * FixedUpdate adds the move force once and pauses the object again. Reset returns it to its saved
 * transform with zero velocity.
 */
using UnityEngine;
using b3Framework;

public class Movable : GenericObj {

	

	SpriteChanger anim;
	string startSprite;
	public Vector2 move = new Vector3(-0.0008f,0);

	void Start () {
		gameObject.tag = "movable";

		// Layer 10 is the one that PlayerCollider.Invincible stops colliding with layer 8.
		gameObject.layer = 10;

		GenericStart (TriggerType.movable);

		anim = gameObject.GetComponent<SpriteChanger> ();
		startSprite = this.GetComponent<tk2dSprite> ().CurrentSprite.name;
		overview.RegisterCollectable (this);
	}

	void FixedUpdate () {
		if (!paused) {
			GetComponent<Rigidbody2D> ().AddForce (move);
			paused = true;
		}
	}

	public override void Reset ()
	{
		GenericReset ();
		GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
	}

	void Destroyed()
	{
		gameObject.SetActive(false);
		GetComponent<tk2dSprite> ().SetSprite (startSprite);	
	}

	public void Collided()
	{
		paused = false;
		anim.enabled = true;
		GetComponent<BoxCollider2D> ().enabled = false;
	}

}
