/*
 * Tags its object as a checkpoint and, when UpdatePlayerProgress runs, enables any door animators
 * and records progress. Number -1 hands off to the tutorial level load. Number 99 is the game end:
 * it raises completion counters, computes a score, shows the game-over modal and reports new
 * bests. Any other number plays the door sound, unlocks a locked level state, saves the checkpoint
 * position and logs it.
 */
using UnityEngine;
using b3Framework;

////////////////////////////////////////////////////////////////////////////////
public class CheckpointProperties : MonoBehaviour 
{
	public int checkpointNumber;
	private SceneManager overview;

	//OPEN AND CLOSE DOOR VARIABLES
	private Animator topDoor;
	private Animator bottomDoor;

	void Start () 
	{
		gameObject.tag = "checkpoint";
		gameObject.layer = 14;

		if(overview == null)
		{
			overview = GameObject.Find("Overview").GetComponent<SceneManager>();
		}

		// BottomDoor is looked up only when TopDoor exists, and UpdatePlayerProgress enables the
		// two together.
		if((transform.FindChild("TopDoor")) != null)
		{
			topDoor = transform.FindChild("TopDoor").GetComponent<Animator>();
			bottomDoor = transform.FindChild("BottomDoor").GetComponent<Animator>();
		}
	}
	public void UpdatePlayerProgress()
    {
		if(topDoor != null)
		{
			topDoor.enabled = true;
			bottomDoor.enabled = true;
		}

		if(checkpointNumber == -1) 
		{
			overview.tutorialLoadLevel();
		}
		else if(checkpointNumber == 99) 
		{	
			GameData.TotalGameCompletes += 1;
			Achievements.CompletedGame();

			if(LevelOverview.revived == 0)
			{
				GameData.TotalSingleLifeGameCompletes += 1;
				Achievements.ImpossibleCompletedGame();
			}

			// Integer maths: distance 500 with 25 coins gives 500*(25/10)=1000, halved to 500
			// after one revive; under 10 coins, including none, the coin factor is 0 and so is the
			// score.
			int score = (LevelOverview.distance*((LevelOverview.collectedCoins == 0 ? 1 : LevelOverview.collectedCoins)/10))/(LevelOverview.revived+1);

			overview.GetComponent<CreateModal>().CreateGameOver(LevelOverview.distance , score, LevelOverview.collectedCoins, LevelOverview.revived, true);

			if(GameData.BestDistance < LevelOverview.distance)
			{
				GameData.BestDistance = LevelOverview.distance;
				overview.GetComponent<GameCenterController>().ReportBestDistance(GameData.BestDistance);
			}
			if(GameData.HighScore < score)
			{
				GameData.HighScore = score;
				overview.GetComponent<GameCenterController>().ReportBestScore(GameData.HighScore);
			}
		}
		else
		{
			if(this.name != "Checkpoint SPACE")
			{	
				b3Audio.PlaySFX("checkpoint doors", 1);
			}
			// Unlocks only from Locked, so a higher state is never lowered.
			if (GameData.LevelState(checkpointNumber) == (int)LevelState.Locked)
			{
				GameData.LevelState(checkpointNumber, "Unlocked");
			}
			// The checkpoint's x plus 549 is stored both for this checkpoint number and as the
			// current checkpoint position.
			GameData.Checkpoint(checkpointNumber, transform.position.x + 549);
			GameData.CheckPointPos = transform.position.x + 549;
			// checks for fast checkpoints
			if (checkpointNumber == 6)
			{
			    Achievements.DistanceGoal(800);
			}
			if (checkpointNumber == 11)
			{
			    Achievements.DistanceGoal(1685);
			}
			// A sector counts as clean only if the level recorded no collisions since it was last
			// reset.
			if (LevelOverview.numCollisions == 0)
			{
				GameData.TotalCleanSectors += 1;
				Achievements.CompletedSectorWithNoCollisions();
			}
			b3Analytics.instance.LogEvent ("Checkpoint", "Reached", checkpointNumber.ToString (), 1);
			b3Log.Log("checkpoint"+checkpointNumber);
			b3Log.Log("Distance:" +Mathf.RoundToInt(transform.position.x/75));
			b3Log.Log("Pos:" + (transform.position.x+549));
		}
    }
}// END class---------------------------------------------------------<>
