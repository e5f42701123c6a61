/*
 * Pulses the sprite's alpha between 0.2 and 0.5 by 0.01 each frame; Start zeroes alpha, so the
 * first Update clamps it to 0.2 and climbs.
 */
using UnityEngine;

public class BlinkingCircleGuide : MonoBehaviour 
{
	public tk2dSprite blinkingSprite {get {return transform.GetComponent<tk2dSprite>();}}
	Color colour;
	float step;

	void Start()
	{
		colour = blinkingSprite.color;
		colour.a = 0;
	}

	void Update()
	{
		if (colour.a >= 0.5f) 
		{
			colour.a = 0.5f;
			step = -0.01f;
		}
		if (colour.a <= 0.2f) 
		{
			colour.a = 0.2f;
			step = 0.01f;
		}

		colour.a += step;
		blinkingSprite.color = colour;
	}
}
