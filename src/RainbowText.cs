/*
 * Cycles the text colour around the hue wheel (red, yellow, green, cyan, blue, purple and back) by
 * adding per-channel changers every 0.01 s; each colour stop switches which channel rises or falls
 * by 0.1.
 */
using UnityEngine;

public class RainbowText : MonoBehaviour {
	public tk2dTextMesh text { get { return transform.GetComponent<tk2dTextMesh>(); } }
	float redChanger;
	float greenChanger;
	float blueChanger;

	Color colour = new Color(1,0,0);
	float step = 0.1f;

	// Use this for initialization
	void Start () 
	{
		text.color = colour;
		InvokeRepeating("Colour", 0,0.01f);
	}

	void Colour()
	{
		colour.r += redChanger;
		colour.g += greenChanger;
		colour.b += blueChanger;

		// The checks run after the changers are applied, and later blocks override earlier ones,
		// so where several match the last wins; at purple both the blue-to-purple and
		// purple-to-red blocks match, and blue falls.
		text.color = colour;

		// red to yellow
		if (colour.r >= 0.9f && colour.g <= 0.1f && colour.b <= 0.1f) 
		{
			redChanger = 0;
			blueChanger = 0;
			greenChanger = step;
		}
		// yellow to green
		if (colour.g >= 0.9f && colour.r >= 0.9f && colour.b <= 0.1f) 
		{
			redChanger = -step;
			greenChanger = 0;
			blueChanger = 0;
		}
		// green to cyan
		if (colour.g >= 0.9f && colour.r <= 0.1f && colour.b <= 0.1f) 
		{
			redChanger = 0;
			greenChanger = 0;
			blueChanger = step;
		}
		// cyan to blue
		if (colour.g >= 0.9f && colour.b >= 0.9f && colour.r <= 0.1f) 
		{
			redChanger = 0;
			greenChanger = -step;
			blueChanger = 0;
		}
		//blue to purple
		if (colour.g <= 0.1f && colour.b >= 0.9f && colour.g <= 0.1f) 
		{
			redChanger = step;
			greenChanger = 0;
			blueChanger = 0;
		}
		//purple to red
		if (colour.b >= 0.9f && colour.r >= 0.9f && colour.g <= 0.1f) 
		{
			redChanger = 0;
			greenChanger = 0;
			blueChanger = -step;
		}
	}
}
