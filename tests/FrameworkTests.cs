/*
 * Drives the b3 framework pieces inside a booted game and checks their results. It covers dialog
 * boxes and their layouts, panel transitions with their callbacks and timing, analytics, audio,
 * banner and video ads, and helpers for levels, properties, the debug console, the frame meter,
 * sizers, leaderboards and modals. Where a result is kept in a private field, such as the clip
 * cache or the banner list, it is read by reflection. Timed steps go through Run's "wait" command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;
using GooglePlayGames;
using SRDebugger.Services;
using SRF.Service;
using b3Framework;
using Xunit;

public class ModalTests : GameTest
{
	/// <summary>
	/// Boots, instantiates the dialog box prefab unanchored, shows its panel and lets half a second
	/// run before the caller uses it.
	/// </summary>
	static b3Modal NewModal()
	{
		Boot();
		b3Modal m = UnityEngine.Object.Instantiate(Resources.Load<b3Modal>("Prefabs/Modal/DialogBox"));
		m.anchor = b3Layout.AnchorPositions.NoAnchor;
		m.GetComponent<b3Panel>().ShowPanel();
		Run("wait 0.5");
		return m;
	}

	/// <summary>
	/// Layout1 must put the image left of the box's centre and the text right of it; Layout2 puts
	/// the image above and the text below.
	/// </summary>
	[Theory]
	[InlineData(b3Modal.ModalLayouts.Layout1)]
	[InlineData(b3Modal.ModalLayouts.Layout2)]
	public void CreateContentAnchorsTheImageAndTheText(b3Modal.ModalLayouts layout)
	{
		b3Modal m = NewModal();
		m.CreateContent(layout, "Coin_Icon", "Hello");
		Run("wait 0.1");

		Transform image = m.transform.Find("Coin_Icon"), text = m.transform.Find("Text");
		// The image child gets a light beam sprite with its animator, placed at the image's
		// centre.
		Assert.Equal("Spinning_light_beams", image.Find("Light Beam").GetComponent<tk2dSprite>().spriteName);
		Assert.Equal("LightBeam", image.Find("Light Beam").GetComponent<Animator>().runtimeAnimatorController.name);
		Assert.Equal(Vector3.zero, image.Find("Light Beam").localPosition);
		Assert.Equal("Hello", text.GetComponent<tk2dTextMesh>().text);
		Assert.Equal(300, text.GetComponent<tk2dTextMesh>().wordWrapWidth);
		if (layout == b3Modal.ModalLayouts.Layout1)
			Assert.True(image.position.x < m.transform.position.x && text.position.x > m.transform.position.x);
		else
			Assert.True(image.position.y > m.transform.position.y && text.position.y < m.transform.position.y);
		NoErrors();
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void CreateLayout1ShowsTheImageTextAndBeamsAsAsked(bool beams)
	{
		b3Modal m = NewModal();
		m.transform.position = new Vector3(300, 100, -5);
		m.CreateLayout1("Coin_Icon", "Hi", beams);

		// Instantiate names the copy with the "(Clone)" suffix. It must sit at the box's position,
		// with the beams active only when asked.
		Transform layout = m.transform.Find("Layout1(Clone)");
		Assert.Equal(m.transform.position, layout.position);
		Assert.Equal("Coin_Icon", layout.Find("Image").GetComponent<tk2dSprite>().spriteName);
		Assert.Equal(beams, layout.Find("Image/SpinningBeams").gameObject.activeSelf);
		Assert.Equal("Hi", layout.Find("Text").GetComponent<tk2dTextMesh>().text);
		// The layout is shrunk by 1.5, so its scale is about 0.667, compared to three decimals.
		Assert.Equal(1 / 1.5f, layout.localScale.x, 3);
	}

	[Fact]
	public void CreateLayout2RefreshAndAdjustMargin()
	{
		b3Modal m = NewModal();
		m.CreateLayout2();
		Assert.Equal(1 / 1.5f, m.transform.Find("Layout2(Clone)").localScale.y, 3);

		// Refresh leaves widthScale at 0.01.
		m.Refresh();
		Assert.Equal(0.01f, m.widthScale);

		float y = m.transform.position.y;
		// Adjusting by (0, 10, 0) raises the box by 108 units, checked to two decimals.
		m.AdjustMargin(new Vector3(0, 10, 0));
		Assert.Equal(y + 108, m.transform.position.y, 2);

		// A scaleable layout inside the box gets a real place too.
		b3Layout scaled = new GameObject("Scaled").AddComponent<b3Layout>();
		scaled.transform.SetParent(m.transform);
		scaled.scaleable = true;
		scaled.leftMargin = 15;
		Run("wait 0.1");
		// NaN or infinite coordinates would fail here.
		Assert.True(float.IsFinite(scaled.transform.position.x) && float.IsFinite(scaled.transform.position.y));
	}
}

public class PanelTests : GameTest
{
	/// <summary>
	/// Boots and rewrites the FreeCoins panel so that its first in-entry, with the given type, is
	/// the only entry of both its in and out lists.
	/// </summary>
	static b3Panel FreeCoins(b3Base.b3_TransitionType type)
	{
		Boot();
		b3Panel p = Find<b3Panel>("FreeCoins");
		b3Base.b3_TransitionEntry e = p.TransitionIn[0];
		e.Transition = type;
		p.TransitionIn = new List<b3Base.b3_TransitionEntry> { e };
		p.TransitionOut = new List<b3Base.b3_TransitionEntry> { e };
		return p;
	}

	[Theory]
	[InlineData(b3Base.b3_TransitionType.LeftSlide)]
	[InlineData(b3Base.b3_TransitionType.RightSlide)]
	[InlineData(b3Base.b3_TransitionType.TopSlide)]
	[InlineData(b3Base.b3_TransitionType.BottomSlide)]
	[InlineData(b3Base.b3_TransitionType.Scale)]
	[InlineData(b3Base.b3_TransitionType.Fade)]
	[InlineData(b3Base.b3_TransitionType.Delay)]
	public void EachTransitionPlaysInAndOutAndCallsBackOnce(b3Base.b3_TransitionType type)
	{
		b3Panel p = FreeCoins(type);
		// currentPos is the on-screen home where the in-transition must end.
		Vector2 home = p.currentPos;
		int calls = 0;

		p.PlayIn(() => calls++);
		Run("wait 0.5");
		// Half a second is enough for the whole in-sequence: the callback has run exactly once.
		Assert.Equal(1, calls);
		Assert.True(p.isVisible);
		if (type == b3Base.b3_TransitionType.Scale) Assert.Equal(1, p.transform.localScale.y);
		if (type == b3Base.b3_TransitionType.Fade) Assert.Equal(1, p.GetComponent<CanvasGroup>().alpha);
		// Slides and fades must end exactly on the home position; Scale and Delay are not checked
		// for it.
		if (type.ToString().EndsWith("Slide") || type == b3Base.b3_TransitionType.Fade) Assert.Equal(home, (Vector2)p.transform.position);

		p.PlayOut(() => calls++);
		Run("wait 0.5");
		Assert.Equal(2, calls);
		Assert.False(p.isVisible);
		Vector3 at = p.transform.position;
		// Each out-slide ends 800 units past the screen edge on its side. For example, RightSlide
		// ends at x = 1800 on a screen 1000 wide. Delay has no end state to check.
		switch (type)
		{
			case b3Base.b3_TransitionType.LeftSlide: Assert.Equal(-Screen.width - 800, at.x); break;
			case b3Base.b3_TransitionType.RightSlide: Assert.Equal(Screen.width + 800, at.x); break;
			case b3Base.b3_TransitionType.TopSlide: Assert.Equal(Screen.height + 800, at.y); break;
			case b3Base.b3_TransitionType.BottomSlide: Assert.Equal(-Screen.height - 800, at.y); break;
			case b3Base.b3_TransitionType.Scale: Assert.Equal(0, p.transform.localScale.y); break;
			case b3Base.b3_TransitionType.Fade: Assert.Equal(0, p.GetComponent<CanvasGroup>().alpha); break;
		}
		NoErrors();
	}

	[Fact]
	public void APlayInInterruptsAPlayOutFromWhereThePanelIs()
	{
		b3Panel p = FreeCoins(b3Base.b3_TransitionType.RightSlide);
		p.PlayIn();
		Run("wait 0.5");
		int outCalls = 0, inCalls = 0;

		p.PlayOut(() => outCalls++);
		Run("wait 0.1");
		float x = p.transform.position.x;
		// After 0.1 s the out-slide is partway: right of home, but short of its end.
		Assert.True(x > p.currentPos.x && x < Screen.width + 800);
		p.PlayIn(() => inCalls++);
		Run("wait 0.5");

		// The interrupted out never calls back, and the in finishes from the partway position back
		// at home.
		Assert.Equal(0, outCalls);
		Assert.Equal(1, inCalls);
		Assert.Equal(p.currentPos.x, p.transform.position.x);
	}

	[Fact]
	public void APlayInOrPlayOutInterruptsAnOutOrInDelayAndAnEmptyOneCallsBackAtOnce()
	{
		b3Panel p = FreeCoins(b3Base.b3_TransitionType.Delay);
		p.PlayIn();
		Run("wait 0.5");
		int calls = 0;

		p.PlayOut();
		Run("wait 0.1");
		// A PlayIn during the out-delay returns true and replaces it, and its own callback runs
		// once.
		Assert.True(p.PlayIn(() => calls++));
		Run("wait 0.5");
		Assert.Equal(1, calls);

		p.PlayOut();
		Run("wait 0.1");
		p.TransitionIn.Clear();
		p.PlayIn(() => calls++);
		// With no in-entries the callback runs at once, before any wait.
		Assert.Equal(2, calls);

		// The in-list now refers to the same list object as the out-list. Replacing TransitionOut
		// below gives it a new empty list, so only the out-sequence is empty.
		p.TransitionIn = p.TransitionOut;
		p.PlayIn();
		Run("wait 0.1");
		p.TransitionOut = new List<b3Base.b3_TransitionEntry>();
		p.PlayOut(() => calls++);
		Assert.Equal(3, calls);
		NoErrors();
	}

	[Fact]
	public void ACallbackCanStartTheNextSequenceWithItsOwnCallback()
	{
		b3Panel p = FreeCoins(b3Base.b3_TransitionType.Scale);
		int calls = 0;

		// A callback can start the reverse sequence; its own callback still runs, and the panel
		// ends hidden.
		p.PlayIn(() => p.PlayOut(() => calls++));
		Run("wait 1");

		Assert.Equal(1, calls);
		Assert.False(p.isVisible);
	}

	[Fact]
	public void DelaysAndTransitionsTakeTheirDurationInRealTimeEvenWithTimeStopped()
	{
		b3Panel p = FreeCoins(b3Base.b3_TransitionType.Scale);
		b3Base.b3_TransitionEntry delay = new b3Base.b3_TransitionEntry { Transition = b3Base.b3_TransitionType.Delay, Duration = 3 };
		// The in-sequence becomes a single 3 s delay: no callback at 2.9 s, one by 3.1 s.
		p.TransitionIn = new List<b3Base.b3_TransitionEntry> { delay };
		int calls = 0;

		p.PlayIn(() => calls++);
		Run("wait 2.9");
		Assert.Equal(0, calls);
		Run("wait 0.2");
		Assert.Equal(1, calls);

		// With time stopped, the out-sequence (a 0.2 s delay, then the scale) still runs. At 0.3 s
		// the scale is midway, and at 0.5 s it is 0 and the callback has run, so durations are
		// counted in unscaled time.
		Time.timeScale = 0;
		delay.Duration = 0.2f;
		p.TransitionOut.Insert(0, delay);
		p.PlayOut(() => calls++);
		Run("wait 0.3");
		Assert.InRange(p.transform.localScale.y, 0.01f, 0.99f);
		Run("wait 0.2");
		Assert.Equal(2, calls);
		Assert.Equal(0, p.transform.localScale.y);
	}

	[Theory]
	[InlineData(b3Base.b3_TransitionType.RightSlide)]
	[InlineData(b3Base.b3_TransitionType.Scale)]
	[InlineData(b3Base.b3_TransitionType.Fade)]
	public void InstantHideHidesAtOnce(b3Base.b3_TransitionType type)
	{
		b3Panel p = FreeCoins(type);
		p.PlayIn();
		Run("wait 0.5");

		// There is no wait: the hidden end state is applied at once.
		p.instantHide();

		Assert.False(p.isVisible);
		if (type == b3Base.b3_TransitionType.RightSlide) Assert.Equal(Screen.width + 800, p.transform.position.x);
		if (type == b3Base.b3_TransitionType.Scale) Assert.Equal(0, p.transform.localScale.y);
		if (type == b3Base.b3_TransitionType.Fade) Assert.Equal(0, p.GetComponent<CanvasGroup>().alpha);
	}
}

public class ServiceTests : GameTest
{
	[Fact]
	public void AnalyticsHitsReachTheTrackerOnlyOnline()
	{
		Boot();
		// The tracker's list of sent hits, cleared first so that boot's hits don't count.
		List<string> hits = b3Analytics.googleAnalytics.hits;
		hits.Clear();

		b3Analytics.instance.LogScreen("Somewhere");
		b3Analytics.instance.LogEvent("Cat", "Act", "Lab", 2);
		b3Analytics.instance.LogEvent("Cat", null, "Lab", 2);
		b3Analytics.instance.LogSocialInteraction("Net", "Like", "Page");
		b3Analytics.instance.LogTransaction("T1", "Shop", 1.5, 0, 0);
		b3Analytics.instance.LogTransaction(null, "Shop", 1.5, 0, 0);
		Run("net off");
		b3Analytics.instance.LogScreen("Offline");

		// Three calls send nothing: the event with a null action, the transaction with a null id,
		// and the screen logged after "net off". Four hits remain.
		Assert.Equal(new[] { "screen: Somewhere", "event: Cat,Act,Lab,2", "social: Net,Like,Page", "transaction: T1,Shop,1.5,0,0" }, hits);
	}

	/// <summary>
	/// Instance makes a manager with its source when none is there, so this can still be read after
	/// StopAll.
	/// </summary>
	static AudioSource Sfx { get { return tk2dUIAudioManager.Instance.GetComponent<AudioSource>(); } }

	[Fact]
	public void AudioPlaysEffectsAndMusicAndStopsThemAll()
	{
		// A fade can be the first music call.
		string shop = Music("Shop_Theme");
		// Before the boot, a preload followed by a fade-in already names the track as current.
		b3Audio.PreloadMusic(shop);
		b3Audio.FadeIn(shop, 1);
		Assert.Equal(shop, b3Audio.CurrentMusicName());
		Boot();
		// The private static clip cache, read by reflection, shows what preloading and unloading
		// keep.
		Dictionary<string, AudioClip> cache = (Dictionary<string, AudioClip>)typeof(b3Audio).GetField("cachedClips", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		b3Audio.PreloadSFX("Alarm", "CoinCollect");
		Assert.True(cache.ContainsKey("Alarm") && cache.ContainsKey("CoinCollect"));
		b3Audio.UnloadSFX("CoinCollect");
		Assert.False(cache.ContainsKey("CoinCollect"));

		b3Audio.UpdateSFXVolume(0.8f);
		b3Audio.PlaySFX("beep1");
		Assert.Equal("beep1", Sfx.oneShots.Last().name);
		b3Audio.PlaySFX("cash_register", 0.5f);
		// The effect volume of 0.8 times the call's 0.5 gives 0.4, on the one source that played
		// the clip.
		AudioSource half = UnityEngine.Object.FindObjectsOfType<AudioSource>().Single(s => s.oneShots.Any(c => c.name == "cash_register"));
		Assert.Equal(0.4f, half.volume, 3);
		// A looped effect gets its own object named after the clip; stopping it removes that
		// object within 0.1 s.
		b3Audio.PlaySFX("Alarm", 1, true);
		Assert.True(Find<AudioSource>("Alarm").loop && Find<AudioSource>("Alarm").isPlaying);
		b3Audio.StopLoopedSFX("Alarm");
		Run("wait 0.1");
		Assert.Null(GameObject.Find("Alarm"));

		AudioSource music = GameObject.Find("b3Obj").GetComponent<AudioSource>();
		// With music volume at 0.5, a 1 s fade-out ends at 0 or below, and a 1 s fade-in brings it
		// back to at least 0.5.
		b3Audio.UpdateMusicVolume(0.5f);
		b3Audio.PlayMusic(shop);
		Assert.Equal(shop, b3Audio.CurrentMusicName());
		b3Audio.FadeOut(shop, 1);
		Run("wait 1.2");
		Assert.True(music.volume <= 0);
		b3Audio.FadeIn(shop, 1);
		Run("wait 1.2");
		Assert.True(music.volume >= 0.5f);

		// Starting the same looped effect twice leaves a single "Alarm" source.
		b3Audio.PlaySFX("Alarm", 1, true);
		b3Audio.PlaySFX("Alarm", 1, true);
		Run("wait 0.1");
		Assert.Single(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.name == "Alarm");
		// Kept before StopAll. Afterwards it tests false, so the UI audio object is destroyed
		// along with the looped one, and the music stops.
		AudioSource ui = Sfx;
		b3Audio.StopAll();
		Run("wait 0.1");
		Assert.False(music.isPlaying);
		Assert.Null(GameObject.Find("Alarm"));
		Assert.False(ui);

		// An effect at the same volume plays again after the scene that held its source is gone.
		b3Lib.LoadLevel("Shutters");
		Run("wait 0.1");
		b3Audio.PlaySFX("cash_register", 0.5f);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.oneShots.Any(c => c.name == "cash_register"));
		NoErrors();
	}

	[Fact]
	public void BannersRotateBetweenTheConfiguredUnitsAndHide()
	{
		Boot();
		// The private banner list, read by reflection, starts with one banner for each Android
		// AdMob unit in the config.
		List<BannerView> banners = (List<BannerView>)typeof(b3Ads).GetField("bannerView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(b3Ads.instance);
		Assert.Equal(GameData.Config["Advertisement", "Admob", "Android"], banners.Select(b => b.AdUnitId));
		b3Ads.instance.hide();
		// A third unit, as a longer config would give.
		banners.Add(new BannerView("third", AdSize.SmartBanner, AdPosition.Bottom));

		// Each show displays the next unit in turn and hides the others: first, second, then
		// third.
		b3Ads.instance.show();
		Assert.Equal(new[] { true, false, false }, banners.Select(b => b.Showing));
		b3Ads.instance.show();
		Assert.Equal(new[] { false, true, false }, banners.Select(b => b.Showing));
		b3Ads.instance.show();
		Assert.Equal(new[] { false, false, true }, banners.Select(b => b.Showing));
		// hide hides every banner, and after "net off" show displays none.
		b3Ads.instance.hide();
		Assert.Equal(new[] { false, false, false }, banners.Select(b => b.Showing));
		Run("net off");
		b3Ads.instance.show();
		Assert.Equal(new[] { false, false, false }, banners.Select(b => b.Showing));
	}

	[Theory]
	[InlineData(ShowResult.Finished, "done")]
	[InlineData(ShowResult.Skipped, "skipped")]
	[InlineData(ShowResult.Failed, "failed")]
	public void AVideoRunsTheCallbackOfItsResult(ShowResult result, string expected)
	{
		Boot();
		string got = null;
		// NextResult sets what the next video reports. The matching callback has run before
		// ShowVideoAd returns.
		Advertisement.NextResult = result;

		b3Ads.instance.ShowVideoAd(() => got = "done", () => got = "skipped", () => got = "failed");

		Assert.Equal(expected, got);
	}
}

public class HelperTests : GameTest
{
	[Fact]
	public void TheMeterSitsAtTheEndOfTheDistance()
	{
		// Four digits at the text mesh's fixed advance of 30 put the meter at 4 × 30 + 4 = 124.
		Profile(() => GameData.BestDistance = 1234);
		ToLevelSelect();

		Assert.Equal(4 * tk2dTextMesh.Advance + 4, GameObject.Find("LevelSelect/BestDistance/Distance/Meter").transform.localPosition.x, 2);
	}

	[Fact]
	public void LibLoadsLevelsRemovesSpacesAndSetsAndReadsProperties()
	{
		Boot();
		Assert.Equal("SlowMotion", b3Lib.RemoveSpaces("Slow Motion"));
		// CallMethod with a value sets the named static member. With null as its only argument it
		// returns the value, including for the static Instance property.
		b3Lib.CallMethod<GameData>("Magnet", 4, null);
		Assert.Equal(4, GameData.Magnet);
		Assert.Equal(4, b3Lib.CallMethod<GameData>("Magnet", null));
		Assert.Same(tk2dCamera.Instance, b3Lib.CallMethod<tk2dCamera>("Instance", null));

		b3Lib.LoadLevel("Shutters");
		Run("wait 0.1");

		// Loading Shutters drops the menu's MMOverview, while b3Obj carries over.
		Assert.Null(GameObject.Find("MMOverview"));
		Assert.NotNull(GameObject.Find("b3Obj"));
		Assert.Equal("Shutters", Application.loadedLevelName);
	}

	[Fact]
	public void TheClipboardKeepsWhatIsSet()
	{
		ClipboardHelper.clipBoard = "copied";
		Assert.Equal("copied", ClipboardHelper.clipBoard);
	}

	[Fact]
	public void TheDebugConsoleMakesItsServicesOnce()
	{
		SRDebug.Init();
		IDebugService first = SRDebug.Instance;
		// A second Init keeps the first service.
		SRDebug.Init();

		Assert.Same(first, SRDebug.Instance);
		Assert.True(SRServiceManager.HasService<IConsoleService>());
	}

	[Fact]
	public void ThePerformanceMeterShowsFramesPerSecondInDebugMode()
	{
		Boot();
		b3Performance meter = new GameObject("Performance").AddComponent<b3Performance>();
		meter.debugMode = true;
		Run("wait 1");

		// One second with debug mode on fills the frame-rate text, in the named font, anchored at
		// the left top.
		Assert.StartsWith(" FPS: 60.00 NFR:", meter.text.text);
		Assert.Equal("Square64Regular data", meter.text.font.name);
		Assert.Equal(b3Layout.AnchorPositions.LeftTop, meter.text.GetComponent<b3Layout>().anchor);
	}

	[Fact]
	public void TheSizersLayOutFixedAndProportionalItems()
	{
		ToLevelSelect();
		Run("tap LevelSelect/GoToShopButton", "wait 1");

		tk2dUILayout row0 = Find<tk2dUILayout>("LevelSelect/LevelScroller/Levels/Level 0"), row1 = Find<tk2dUILayout>("LevelSelect/LevelScroller/Levels/Level 1");
		// Level rows stand 280 apart, and the three shop tabs split 1200 less 20 evenly, about
		// 393.33 each.
		Assert.Equal(280, row1.transform.position.x - row0.transform.position.x, 2);
		float[] widths = new[] { "Characters", "Power Ups", "Get Coins" }
			.Select(t => Find<tk2dUILayout>("Shop/ShopScroller/Tabs/" + t)).Select(l => l.bMax.x - l.bMin.x).ToArray();
		Assert.All(widths, w => Assert.Equal((1200 - 20) / 3f, w, 2));
	}

	[Fact]
	public void LoadHighScoreListsTheBoardsScores()
	{
		Boot();
		// Debug mode and the Game Center flag let the controller report 4321 and then load the
		// board, which logs one score for the local user.
		b3Core.instance.mode = Mode.DebugMode;
		GameCenterController controller = Find<GameCenterController>("GameCenterEventListener");
		controller.iosGameCenter = true;
		controller.ReportBestScore(4321);

		controller.LoadHighScore();

		Assert.Contains("Got 1 scores", Engine.Logs);
		Assert.Contains(Engine.Logs, l => l.StartsWith("Leaderboard:\n\tlocal 4321"));
	}

	[Fact]
	public void ConnectionFailedOffersToGoBack()
	{
		ToLevelSelect();
		Find<CreateModal>("MMOverview").CreateConnectionFailed("MainMenu");

		// The failure dialog shows, and tapping Ok closes it.
		Assert.Contains("dialog: Connected Failed", Run("wait 0.5", "screen"));
		Assert.DoesNotContain("dialog:", Run("tap Ok", "wait 0.5", "screen"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AModalClosesThenRunsItsPostCallbackOnPreSelection(bool pre)
	{
		Boot();
		// Stands for the modal background, which the close must deactivate.
		GameObject background = new GameObject("ModalBGParent");
		GameObject dialog = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Modal/DialogBox"));
		int called = 0;
		Modal modal = new GameObject("Modal").AddComponent<Modal>();
		modal.information = new ModalItems { postSelectedCallback = () => called++ };

		// The dialog outlives the first 0.1 s and is destroyed by 0.6 s; only PreSelected runs the
		// post-callback.
		if (pre) modal.PreSelected(dialog);
		else modal.PostSelected(dialog);
		Run("wait 0.1");
		Assert.True(dialog);
		Run("wait 0.5");

		Assert.False(dialog);
		Assert.False(background.activeSelf);
		Assert.Equal(pre ? 1 : 0, called);
	}
}
