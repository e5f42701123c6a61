/*
 * Spins the coin by swapping its sprite every 0.1 s through frames 0008 to 0015, wrapping back to
 * 8 after 15.
 */
using UnityEngine;

public class CoinAnimator : MonoBehaviour 
{
	tk2dSprite coin;
	int coinSpriteCount;

	void Start()
	{
		coin = transform.GetComponent<tk2dSprite>();
		coinSpriteCount = 8;

		InvokeRepeating("SetCoinSprite", 0,0.1f);
	}

	private void SetCoinSprite()
	{
		coin.SetSprite("Power_Ups_72dpi_"+coinSpriteCount.ToString("0000")+"_Coins-copy-8");

		coinSpriteCount++;
		
		if(coinSpriteCount == 16)
			coinSpriteCount = 8;
	}
}
