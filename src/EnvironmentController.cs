using UnityEngine;
using b3Framework;

/// <summary>
/// Level trigger that applies lighting, red alert, shake and a sound effect when it fires.
/// </summary>
public class EnvironmentController : GenericTrigger {

	//the environments this controller wants to set
	public bool lightOn;
	public bool redAlertOn;
	public bool cameraShake;
	public string SFX;

	// Use this for initialization
	void Start () {
		tType = TriggerType.environment;
	}

	//let them know what to do
	public void TriggerScript()
	{
		//start environmental action
		if(lightOn)
		{
			// Both light and alert are always set, either on or off. Shake is only started, never
			// stopped, here.
			LevelOverview.lightOn ();
		}

		if(!lightOn)
		{
			LevelOverview.lightOff();
		}

		if(redAlertOn)
		{
			LevelOverview.redAlertOn();
		}

		if(!redAlertOn)
		{
			LevelOverview.redAlertOff();
		}

		if(cameraShake)
		{
			LevelOverview.cameraShake();
		}

		// A null SFX is not equal to string.Empty, so it still reaches PlaySFX.
		if(SFX != string.Empty)
		{
			b3Audio.PlaySFX(SFX);
		}
	}
}
