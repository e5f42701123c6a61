/*
 * Runs the intro cutscene: Awake opens the shutters, finds Scene1–Scene6 and leaves only the first
 * one active, and Start hides ads and plays the "Take1" timeline.
 */
using UnityEngine;
using b3Framework;

public class IntroManager : MonoBehaviour {
	AMEventKey action;
	
	void Awake(){
		GameManager.OpenShutters ();
		
		for (int i=0; i<6; i++) {
			scenes[i] = GameObject.Find ("Scene"+(i+1));
			scenes[i].SetActive(false);
		}
		
		scenes [0].SetActive (true);
		b3Audio.UpdateSFXVolume (1f);
	}

	void Start () {
		b3Ads.instance.hide ();
		AnimatorTimeline.Play("Take1", false);
	}
		
	/// <summary>
	/// Once the upper shutter has closed, loads the tutorial and then stops the timeline and all
	/// audio.
	/// </summary>
	public void LoadTutorial(){
		GameManager.CloseShutters(()=>{
			GameManager.get().loadTutorial ();
			AnimatorTimeline.Stop();
			b3Audio.StopAll();
		});
	}

	GameObject[] scenes = new GameObject[6];

	/// <summary>
	/// Takes 1-based scene numbers: ShowScene(3) hides Scene2 and shows Scene3, so i must be
	/// between 2 and 6.
	/// </summary>
	public void ShowScene(int i){
		scenes[i-2].SetActive(false);
		scenes[i-1].SetActive(true);
	}

	/// <summary>
	/// name must not be empty, because its first character is read. For example, "door" becomes
	/// "Cutscene/door", and "~Music/x" becomes "Music/x".
	/// </summary>
	public void PlaySFX(string name, float percentageVolume = 1, bool loop = false){
		//If first character is ~, don't add default folder, mainly used for audio from other folders
		name = name[0] == '~' ? name.Substring(1) : "Cutscene/"+name;
		b3Audio.PlaySFX (name, percentageVolume, loop);
	}

	public void StopLoopedSFX(string name){
		name = name[0] == '~' ? name.Substring(1) : "Cutscene/"+name;
		b3Audio.StopLoopedSFX (name);
	}
}
