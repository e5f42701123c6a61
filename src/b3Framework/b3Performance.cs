/*
 * Shows a frame-rate readout and can scale a test load of asteroid sprites to match it. Awake
 * turns off vsync and asks for 60 fps. Start may build the text mesh in debug mode and starts
 * FPSMeasurer, which waits for a main camera, then starts MoveText. Every half second FPSMeasurer
 * writes the rate and clears the static frame counter that Update raises. ProcessResults reads
 * that counter to add or remove sprites, and stops the measurer once the reading settles or stays
 * low too often.
 */
using UnityEngine;
using System.Collections;

namespace b3Framework {
	public class b3Performance : MonoBehaviour
	{
		public tk2dTextMesh 			text;
		public bool 					debugMode = false;
		private tk2dSprite 				large;
		private int 					failCount = 0;
		private int 					objectCreate;
		private tk2dSpriteCollectionFont font;
		private Coroutine 				fpsMeasurer;
		static private float 			numFramesRendered = 0;

		private void Awake()
		{
			QualitySettings.vSyncCount = 0;
			Application.targetFrameRate = 60;
		}

		// Use this for initialization
		void Start () 
		{
			if (Application.loadedLevelName == "Test")
			{
				large = Resources.Load<tk2dSprite>("Prefabs/AsteroidLarge");
				fpsMeasurer = StartCoroutine(FPSMeasurer());
			}

			if (text == null && debugMode)
			{
				text = new GameObject().AddComponent<tk2dTextMesh>();
				text.transform.position = new Vector3(0f, 0f, -1f);
				text.gameObject.AddComponent<b3Layout>().anchor = b3Layout.AnchorPositions.LeftTop;
				text.scale = Vector3.one * 0.5f;
				text.text = "FPS:";
				text.maxChars = 50;

				text.font = Resources.Load<tk2dFontData>("SpriteSheet Data/Square64Regular data");
				
				text.GetComponent<b3Layout>().topMargin = 15f;
				text.GetComponent<b3Layout>().leftMargin = 1f;
			}
			
			if (text != null) 
			{ 
 				// The readout is blanked when debug mode is off, or when measuring already started
 				// in the Test scene.
 				if (debugMode && fpsMeasurer == null)
				{
					fpsMeasurer = StartCoroutine(FPSMeasurer()); 
				}
				else
				{
					text.text = string.Empty;
				}
			}
		}

		void Update()
		{
			// Counts two per frame, so over the half-second window between resets it approximates
			// frames per second; being static, every instance shares it.
			numFramesRendered+=2;
		}

        public IEnumerator MoveText()
        {
			while (debugMode)
			{
				text.GetComponent<b3Layout>().UpdatePosition();
				yield return new WaitForEndOfFrame();
			}
        }
            
		public IEnumerator FPSMeasurer()
		{
			while (Camera.main == null)
			{
				yield return new WaitForSeconds(1f);
			}

			StartCoroutine(MoveText());
			while (debugMode)
			{			
				// The FPS figure uses only the last frame's delta, e.g. 0.02 s shows 50.00.
				text.text = " FPS: " + (1f / Time.deltaTime).ToString("00.00") + " NFR:"  + numFramesRendered;
                numFramesRendered = 0;
				yield return new WaitForSeconds(0.5f);
			}
		}

		public void ProcessResults()
		{
			if (numFramesRendered > 35f)
			{
				// The surplus above 35 sets the load, e.g. a count of 45 gives 100+5*10 = 150 new
				// sprites.
				objectCreate = 100+(int)(5*(numFramesRendered-35f));
				for (int i=0; i < objectCreate; i++) 
				{
					CreateObject();
				}
			}
			else if (numFramesRendered < 30f)
			{
				failCount++;
				for (int i=0; i < 20; i++) 
				{
					DestroyObject();
				}
				// failCount resets only in the middle band, so measuring stops on the twelfth low
				// reading since then.
				if (failCount == 12) 
				{
					StopFPSMeasurer();
				}
			} 
			else 
			{
				// A count from 30 to 35 inclusive counts as settled.
				failCount = 0;
				StopFPSMeasurer();
			}
			
		}

		private void StopFPSMeasurer()
		{
			if (fpsMeasurer != null)
			{
				StopCoroutine(fpsMeasurer);
				fpsMeasurer = null;
			}
		}
		
		private void CreateObject()
		{
			tk2dSprite created = Instantiate(large);
			// x spans from zero to ten screen widths, and y is centred on zero.
			created.transform.position = new Vector3(Random.Range(0, Screen.width*10), Random.Range(-Screen.height/2, Screen.height/2), 0); 
		}

		private void DestroyObject()
		{
			GameObject toDestroy = GameObject.FindGameObjectWithTag("Obstacle");
			// Deactivated at once, since Destroy waits for the frame's end and the next call would
			// find the same object again.
			if (toDestroy != null)
				toDestroy.SetActive(false);
			Destroy(toDestroy);
		}
	}
}
