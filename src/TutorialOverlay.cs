/*
 * Runs a scripted tutorial scene when its trigger fires. The game is paused, and the target panel
 * and a shared dimmer are centred on the camera and shown. Named children then play a
 * thumb-and-rotation demo for the right side, then the left. Afterwards both panels play out, and
 * the game resumes when the dimmer finishes. The collider is disabled on trigger, so the sequence
 * runs once.
 */
using UnityEngine;
using System.Collections;
using b3Framework;

public class TutorialOverlay : MonoBehaviour 
{
	public GameObject target;
	public int screenNumber;

	private b3Panel targetPanel;

	static b3Panel dimmer;
	static LevelOverview overview;
	
	//--------------------------------------------------------------------------
	void Start()
	{
		targetPanel = target.GetComponent<b3Panel> ();

		if (target != null && targetPanel != null)
		{
			targetPanel.instantHide();
		}

		if(overview == null)
		{
			overview = GameObject.Find("Overview").GetComponent<LevelOverview> ();
		}

		// dimmer is static and reassigned in every instance's Start, so all overlays share the
		// last one found.
		dimmer = GameObject.FindGameObjectWithTag ("dimmer").GetComponent<b3Panel> ();
	}

	//--------------------------------------------------------------------------
	void Update()
	{
	}

	//--------------------------------------------------------------------------
	public void TriggerScript() 
	{
		StartCoroutine(clip1());

		// disable box collider
		GetComponent<BoxCollider2D>().enabled = false;
	}
	
	//--------------------------------------------------------------------------
	// trigger 1
	IEnumerator clip1()
	{
		float cameraX = Camera.main.transform.position.x;
		float cameraY = Camera.main.transform.position.y;

		overview.gameState = GameState.paused;

		targetPanel.transform.parent.gameObject.SetActive(true);

		// set targets and dimmer to same position as camera...
		targetPanel.currentPos = new Vector2(cameraX, cameraY);
		dimmer.currentPos = new Vector2(cameraX, cameraY);
		dimmer.transform.position = new Vector3(cameraX,cameraY,dimmer.transform.position.z);

		dimmer.ShowPanel();
		targetPanel.ShowPanel();

		yield return new WaitForSeconds(0.6f);

		TutorialCharRotate chars  = targetPanel.transform.FindChild("Tutorial Players").GetComponent<TutorialCharRotate>();
		SwingRotation right = targetPanel.transform.FindChild("Thumb Right").GetComponent<SwingRotation>();
		SwingRotation left = targetPanel.transform.FindChild("Thumb Left").GetComponent<SwingRotation>();
		PressureAnimator pressureLeft = targetPanel.transform.FindChild("Pressure Left").GetComponent<PressureAnimator>();
		PressureAnimator pressureRight = targetPanel.transform.FindChild("Pressure Right").GetComponent<PressureAnimator>();

		right.playCCW();
		yield return new WaitForSeconds(0.5f);
		// If the pressure animator starts disabled, enabling it lets its Start run, which begins
		// its one-second pulse.
		pressureRight.enabled = true;
		right.pause();
		chars.playCW();
		// Thumbs swing at 30°/s, so each 0.5 s move turns 15° and the reverse move undoes it; the
		// players turn 300° in 3 s at the default 100°/s.
		yield return new WaitForSeconds(3);
		right.playCW();
		chars.pause();
		yield return new WaitForSeconds(0.5f);
		right.pause();
		
		left.playCW();
		yield return new WaitForSeconds(0.5f);
		pressureLeft.enabled = true;
		left.pause();
		chars.playCCW();
		yield return new WaitForSeconds(3);
		left.playCCW();
		chars.pause();
		yield return new WaitForSeconds(0.5f);
		left.pause();

		yield return new WaitForSeconds(0.5f);

		targetPanel.PlayOut();
		dimmer.PlayOut(() => 
		{ 
			overview.gameState = GameState.running;
		});

		yield return true;
	}
}
