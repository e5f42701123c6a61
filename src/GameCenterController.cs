/*
 * Connects the game to Unity's Social API, backed by Google Play Games: Awake sets the platform
 * flags and activates Play Games, Start signs in once, and the public methods report scores, log
 * loaded scores or open the leaderboard and achievement screens. Every sign-in attempt reports to
 * ProcessAuthentication, which sets the static isAuthenticated.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using b3Framework;

public class GameCenterController : MonoBehaviour {
	public static bool isAuthenticated = false;

	public bool iosGameCenter;

	public bool googlePlayGames;

	public CreateModal createModal;


	void Awake() {	
		// These assignments override any inspector values, so after Awake only the Google Play
		// branches below run.
		iosGameCenter = false;
		googlePlayGames = true;
		if(googlePlayGames) {
			GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = false;
			// Activate the Google Play Games platform
			GooglePlayGames.PlayGamesPlatform.Activate();
		}

	}

	void Start() {

		// The GameData.GameCenter flag limits the automatic sign-in to when it is still false;
		// later attempts come only from ShowLeaderboard or ShowAchievements.
		if(!GameData.GameCenter) {
			GameData.GameCenter = true;
			Social.localUser.Authenticate (ProcessAuthentication);
		}
	}

	/// <summary>
	/// The user details are logged whether or not sign-in succeeded.
	/// </summary>
	void ProcessAuthentication (bool a_success) {
		if (a_success) {
			isAuthenticated = true;
		}
		else {
			isAuthenticated = false;
		}
		// Logging infomation about the user to the console
		b3Log.Log("username =" + Social.localUser.userName);
		b3Log.Log("id =" + Social.localUser.id);
		b3Log.Log("underage =" + Social.localUser.underage);
	}

		public void ReportBestScore(int score) {

		 	// The two checks are independent, so with both flags true the score goes to both
		 	// leaderboard IDs; the callback logs it without checking submitted.
		 	if(iosGameCenter) {
        	Social.ReportScore(score, "JSH1HighScore", submitted =>
                                      {
                                     b3Log.Log("Submitted Score:" + score);
                                      });
		 	}
		 	if(googlePlayGames) {
        	Social.ReportScore(score, "YOUR_HIGH_SCORE_LEADERBOARD_ID", submitted =>
                                      {
                                     b3Log.Log("Submitted Score:" + score);
                                      });
		 	}
    }

    public void ReportBestDistance(int score) {

    	if(iosGameCenter) {
        Social.ReportScore(score, "JSH1Distance", submitted =>
                                      {
                                      b3Log.Log("Submitted Score:" + score);
                                      });
    	}
        if(googlePlayGames) {
        Social.ReportScore(score, "YOUR_DISTANCE_LEADERBOARD_ID", submitted =>
                                      {
                                      b3Log.Log("Submitted Score:" + score);
                                      });
        }
    }

    public void ShowLeaderboard() {
    	// When offline with iosGameCenter, a modal on "Overview" is used if that object exists,
    	// otherwise one on "MMOverview".
    	if(!b3Core.connectedToInternet && iosGameCenter){
    		if(GameObject.Find("Overview") != null) {
				createModal = GameObject.Find("Overview").GetComponent<CreateModal>();
				createModal.CreateOffline("GameOver");
			}
			else {
				createModal = GameObject.Find("MMOverview").GetComponent<CreateModal>();
				createModal.CreateOffline("MainMenu");
			}
    	}
    	else {
	        if (Social.localUser.authenticated) {
	            Social.ShowLeaderboardUI();
	        }
	        else {
	            // A failed authenticated check only starts a sign-in; the leaderboard is not
	            // opened afterwards, so the player must call again.
	            Social.localUser.Authenticate (ProcessAuthentication);
	            b3Log.Log("User not logged in");
	        }
        }

    }

    public void LoadHighScore() {
    	// Scores are only logged, one line each with user ID, formatted value and date; nothing is
    	// stored.
    	Social.LoadScores("JSH1HighScore", scores => {
 			if (scores.Length > 0) {
    			b3Log.Log("Got " + scores.Length + " scores");
    			string myScores = "Leaderboard:\n";
        		foreach (IScore score in scores)
            		myScores += "\t" + score.userID + " " + score.formattedValue + " " + score.date + "\n";
    			b3Log.Log(myScores);
   		 	}
   		 	else
        		b3Log.Log("No scores loaded");
    	});
    }

    public void ShowAchievements() {
    	if(!b3Core.connectedToInternet && iosGameCenter){
    		// A modal already found by ShowLeaderboard is reused.
    		if(createModal == null) {
    			createModal = GameObject.Find("MMOverview").GetComponent<CreateModal>();
    		}
			createModal.CreateOffline("MainMenu");
    	}
    	else {

        if(!GameData.NewAchievement) {
          GameObject.Find("LevelSelect").GetComponent<LevelController>().HideNewAchievement();
      }
        if (Social.localUser.authenticated) {
            Social.ShowAchievementsUI();
        } else {
           Social.localUser.Authenticate (ProcessAuthentication);
           b3Log.Log("User not logged in");
       }
   }
}
}
