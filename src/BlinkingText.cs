using UnityEngine;

public class BlinkingText : MonoBehaviour {
	public tk2dTextMesh blinkingText {get {return transform.GetComponent<tk2dTextMesh>();}}
	Color colour;
	float step;

	// Use this for initialization
	void Start () 
	{
		colour = blinkingText.color;
		colour.a = 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (colour.a >= 1) 
		{
			colour.a = 1;
			step = -0.025f;
		}
		if (colour.a <= 0) 
		{
			colour.a = 0;
			step = 0.025f;
		}

		colour.a += step;
		blinkingText.color = colour;
	}
}
