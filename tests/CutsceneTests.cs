/*
 * Plays cutscene rows through PlayRow and checks, at set times, which scene objects exist, the
 * one-shot sounds, the music and the states left behind. It covers the intro leading into the
 * tutorial, the tutorial run with its pausing overlay, and the ending that returns to the title
 * screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CutsceneTests : GameTest
{
	/// <summary>
	/// Starts a row and lets one second run, so every time below counts from one second after the
	/// start.
	/// </summary>
	static void Watch(int row)
	{
		PlayRow(row);
		Run("wait 1");
	}

	[Fact]
	public void TheIntroShowsItsScenesWithTheirSoundsThenLoadsTheTutorial()
	{
		Watch(0);
		Assert.NotNull(GameObject.Find("Scenes/Scene1"));
		Assert.Null(GameObject.Find("Scenes/Scene2"));

		// At 8.5 s only the sixth scene remains, and the UI audio source has played these six
		// clips in this order.
		Run("wait 7.5");
		Assert.NotNull(GameObject.Find("Scenes/Scene6"));
		Assert.Null(GameObject.Find("Scenes/Scene5"));
		Assert.Equal(new[] { "Alarm_Klaxon", "Running", "Door_Slam", "Engine_Start", "Explosion", "Whoosh" },
			tk2dUIAudioManager.Instance.GetComponent<AudioSource>().oneShots.Select(c => c.name));

		// By 11 s the scenes are gone and the tutorial level is loaded.
		Run("wait 2.5");
		Assert.Null(GameObject.Find("Scenes"));
		Assert.True(Find<LevelOverview>("Overview").isTutorial);
		Assert.Contains("music: " + Music("Tutorial_Music"), Run("screen"));
		NoErrors();
	}

	[Fact]
	public void TheTutorialOverlayPausesTheRunAndItsCheckpointLoadsTheLevel()
	{
		Watch(0);
		Run("wait 10");
		LevelOverview overview = Find<LevelOverview>("Overview");
		// Steps at most 600 frames, stopping once the run is no longer in the running state, which
		// is where the overlay pauses it.
		for (int i = 0; i < 600 && overview.gameState == GameState.running; i++) Engine.Step();
		Assert.InRange(X, 750, 800);

		Run("wait 2");
		Assert.True(Find<b3Framework.b3Panel>("Level/Dimmer").isVisible);
		Assert.True(Find<TutorialCharRotate>("Level/Tutorial Overlays/Overlay/Tutorial Players").play);
		Assert.True(Find<tk2dSprite>("Level/Tutorial Overlays/Overlay/Pressure Right").color.a < 1);
		Assert.NotEqual(Quaternion.identity, GameObject.Find("Level/Tutorial Overlays/Overlay/Thumb Right").transform.localRotation);
		Assert.NotEqual(Quaternion.identity, GameObject.Find("Level/Tutorial Overlays/Overlay/Tutorial Players").transform.localRotation);
		Assert.InRange(X, 750, 800);

		Run("wait 8");
		Assert.Equal(GameState.running, overview.gameState);
		Assert.True(X > 800);
		// A hit blinks and ends its invulnerability as in the level.
		PlayerCollider player1 = Find<PlayerCollider>("Player&Cam/Player/player1");
		// A rock on the player's position makes a hit: the player is invulnerable 0.1 s later and
		// no longer so 3 s after that.
		GameObject rock = new GameObject("Rock") { tag = "obstacle", layer = 10 };
		rock.AddComponent<tk2dSprite>().SetSprite("Enviro_72_0022_Asteroid-small");
		rock.AddComponent<BoxCollider2D>().size = new Vector2(60, 60);
		rock.transform.position = player1.transform.position;
		Run("wait 0.1");
		Assert.True(player1.invulnerable);
		Run("wait 3");
		Assert.False(player1.invulnerable);

		Run("wait 1.9");
		Assert.True(overview.gameSpeed < 1);

		Run("wait 4");
		Assert.Equal((int)LevelState.Watched, GameData.LevelState(1));
		Assert.Contains("dialog: Power Ups", Run("screen"));
		Assert.False(GameData.Tutorial);
		NoErrors();
	}

	[Fact]
	public void TheEndingPlaysItsTakesFadesInTheThanksAndReturnsToTheMenu()
	{
		Watch(16);
		Assert.Null(GameObject.Find("GetToTheShuttle"));

		Run("wait 3");
		Assert.NotNull(GameObject.Find("GetToTheShuttle"));

		Run("wait 3");
		Transform flame = GameObject.Find("ReturnToEarth/Escape_Pod_MAIN/Flames/Top Flame").transform;
		float first = flame.localScale.x;
		Run("wait 0.2");
		Assert.NotEqual(first, flame.localScale.x);

		// By 10.7 s the thanks text is fully opaque; at 14.7 s the ending manager is gone and the
		// title screen is up.
		Run("wait 3.5");
		Assert.True(Find<tk2dTextMesh>("ReturnToEarth/Text").color.a >= 1);

		Run("wait 4");
		Assert.Null(GameObject.Find("EndingManager"));
		Assert.Contains("screen: TitleScreen", Run("screen"));
		NoErrors();
	}
}
