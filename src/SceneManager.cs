/*
 * Plays the transitions out of a running level. tutorialLoadLevel slows the game in steps and then
 * reloads the level scene behind closing shutters. loadEnding closes the shutters, freezes the
 * game and loads the ending after 3 s. Both coroutines are started by name.
 */
using UnityEngine;
using System.Collections;
using b3Framework;

public class SceneManager : MonoBehaviour {

	#region Constructors
	#endregion

	#region Public

	public void tutorialLoadLevel(){
		// Because it is started by name, StopCoroutine("DelayLoadLevel") can stop it.
		StartCoroutine ("DelayLoadLevel");
	}

	public void loadEnding(){
		StartCoroutine ("DelayLoadEnding");
	}

	#endregion

	#region Private

	IEnumerator setTimeout(float sec, UnityEngine.Events.UnityAction callback) {
		yield return new WaitForSeconds (sec);
		callback ();
		yield return true;
	}
	#endregion

	IEnumerator DelayLoadEnding(){
        var overview = GameObject.Find("Overview").GetComponent<LevelOverview>();
		GameManager.CloseShutters ();
        overview.UpdateGameSpeed(0);
		yield return new WaitForSeconds (3f);
        GameManager.CenterShutters();
		GameManager.unloadLevel();
		GameManager.get().loadEnding();
		yield return 0;
	}

	/// <summary>
	/// Slows the game by 0.2 each second, from 1 down to 0.4, before closing the shutters; level 1
	/// is made playable if it is still Locked.
	/// </summary>
	IEnumerator DelayLoadLevel(){
        var overview = GameObject.Find("Overview").GetComponent<LevelOverview>();
		// Only the tutorial fades the current music out, over 5.8 s.
		if (GameData.Tutorial) {
			b3Audio.FadeOut(b3Audio.CurrentMusicName(), 5.8f, true, 1f);
		}
        overview.UpdateGameSpeed(1f);
		yield return new WaitForSeconds(1f);
        overview.UpdateGameSpeed(0.8f);
		yield return new WaitForSeconds(1f);
        overview.UpdateGameSpeed(0.6f);
        yield return new WaitForSeconds(1f);
        overview.UpdateGameSpeed(0.4f);
		yield return new WaitForSeconds (1f);
		if (GameData.LevelState (1) == (int)LevelState.Locked) {
			GameData.LevelState (1, "Playable");
		}
		// Tutorial is cleared and the level scene is loaded inside the shutter callback, while the
		// game speed drops to 0 right after this call.
		GameManager.CloseShutters (()=>{
			GameData.Tutorial = false;
			GameManager.unloadLevel ();
			GameManager.get().load ("Level");
		});
        overview.UpdateGameSpeed(0f);
		yield return 0;
	}
}
