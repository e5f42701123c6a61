/*
 * Starts the game and handles the transitions between scenes. Start loads the "Shutters" scene
 * additively, stores its Up and Down halves, their starting Y positions and, when present, their
 * text meshes, then loads "MainMenu" additively. CloseShutters turns the shutter on, centres it on
 * the main camera, picks a new tip and plays both halves in, then shows an ad once the lower half
 * is done. OpenShutters plays the halves out and turns the shutter off after the lower half
 * finishes. The other scenes are also loaded additively, and the unload methods destroy known root
 * objects by name and then force a garbage collection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using b3Framework;

public class GameManager : MonoBehaviour
{
	public static randomTip tip;
	/// <summary>
	/// Set by the first GameManager to run Awake; later instances leave it unchanged. get() returns
	/// it.
	/// </summary>
	public static GameManager _instance;
	public static b3Ads ads;

	static GameObject shutter;
	static GameObject shutterCamera;
	static Transform up;
	static Transform down;
	static tk2dTextMesh title;
	static tk2dTextMesh fact;

	/// <summary>
	/// Starting heights of the two halves, read before any recentring. CenterShutters adds them to
	/// the shutter's new Y to work out each half's rest position.
	/// </summary>
	static float upSavedY;
	static float downSavedY;

	void Awake () {
		if(_instance == null){
			_instance = this;
		}
	}
	
	/// <summary>
	/// Runs as a coroutine: yielding the async operation waits until Shutters has loaded, so the
	/// GameObject.Find calls below can see its objects.
	/// </summary>
	IEnumerator Start(){

		var async = Application.LoadLevelAdditiveAsync("Shutters");
		yield return async;

		shutter = GameObject.Find("Shutters");
		up = shutter.transform.FindChild("Up");
		down = shutter.transform.FindChild("Down");

		//since earlier there was NO Shutter in the iPad version which loads this GameManager
		//we have to add some minor support to the null-shutterCamera in there.
		if( GameObject.Find("Shutter Camera") != null )
		{
			//since Flash_Shutters got included here as well, need to access some new objects
			shutterCamera = shutter.transform.FindChild("Shutter Camera").gameObject;
			// title and fact are set only on this branch. NormalShutters writes to both.
			title = up.FindChild("LoadingText").GetComponent<tk2dTextMesh>();
			fact = down.FindChild("FactText").GetComponent<tk2dTextMesh>();
		}

		// Read before CenterShutters can move the halves, so these are the offsets from the
		// shutter root.
		upSavedY = up.transform.position.y;
		downSavedY = down.transform.position.y;
		
		FirstBootShutters ();
		StartCoroutine(loadMainMenu());
	}

	public static void FirstBootShutters(){
		tip.FirstBoot ();
		GameData.GameCenter = false;
	}

	/// <summary>
	/// Restyles the shutters for ordinary loading. The fact text's x is the left screen edge plus a
	/// 5% margin: with a width of 1000 this gives -500 + 50 = -450.
	/// </summary>
	public static void NormalShutters(){
		up.FindChild ("BRIVEDOR Logo").GetComponent<tk2dSprite> ().SetSprite ("loading_logo");
		up.FindChild ("BRIVEDOR Logo").GetComponent<tk2dSprite> ().scale = Vector3.one;
		up.FindChild ("BRIVEDOR Logo").transform.localPosition = new Vector3(0, 80, 0);
		
		up.GetComponent<tk2dSprite> ().color = GameData.visible;
		down.GetComponent<tk2dSprite> ().color = GameData.visible;
		
		title.text = "LOADING";
		title.color = new Color (0.7f, 0.59f, 0.81f);
		
		fact.anchor = TextAnchor.UpperLeft;
		fact.scale = new Vector3 (0.6f, 0.6f, 0.6f);
		fact.transform.position = new Vector3 (b3Core.actualScreenWidth * -0.50f + (b3Core.actualScreenWidth * 0.05f), fact.transform.position.y, fact.transform.position.z);

	}

	/// <summary>
	/// These overloads pass an empty action, so PlayOut and PlayIn always get a callback.
	/// </summary>
	public static void OpenShutters(){OpenShutters (()=>{});}
	public static void CloseShutters(){CloseShutters(()=>{});}

	/// <summary>
	/// The caller's callback runs when Up finishes. The shutter is turned off only when Down
	/// finishes, so the callback may run while the shutter is still active.
	/// </summary>
	public static void OpenShutters(UnityAction callback){
		if(shutterCamera != null && Camera.main != null){
			CenterShutters();
		}
		b3Screen.get ("Up").PlayOut (callback);
		b3Screen.get ("Down").PlayOut (()=>{shutter.SetActive (false);});
	}

	public static void CloseShutters(UnityAction callback){
		// Turned on first so the halves can be positioned and animated.
		shutter.SetActive (true);
		if(shutterCamera != null && Camera.main != null){
			CenterShutters();
		}
		//Grab a new Tip
		tip.newTip();
		b3Screen.get ("Up").PlayIn (callback);
		b3Screen.get ("Down").PlayIn (()=>{
			b3Ads.instance.show();
		});
	}

	/// <summary>
	/// Moves the shutter root to the main camera, then sets each half's b3Screen target to the
	/// shutter camera's x and its saved height plus the root's y. For example, upSavedY 300 with a
	/// root y of 20 gives 320. This method reads shutterCamera, which both callers check first.
	/// </summary>
	public static void CenterShutters(){
		if(shutter != null){
			shutter.transform.position = Camera.main.transform.position;
			up.GetComponent<b3Screen>().currentPos = new Vector2(shutterCamera.transform.position.x, upSavedY + shutter.transform.position.y) ;
			down.GetComponent<b3Screen>().currentPos = new Vector2(shutterCamera.transform.position.x, downSavedY + shutter.transform.position.y) ;
			up.transform.position = new Vector3(shutterCamera.transform.position.x, up.transform.position.y , up.transform.position.z);
			down.transform.position = new Vector3(shutterCamera.transform.position.x, down.transform.position.y, down.transform.position.z);
		}
	}

	public static GameManager get(){
		return _instance;
	}

	public void loadTutorial ()
	{
		unloadIntro();
		StartCoroutine (_loadScene("Tutorial"));
	}
	
	public void load(string name){
		StartCoroutine (_loadScene(name));
	}

	public IEnumerator loadMainMenu()
	{
		var async = Application.LoadLevelAdditiveAsync("MainMenu");
		yield return async;
	}

	/// <summary>
	/// GameObject.Find returns the first active object with each name. GC.Collect runs after all
	/// the Destroy calls.
	/// </summary>
	public static void unloadMainMenu(){
		string[] gameObjectName = new string[12]{"MMOverview", "Main Camera", "GameCenterEventListener", "TitleScreen", "LevelSelect", "Settings", "Shop", "CoinCount", "dimBG", "FreeCoins",
												"DialogBox(Clone)","dimmer(Clone)"};
		foreach(string name in gameObjectName){
			Destroy (GameObject.Find(name));
		}	
		GC.Collect ();
	}

	public static void unloadLevel(){
		string[] gameObjectName = new string[6]{"Overview", "Level", "Player&Cam", "DialogBox(Clone)", "BestDistance", "dimmer(Clone)"};
		foreach(string name in gameObjectName){
			Destroy (GameObject.Find(name));
		}
		GC.Collect ();
	}

	public static void unloadIntro(){
		string[] gameObjectName = new string[5]{"Overview", "Main Camera", "space bg", "Scenes", "Directional light"};
		foreach(string name in gameObjectName){
			Destroy (GameObject.Find(name));
		}
		GC.Collect ();
	}

	public static void unloadEnding(){
		string[] gameObjectName = new string[8]{"EndingManager", "Ending Camera", "Background", "Drone FX 01_loop", "Servo Movement 02", "Explosion 5", "JetPack_Thrusters_cut","AnimatorData"};
		foreach(string name in gameObjectName){
			Destroy (GameObject.Find(name));
		}
		GC.Collect ();
	}

	public void loadEnding ()
	{
		b3Audio.StopMusic();
		StartCoroutine (_loadScene("EndSequence"));
	}
	
	/// <summary>
	/// The main menu is unloaded in every case. Levels 1–15 set the game speed from the table, and
	/// any other n, including 0 and 16, gets 1.380. n 0 plays the intro from position 0, n 16 plays
	/// the ending, and any other n starts the Level scene at GameData.Checkpoint(n).
	/// </summary>
	public void LoadLevel(int n){
		unloadMainMenu();
		switch(n){	
		case 1: 		b3Core.gameSpeed = 1.380f; break;
		case 2: 		b3Core.gameSpeed = 1.382f; break;
		case 3: 		b3Core.gameSpeed = 1.390f; break;
		case 4: 		b3Core.gameSpeed = 1.395f; break;
		case 5: 		b3Core.gameSpeed = 1.400f; break;
		case 6: 		b3Core.gameSpeed = 1.405f; break;	
		case 7: 		b3Core.gameSpeed = 1.410f; break;	
		case 8: 		b3Core.gameSpeed = 1.415f; break;	
		case 9: 		b3Core.gameSpeed = 1.420f; break;	
		case 10:		b3Core.gameSpeed = 1.425f; break;
		case 11:		b3Core.gameSpeed = 1.425f; break;
		case 12:		b3Core.gameSpeed = 1.425f; break;
		case 13:		b3Core.gameSpeed = 1.425f; break;
		case 14:		b3Core.gameSpeed = 1.425f; break;
		case 15:		b3Core.gameSpeed = 1.425f; break;
		default:		b3Core.gameSpeed = 1.380f; break;
		}
		if(n == 0){
			GameData.StartPos = 0;
			StartCoroutine (_loadScene("IntroSequence"));
		}
		else if(n ==  16){
			StartCoroutine (_loadScene("EndSequence"));
		}
		else{
			GameData.StartPos = GameData.Checkpoint(n);
			GameData.Tutorial = false;
			StartCoroutine (_loadScene("Level"));
			b3Analytics.instance.LogScreen("Start from Level "+n);
		}
	}
	
	/// <summary>
	/// All audio is stopped before the load begins. The analytics entry is logged when the load
	/// starts, not when it finishes.
	/// </summary>
	IEnumerator _loadScene(string sceneName){
		b3Audio.StopAll();
		var async = Application.LoadLevelAdditiveAsync(sceneName);
		b3Analytics.instance.LogScreen(sceneName);
		yield return async;		
	}
}
