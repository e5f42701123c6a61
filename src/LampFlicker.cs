/*
 * Makes a lamp flicker by swapping between lit and unlit sprites, with an optional glow child
 * following the lit state. DoStep starts a 0.1 s repeating Flicker once. Flicker toggles only
 * while the game is running. After a set number of toggles, PauseFlicker stops it, waits, and
 * restarts it with the next burst length.
 */
using UnityEngine;
using System.Collections;

// Controls facility lamp flickers
public class LampFlicker : GenericObj 
{
	tk2dSprite sprite {get {return GetComponent<tk2dSprite>();}}

	string[] sprites = {"Enviro_72_0063_Lamp", "lamp_off"};

	bool on = true;
	
	bool triggered;

	int count;
	int loop = 5;

	float time = 0.5f;

	MeshRenderer glow;

	//--------------------------------------------------------------------------
	void Start()
	{
		GenericStart(TriggerType.lights);

		overview.RegisterLight (this);
	}

	//---------------------------------------------------------------
	public override void DoStep() 
	{	
		if(gameObject.activeSelf)
		{
			// The glow is the child named Wall_glow, when there is one.
			if(transform.FindChild("Wall_glow") != null)
			{
				glow = transform.FindChild("Wall_glow").GetComponent<MeshRenderer>();
			}

			if(!triggered && !IsInvoking("Flicker"))
			{
				InvokeRepeating("Flicker", 0, 0.1f);
				triggered = true;
			}
		}
	}

	//---------------------------------------------------------------
	void Flicker()
	{	
		if(overview.gameState == GameState.running)
		{
			count++;
			
			if(on == true)
			{
				sprite.SetSprite(sprites[1]);
			}
			else
			{	
				sprite.SetSprite(sprites[0]);
			}
			
			on = !on;
			
			if(glow != null)
				glow.enabled = on;

			if(count == loop)
			{
				StartCoroutine(PauseFlicker());
			}
		}
	}

	//---------------------------------------------------------------
	IEnumerator PauseFlicker()
	{
		// count equals loop here, so the bursts cycle: 5 toggles then a 0.5 s pause, 3 toggles
		// then 0.1 s, 4 toggles then 2 s, and back to 5.
		switch(count)
		{
			case 3:
				time = 0.1f;
				loop = 4;
			break;
			
			case 4:
				time = 2.0f;
				loop = 5;
			break;
			
			case 5:
				time = 0.5f;
				loop = 3;
			break;
		}

		CancelInvoke("Flicker");
		count = 0;

		yield return new WaitForSeconds(time);

		if(!IsInvoking("Flicker"))
		{
			InvokeRepeating("Flicker", 0, 0.1f);
		}
	}

	//---------------------------------------------------------------
	public override void Reset()
	{
		GenericReset ();
	}
}
