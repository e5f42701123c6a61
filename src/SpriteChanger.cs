/*
 * While enabled and the game is running, steps through sprites every changeSpeed seconds after
 * delay, stopping after loopCount full passes; paused ticks neither advance nor count.
 */
using UnityEngine;

public class SpriteChanger : MonoBehaviour
{
	public string[] sprites;
	public int loopCount;
	public float delay;

	int loop;
	int frames;
	int currentSprite;
	static LevelOverview overview;
	public float changeSpeed = 0.1f;

	tk2dSprite sprite { get { return transform.GetComponent<tk2dSprite>(); }}

	void OnEnable()
	{
		if (overview == null)
		{
			overview = GameObject.Find("Overview").GetComponent<LevelOverview> ();
		}
		
		loop = 0;
		// With 3 sprites and loopCount 2 it stops after 6 frames; loopCount 0 gives 0, which loop
		// never equals after incrementing, so it cycles forever.
		frames = loopCount * sprites.Length;

		if(sprites.Length > 0 && !IsInvoking("ChangeSprite"))
		{
			InvokeRepeating("ChangeSprite", delay, changeSpeed);
		}
	}

	void ChangeSprite()
	{
		if(overview.gameState == GameState.running)
		{
			if(currentSprite == sprites.Length)
			{
				currentSprite = 0;
			}
			
			sprite.SetSprite(sprites[currentSprite]);
			currentSprite ++;
			loop ++;

			if(loop == frames)
			{
				CancelInvoke("ChangeSprite");
			}
		}
	}

	void OnDisable()
	{
		CancelInvoke ("ChangeSprite");
	}
}
