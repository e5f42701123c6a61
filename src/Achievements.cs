using b3Framework;
using System.Collections.Generic;
using UnityEngine;

#if UNITY_IOS || UNITY_ANDROID
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
#endif

public class Achievements : MonoBehaviour
{
	static string ach1;
	static string ach2;
	static string ach3;
	static string ach4;
	static string ach5;
	static string ach6;
	static string ach7;
	static string ach8;
	static string ach9;
	static string ach10;
	static string ach11;
	static string ach12;
	static string ach13;
	static string ach14;
	static string ach15;
	static string ach16;
	static string ach17;
	static string ach18;
	static string ach19;
	static string ach20;

	void Awake()
	{
		ach1 = "ACHIEVEMENT_ID_01";
		ach2 = "JSH1_ACH_02";
		ach3 = "ACHIEVEMENT_ID_03";
		ach4 = "ACHIEVEMENT_ID_04";
		ach5 = "ACHIEVEMENT_ID_05";
		ach6 = "JSH1_ACH_06";
		ach7 = "ACHIEVEMENT_ID_07";
		ach8 = "ACHIEVEMENT_ID_08";
		ach9 = "ACHIEVEMENT_ID_09";
		ach10 = "ACHIEVEMENT_ID_10";
		ach11 = "JSH1_ACH_11";

		ach12 = "ACHIEVEMENT_ID_12";
		ach13 = "ACHIEVEMENT_ID_13";
		ach14 = "ACHIEVEMENT_ID_14";
		ach15 = "ACHIEVEMENT_ID_15";
		ach16 = "ACHIEVEMENT_ID_16";
		ach17 = "ACHIEVEMENT_ID_17";
		ach18 = "ACHIEVEMENT_ID_18";
		ach19 = "ACHIEVEMENT_ID_19";
		ach20 = "ACHIEVEMENT_ID_20";
		
#if UNITY_IOS || UNITY_ANDROID
		GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
#endif
	}
	public static void Died(string objName)
	{
		b3Analytics.instance.LogEvent("Death", "By", objName, 1L);
		b3Analytics.instance.LogEvent("Death", "Total", GameData.TotalDeaths.ToString(), 1L);
		b3Analytics.instance.LogEvent("Coins", "Total since install", GameData.TotalCoinsPickedUp.ToString(), 1L);
		b3Analytics.instance.LogEvent("Revive", "Total since install", GameData.TotalRevives.ToString(), 1L);

		if (GameData.TotalDeaths >= 5000)
		{
			SetAchievement(ach17, 17);
			SetAchievement(ach13, 13);
			SetAchievement(ach7, 7);

		}
		else if (GameData.TotalDeaths >= 1000)
		{
			SetAchievement(ach13, 13);
			SetAchievement(ach7, 7);
		}
		else if (GameData.TotalDeaths >= 100)
		{
			SetAchievement(ach7, 7);
		}
		switch (objName)
		{
			case ("Fire_Extinguisher 1"):
			case ("Fire_Extinguisher"):
				SetAchievement(ach9, 9);
				break;
			case ("Enviro_72_0064_Wires-electrified"):
				SetAchievement(ach12, 12);
				break;
			case ("Asteroid_Med_Red"):
			case ("Asteroid_Med_Orange"):
			case ("Asteroid_Med_Magenta"):
			case ("Enviro_72_0022_Asteroid-small"):
			case ("Enviro_72_0023_Asteroid-medium"):
			case ("Enviro_72_0058_Asteroid-big"):
			case ("Asteroid_Bigger"):
				SetAchievement(ach15, 15);
				break;
			default:
				b3Log.Log(objName);
				break;
		}
	}
	public static void Revived()
	{
		if (GameData.TotalRevives >= 1)
		{
			SetAchievement(ach5, 5);
		}
	}

	public static void CollectedCoins()
	{
		if (GameData.TotalCoinsPickedUp >= 100000)
		{
			SetAchievement(ach18, 18);
			SetAchievement(ach10, 10);
			SetAchievement(ach4, 4);
		}
		else if (GameData.TotalCoinsPickedUp >= 10000)
		{
			SetAchievement(ach10, 10);
			SetAchievement(ach4, 4);
		}
		else if (GameData.TotalCoinsPickedUp >= 1000)
		{
			SetAchievement(ach4, 4);
		}

	}
	public static void Rotated(float r)
	{
		if (r > 1080 && r < 1800)
		{
	
		}
		else if (r > 1800)
		{
			
		}

	}

	public static void BuyItem()
	{
		GameData.TotalBuysFromShop += 1;
		if (GameData.TotalBuysFromShop >= 1)
		{
			SetAchievement(ach1, 1);
		}
	}

	public static void ChangedCharacter()
	{
		if (GameData.TotalCharacterChanges >= 1)
		{
			SetAchievement(ach14, 14);
		}
	}

	public static void DistanceGoal(int m)
	{
		switch (m)
		{
			case (800):
				SetAchievement(ach8, 8);
				break;
			case (1685):
				SetAchievement(ach16, 16);
				break;
			default:
				break;
		}
	}

	public static void CompletedSectorWithNoCollisions()
	{
		if (GameData.TotalCleanSectors >= 1)
		{
			SetAchievement(ach3, 3);
		}
	}

	public static void CompletedGame()
	{
		if (GameData.TotalGameCompletes >= 1)
		{
			SetAchievement(ach19, 19);
		}
	}

	public static void ImpossibleCompletedGame()
	{
		if (GameData.TotalSingleLifeGameCompletes >= 1)
		{
			SetAchievement(ach20, 20);
		}
	}


	private static void SetAchievement(string id, int value)
	{
		b3Log.Log("Achievement Called. Is logged in: " + GameCenterController.isAuthenticated);
		b3Log.Log("Achievement value: " + GameData.Achievement(value));

		if (GameCenterController.isAuthenticated && GameData.Achievement(value) == 0)
		{
			b3Log.Log("Achievement Unlocked");
#if UNITY_IOS || UNITY_ANDROID
			Social.ReportProgress(id, 100f, (bool result) =>
			{
				b3Log.Log(result ? "Reported achievement" : "Failed to report achievement");
				b3Log.Log(result);
				if (result == true)
				{
					b3Analytics.instance.LogEvent("Achievement", "Unlocked", id, 1L);
					GameData.Achievement(value, 1);
				}
			});
			b3Log.Log("Social.ReportProgress Passed");
#endif
		}
	}

	static Dictionary<string, int> sg;

}
