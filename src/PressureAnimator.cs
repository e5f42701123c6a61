/*
 * Plays a one-second pulse once started: the sprite shrinks to 80%, grows by 0.02 per axis every
 * 0.01 s for the whole second, and loses 0.02 alpha per tick during the second half.
 */
using UnityEngine;
using System.Collections;

public class PressureAnimator : MonoBehaviour 
{
	tk2dSprite pressure;
	Vector3 scale;
	Vector3 scaleChange;
	Color colour;
	float alphaChange;

	void Start()
	{
		pressure = transform.GetComponent<tk2dSprite>();
		scale = pressure.scale;
		scale *= 0.8f;
		pressure.scale = scale;
		scaleChange = new Vector3(0.02f, 0.02f, 0.0f);
		alphaChange = -0.02f;

		colour = pressure.color;
		StartCoroutine(Animate());
	}

	public IEnumerator Animate()
	{
		InvokeRepeating("Scale", 0,0.01f);
		yield return new WaitForSeconds(0.5f);
		InvokeRepeating("Alpha", 0,0.01f);
		yield return new WaitForSeconds(0.5f);
		CancelInvoke("Scale");
		CancelInvoke("Alpha");
	}

	void Scale()
	{
		scale += scaleChange;
		pressure.scale = scale;
	}

	void Alpha()
	{
		colour.a += alphaChange;
		pressure.color = colour;
	}
}
