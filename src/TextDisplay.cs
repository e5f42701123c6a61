/*
 * Shows objective text on a shared text mesh found once by the OST tag. TriggerDisplay sets the
 * text and starts a timed sequence that FixedUpdate steps through. It waits delay seconds, fades
 * in over fadeIn, holds for screenTime, fades out over fadeOut, then idles. The timer t restarts
 * at zero on each stage change, and rate turns a fade's length into progress per second.
 */
using UnityEngine;
using b3Framework;

//////////////////////////////////////////////////////////////////////////////// 
// script to control objective scrolling text mechanics 07/09/2014
public class TextDisplay : MonoBehaviour {

	private static tk2dTextMesh OST;
	private OSTState ostState;
	private float t;

	public string text = "text to display"; 
	public float delay = 1.0f;
	public float fadeIn = 1.0f;
	public float screenTime = 2.0f;
	public float fadeOut = 1.0f;

	private float rate = 1.0f;

	void Awake()
	{
		if (OST == null)
			if (GameObject.FindGameObjectWithTag ("OST")) 
				OST = GameObject.FindGameObjectWithTag ("OST").GetComponent<tk2dTextMesh> ();
			else
				b3Log.Log ("OST not found");
			
	}

	void Start()
	{
		OST.color = new Color (OST.color.r, OST.color.g, OST.color.b, 0);
		ostState =  OSTState.idle;
	}

	public void TriggerDisplay()
	{
		OST.text = text;
		ostState =  OSTState.delay; 
	}

	void FixedUpdate()
	{
		// simple objective text state control
		switch (ostState) // delay, fadeIn, onScreen, fadeOut, idle
		{
			case OSTState.delay:
				t+=Time.deltaTime;
				if (t>=delay)
				{
					t=0;
					// With fadeIn 2, rate is 0.5, so t reaches 1 after 2 s; the doubled alpha
					// below hits full at t 0.5, halfway through.
					rate =1.0f/fadeIn;
					ostState =  OSTState.fadein; 
				}
			break;

			case OSTState.fadein:
				t+=Time.deltaTime * rate;
				OST.color = new Color (OST.color.r, OST.color.g, OST.color.b, Mathf.Lerp (0,1,t)*2); // multiply the result by 2 to cover the colour boost caused by bloom
				if (t>=1)
				{
					t=0;
					ostState =  OSTState.onscreen;
				}
			break;

			case OSTState.onscreen:
				t+=Time.deltaTime;
				if (t>=screenTime)
				{
					t=0;
					rate=1.0f/fadeOut;
					ostState =  OSTState.fadeout; 
				}
			break;

			case OSTState.fadeout:
				t+=Time.deltaTime*rate;
				OST.color = new Color (OST.color.r, OST.color.g, OST.color.b, Mathf.Lerp (1,0,t)); 
				if (t>=1)
				{
					t=0;
					rate=1.0f;
					ostState =  OSTState.idle;
				}
			break;
			case OSTState.idle: default: break;
		}
	}
}
