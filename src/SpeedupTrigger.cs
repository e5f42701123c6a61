/*
 * Trigger that passes its gameSpeed to the level's UpdateGameSpeed when TriggerScript runs; the
 * LevelOverview is found once on the Overview object and shared by all instances.
 */
using UnityEngine;

//------------------------------------------------------------------------------<Class: SpeedupTrigger>
public class SpeedupTrigger : GenericTrigger
{
	static LevelOverview overview;

	public float gameSpeed = 1f;

	void Start()
	{
		tType = TriggerType.speed;

		if(overview == null)
		{
			overview = GameObject.Find("Overview").GetComponent<LevelOverview> ();
		}
	}

	public void TriggerScript() 
	{
		overview.UpdateGameSpeed (gameSpeed);
	}
}//------------------------------------------------------------------------------</class>
