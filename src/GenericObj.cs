/*
 * Base for level objects that wait paused until something starts them. Each one records its
 * starting position and rotation, adds itself to a GenericTrigger on its parent, and later returns
 * to the saved transform through GenericReset. All instances share one LevelOverview lookup and
 * one per-frame step, delta.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using b3Framework;


public class GenericObj : MonoBehaviour
{
	public string SFX;	//for example fan SFX
	protected Vector3 savedPosition;
	protected Quaternion savedRotation;
	public bool paused = true;
	protected static LevelOverview overview;
	protected static float  obstaclesAwayFromCamera = -1050, collectablesAwayFromCamera = -600, lightsAwayFromCamera = -1050;
	protected static float delta;

	public virtual void Reset()
	{

	}

	public virtual void DoStep()
	{
	
	}

	void Awake()
	{
		// The lookup runs only for the first instance and needs a GameObject named "Overview";
		// every subclass instance after that reuses the static reference.
		if (overview == null) {
			overview = GameObject.Find ("Overview").GetComponent<LevelOverview> ();	// get a hook to the level overview
		}
	}

	public float getX()
	{
		return this.transform.position.x;
	}

	public static void updateDelta()
	{
		// delta is actual game speed times frame time, e.g. 1.5 × 0.02 = 0.03. It keeps its last
		// value until this runs again.
		delta = overview.gameSpeedActual * Time.deltaTime;
	}

	public void play()
	{				
		paused = false;
		if (SFX != string.Empty) {
			b3Audio.PlaySFX (SFX);
		}
	}

	protected void GenericReset()
	{
		paused = true;
		gameObject.SetActive (true);
		this.transform.position = savedPosition;
		this.transform.localRotation = savedRotation;
	}

	/// <summary>
	/// Needs a parent. The first child to get here creates the parent's GenericTrigger, and later
	/// siblings reuse it, each one setting its type again.
	/// </summary>
	protected void GenericStart(TriggerType t)
	{
		savedPosition = this.transform.position;
		savedRotation = this.transform.localRotation;

		if (this.transform.parent.GetComponent<GenericTrigger>()==null) {
			this.transform.parent.gameObject.AddComponent<GenericTrigger>();
		}	
		this.transform.parent.GetComponent<GenericTrigger> ().addList (this);
		this.transform.parent.GetComponent<GenericTrigger> ().setType (t);
	}

	protected void GenericStart()
	{
		GenericStart (TriggerType.none);
	}

	/// <summary>
	/// True for null entries, including destroyed Unity objects, since those compare equal to null.
	/// </summary>
	public static bool GOPredicate(GenericObj c) {
		return c == null;
		}
}

public class GenericObjComparer : IComparer<GenericObj>
{
	public int Compare(GenericObj x, GenericObj y)
    {
        // Sorts by world x, leftmost first.
        return x.getX().CompareTo (y.getX());
    }
}
