using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on the parent of a group of level objects; the objects add themselves, and play starts
/// them all when the player reaches the trigger.
/// </summary>
public class GenericTrigger : MonoBehaviour
{
	protected TriggerType tType = TriggerType.none;
	private List<GenericObj> objects = new List<GenericObj>();

	public void addList(GenericObj o)
	{
		objects.Add(o);
	}

	public void setType(TriggerType t)
	{
		tType = t;
	}

	public void play()
	{
		foreach (GenericObj o in objects) {
			if (o != null) {
				o.play();
			}
		}
	}
}
