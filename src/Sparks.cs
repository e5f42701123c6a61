/*
 * While enabled, loops a spark flicker: frame one hidden for 0.2 s, then shown for 0.1 s, then
 * frame two for 0.1 s, before a new coroutine restarts the cycle; disabling stops it.
 */
using UnityEngine;

public class Sparks : MonoBehaviour 
{
	int spark;
	Color colour;

	string[] sparks = {"spark_0000_Wire-flame-1", "spark_0001_Wire-flame-2"};

	tk2dSprite sprite { get { return transform.GetComponent<tk2dSprite>(); }}

	void OnEnable()
	{
		StartCoroutine(Animator());
	}

	System.Collections.IEnumerator Animator()
	{
		colour = sprite.color;
		colour.a = 0;

		sprite.color = colour;

		sprite.SetSprite(sparks[0]);
		yield return new WaitForSeconds(0.2f);
		ChangeAlpha();
		yield return new WaitForSeconds(0.1f);
		ChangeSpark();
		yield return new WaitForSeconds(0.1f);
		StartCoroutine(Animator());
	}

	void ChangeSpark()
	{
		sprite.SetSprite(sparks[1]);
	}

	void ChangeAlpha()
	{
		colour.a = 1;
		sprite.color = colour;
	}

	void OnDisable()
	{
		StopAllCoroutines();
	}

}
