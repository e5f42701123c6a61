/*
 * On a trigger hit by a collectable-tagged object carrying Collectable, removes it through
 * Collectable.Destroy and plays the coin sound.
 */
using UnityEngine;

public class CoinCollector : MonoBehaviour 
{
	void OnTriggerEnter2D(Collider2D coll)
	{

		if((coll.tag == "collectable") && coll.gameObject.GetComponent<Collectable>() )
		{
			coll.gameObject.GetComponent<Collectable>().Destroy();

			// play coin collect sound
			b3Framework.b3Audio.PlaySFX("CoinCollect", 0.1f, false);
		}
	}
}
