/*
 * Checks that menu, level and cutscene visuals animate over time. Each test brings the game to a
 * scene through GameTest helpers and records a colour, sprite name or transform. It then advances
 * time with Run or Engine.Step and asserts that the value changed or reached the expected states.
 */
using UnityEngine;
using Xunit;

public class SmallBehaviourTests : GameTest
{
	[Fact]
	public void TheMenusTextAndAstronautMove()
	{
		ToLevelSelect();
		// Only the alpha of the tap prompt is compared later, but the whole colour of the
		// free-coins text is.
		Color blink = Find<tk2dTextMesh>("TitleScreen/TapToStart").color, rainbow = Find<tk2dTextMesh>("FreeCoins/ButtonGraphic/Text").color;
		Vector3 astronaut = GameObject.Find("TitleScreen/Astronaut").transform.localPosition;
		float shimmer = GameObject.Find("LevelSelect/GoToShopButton/ButtonGraphic/Shimmer").transform.localPosition.x;

		Run("wait 0.3");

		Assert.NotEqual(blink.a, Find<tk2dTextMesh>("TitleScreen/TapToStart").color.a);
		Assert.NotEqual(rainbow, Find<tk2dTextMesh>("FreeCoins/ButtonGraphic/Text").color);
		Assert.NotEqual(astronaut, GameObject.Find("TitleScreen/Astronaut").transform.localPosition);
		Assert.NotEqual(shimmer, GameObject.Find("LevelSelect/GoToShopButton/ButtonGraphic/Shimmer").transform.localPosition.x);
	}

	[Fact]
	public void TheLevelsGuideCoinsAndSparksAnimate()
	{
		PlayRow(1);
		Run("wait 2", "tap Play");
		string coin = Find<tk2dSprite>("Level/Coins1/Coin1").spriteName;
		tk2dSprite sparks = Find<tk2dSprite>("Level/Lights/Sparks");
		System.Collections.Generic.HashSet<string> seen = new System.Collections.Generic.HashSet<string>();
		// Each of the 30 steps records the sparks sprite name with its alpha, so the superset
		// check fails unless all three listed frame and alpha pairs appear.
		for (int i = 0; i < 30; i++) { Engine.Step(); seen.Add(sparks.spriteName + " " + sparks.color.a); }

		Assert.InRange(Find<tk2dSprite>("Player&Cam/Blue_Circle_glowIER").color.a, 0.2f, 0.51f);
		Assert.NotEqual(coin, Find<tk2dSprite>("Level/Coins1/Coin1").spriteName);
		Assert.Superset(new System.Collections.Generic.HashSet<string> { "spark_0000_Wire-flame-1 0", "spark_0000_Wire-flame-1 1", "spark_0001_Wire-flame-2 1" }, seen);
	}

	[Fact]
	public void TheCutscenesBackgroundsTurnAndDrift()
	{
		PlayRow(16);
		Run("wait 1");
		Transform planet = GameObject.Find("Background/Planet").transform, asteroid = GameObject.Find("Background/Asteroid").transform;
		Vector3 at = asteroid.position;

		Run("wait 1");

		Assert.NotEqual(Quaternion.identity, planet.localRotation);
		Assert.NotEqual(at, asteroid.position);

		// The second half starts from a reset engine at row 0.
		Engine.Reset();
		PlayRow(0);
		Run("wait 1");
		MeshRenderer background = Find<MeshRenderer>("space bg");
		Assert.Equal("Background", background.sortingLayerName);
		Assert.Equal(-1, background.sortingOrder);
	}
}
