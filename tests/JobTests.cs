/*
 * Drives the game through its text command host, the way a player would. Each test sends lines
 * such as "load", "wait", "call", "key", "click" and "touch" to Program.Execute, then checks scene
 * objects, PlayerPrefs and the captured console output. The constructor gives every test a fresh
 * prefs file, unpaused time and audio, and a new console capture before registering the host.
 * Tests share static engine state such as the loaded scene, time scale and prefs file, which is
 * why parallel test runs are disabled for the assembly.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job of the game run through the example host's scenes and commands, as a player would.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Holds all console output of one test, which is searched for host messages such as the ad
	/// notice and OpenURL lines. xUnit builds a new class instance per test, so each test starts
	/// with an empty writer.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public JobTests()
	{
		// A new empty temp file per test keeps saved money, cars and levels from one test out of
		// the next. Tests that need a preset state write to it before loading a scene.
		PlayerPrefs.file = Path.GetTempFileName();
		// Time scale and audio pause are static, so a pause left behind by an earlier test would
		// otherwise carry over.
		Time.timeScale = 1f;
		AudioListener.pause = false;
		Console.SetOut(output);
		Program.Register();
	}

	static void Run(params string[] lines)
	{
		// Lines run in the given order, one Execute each, so every line sees the effects of the
		// ones before it.
		foreach (var line in lines)
			Program.Execute(line);
	}

	static GameObject Find(string name) => Engine.Find(name);
	static string TextOf(string name) => Find(name).GetComponent<Text>().text;
	/// <summary>
	/// Yields false both for a missing object and for one that is inactive itself or through a
	/// parent. The first Find guards the activeInHierarchy read against a missing object.
	/// </summary>
	static bool Shown(string name) => Find(name) && Find(name).activeInHierarchy;
	static string Scene => Application.loadedLevelName;

	/// <summary>
	/// The scene loads the next one after 5 s; WaitAds(true) holds it, WaitAds(false) loads at once.
	/// </summary>
	static void AssertLoadsAfterItsWait(string scene, string loader, string next)
	{
		// 4.9 s is just under the 5 s delay, and the extra 0.2 s takes it to 5.1 s, past the
		// delay.
		Run("load " + scene, "wait 4.9");
		Assert.Equal(scene, Scene);
		Run("wait 0.2");
		Assert.Equal(next, Scene);
		// With WaitAds(true), even 6 s, well past the delay, leaves the scene in place.
		Run("load " + scene, "call " + loader + " WaitAds true", "wait 6");
		Assert.Equal(scene, Scene);
		// WaitAds(false) loads within one 0.02 s step instead of starting a new 5 s wait.
		Run("call " + loader + " WaitAds false", "wait 0.02");
		Assert.Equal(next, Scene);
	}

	[Fact]
	public void PreviewShowsNoAdAndLoadsTheMenuAfterItsWait()
	{
		AssertLoadsAfterItsWait("preview", "preview", "menu");
		// The ad notice must appear in the output captured by the writer.
		Assert.Contains("no ad to show", output.ToString());
	}

	[Fact]
	public void LoadingSceneLoadsTheStoredLevel()
	{
		// Stored before the load, so it is in place when the loading scene starts.
		PlayerPrefs.SetString("playerLevel", "garage");
		AssertLoadsAfterItsWait("loading", "loader", "garage");
	}

	[Fact]
	public void LevelLoaderFallsBackToTheMenuOrUsesItsLevelName()
	{
		// The prefs file is fresh, so no playerLevel is stored and the loader falls back to the
		// menu.
		Run("load loading", "wait 5.1");
		Assert.Equal("menu", Scene);
		Run("load loading");
		var loader = Find("loader").GetComponent<LevelLoader>();
		// The fields are changed after the load but before the delay ends, and the test expects
		// them to be honoured when the wait runs out.
		loader.readLevelFromPrefs = false;
		loader.levelName = "race";
		Run("wait 5.1");
		Assert.Equal("race", Scene);
	}

	[Fact]
	public void StoreLinkOpensTheStorePage()
	{
		Run("load menu", "click link");
		Assert.Contains("OpenURL https://play.google.com/store/apps/developer", output.ToString());
	}

	[Fact]
	public void WindmillTurnsAboutItsForwardAxisAfterItsDelay()
	{
		Run("load race", "wait 8.1");
		var before = Find("windmill").transform.eulerAngles;
		Run("wait 1");
		var after = Find("windmill").transform.eulerAngles;
		// The difference is taken modulo 360 so a wrap still counts, e.g. 340 to 30 gives (30 -
		// 340 + 360) % 360 = 50 degrees in one second.
		Assert.Equal(50f, (after.z - before.z + 360f) % 360f, 1);
		Assert.Equal(0f, after.x, 2);
		Assert.Equal(0f, after.y, 2);
	}

	[Fact]
	public void GarageBrowsesWrapsAndSelects()
	{
		PlayerPrefs.SetInt("Car2Open", 1);
		Run("load garage");
		Assert.True(Shown("car0") && Shown("selectedLbl") && !Shown("selectBtn") && !Shown("lockIcon"));
		// Prev from car0 wraps to car3. The three Nexts below go 3, 0, 1, 2, showing that the
		// index also wraps forward.
		Run("call garage OnBtnPrev");
		Assert.True(Shown("car3") && !Shown("car0") && Shown("lockIcon") && Shown("buyBtn") && !Shown("selectBtn"));
		Assert.Equal("price : 1500", TextOf("priceLbl"));
		Run("call garage OnBtnNext", "call garage OnBtnNext", "call garage OnBtnNext");
		Assert.True(Shown("car2") && Shown("selectBtn") && !Shown("selectedLbl") && !Shown("pricePanel"));
		Run("call garage OnBtnSelect");
		Assert.True(Shown("selectedLbl") && !Shown("selectBtn"));
		Assert.Equal(2, PlayerPrefs.GetInt("SelectedCarIndex"));
	}

	[Fact]
	public void GarageResetsASavedIndexBeyondItsCars()
	{
		PlayerPrefs.SetInt("SelectedCarIndex", 7);
		Run("load garage");
		Assert.Equal(0, PlayerPrefs.GetInt("SelectedCarIndex"));
		Assert.True(Shown("car0") && Shown("selectedLbl"));
	}

	[Fact]
	public void GarageBuysACarWhenTheBalanceCoversIt()
	{
		// The reward gives 1000 coins, which is short of car3's 1500. Two Nexts then move from 3
		// through 0 to 1, and buying car1 leaves 500, so car1 costs 500.
		Run("load garage", "call garage FreeCoinsReward", "call garage OnBtnPrev", "call garage OnBtnBuy");
		Assert.True(Shown("dialogNoMoney") && !Shown("dialogBuying"));
		Run("call garage OnBtnNext", "call garage OnBtnNext", "call garage OnBtnBuy");
		Assert.True(Shown("dialogBuying"));
		Run("call garage PlayerBuyCar");
		Assert.Equal("Coins: 500", TextOf("coinsTxt"));
		Assert.Equal(1, PlayerPrefs.GetInt("Car1Open"));
		Assert.True(Shown("selectBtn") && !Shown("lockIcon") && !Shown("buyBtn"));
		// A fresh load still shows car1 unlocked, so the purchase was saved in prefs.
		Run("load garage", "call garage OnBtnNext");
		Assert.True(Shown("car1") && Shown("selectBtn") && !Shown("lockIcon"));
	}

	[Fact]
	public void GarageFreeCoinsFindNoVideoAndRewardPays()
	{
		Run("load garage", "call garage OnBtnFreeCoins");
		Assert.True(Shown("dialogFreeCoins"));
		// The host offers no rewarded video, so the no-video dialog appears and the balance stays
		// at 0.
		Run("call garage OnBtnShowRewardedVideo");
		Assert.True(Shown("dialogNoVideo"));
		Assert.Equal("Coins: 0", TextOf("coinsTxt"));
		Run("call garage FreeCoinsReward");
		Assert.Equal("Coins: 1000", TextOf("coinsTxt"));
	}

	[Fact]
	public void GarageExitsToTheMenu()
	{
		Run("load garage", "key Escape");
		Assert.Equal("menu", Scene);
		// The exit button needs one 0.02 s step before the menu loads, while the Escape key path
		// is checked with no wait.
		Run("load garage", "call garage OnBtnExit", "wait 0.02");
		Assert.Equal("menu", Scene);
	}

	[Fact]
	public void GarageCameraSpinsAndTurnsOnADrag()
	{
		Run("load garage");
		var camera = Find("camera").transform;
		var yaw = camera.eulerAngles.y;
		Run("wait 1");
		// Expects an idle spin of 50 × 0.35 = 17.5 degrees of yaw over one second.
		Assert.Equal(yaw + 50 * 0.35f, camera.eulerAngles.y, 1);
		Run("touch 100 100 2 0");
		// The drag adds one more 0.35 step plus 7 degrees. After it the spin stays still through
		// 4.9 s and resumes by 5.1 s.
		Assert.Equal(yaw + 51 * 0.35f + 7f, camera.eulerAngles.y, 1);
		yaw = camera.eulerAngles.y;
		Run("wait 4.9");
		Assert.Equal(yaw, camera.eulerAngles.y, 1);
		Run("wait 0.2");
		Assert.True(camera.eulerAngles.y > yaw + 0.3f);
	}

	[Fact]
	public void GarageCameraHoldsItsDistanceAndPitchLimits()
	{
		Run("load garage");
		var camera = Find("camera").transform;
		// Twenty repeats of this two-touch gesture pin the camera distance at its 0.5 limit. The
		// second loop pins it at 1.5.
		for (int i = 0; i < 20; i++)
			Run("touch 100 100 -20 -20 200 200 20 20");
		Assert.Equal(0.5f, camera.position.magnitude, 3);
		for (int i = 0; i < 20; i++)
			Run("touch 100 100 0 0 " + (200 + i * 40) + " 200 40 0");
		Assert.Equal(1.5f, camera.position.magnitude, 3);
		// Vertical drags of 100 either way clamp the pitch at 80 and 10 degrees.
		Run("touch 100 100 0 -100");
		Assert.Equal(80f, camera.eulerAngles.x, 2);
		Run("touch 100 100 0 100");
		Assert.Equal(10f, camera.eulerAngles.x, 2);
	}

	[Fact]
	public void CoinsFlashWhenTheyChangeAndSurviveARestart()
	{
		Run("load race", "call game AddMoney 25");
		var coins = Find("coinsTxt").GetComponent<Text>();
		Assert.Equal("Coins: 25", coins.text);
		// A change turns the coins text's green channel to 0, and it is back to 1 just over a
		// second later.
		Assert.Equal(0f, coins.color.g);
		Run("wait 1.02");
		Assert.Equal(1f, coins.color.g);
		var copy = Path.GetTempFileName();
		File.Copy(PlayerPrefs.file, copy, true);
		// The balance is checked from a copy of the saved file, so the garage must read it from
		// the file's contents.
		PlayerPrefs.file = copy;
		Run("load garage");
		Assert.Equal("Coins: 25", TextOf("coinsTxt"));
	}

	[Fact]
	public void CoinsEditedByHandResetToZeroAndNoBalanceChecksNothing()
	{
		// Writes tab-separated "type, key, value" rows with money 9999 but a verify value for
		// "25". The mismatch resets money to 0 on load.
		File.WriteAllText(PlayerPrefs.file, "int\tmoney\t9999\nstring\t" + Utilities.moneyVerifyField + "\t" + Utilities.Md5Sum("25") + "\n");
		Run("load garage");
		Assert.Equal("Coins: 0", TextOf("coinsTxt"));
		Assert.Equal(0, PlayerPrefs.GetInt("money"));
		PlayerPrefs.file = Path.GetTempFileName();
		// With no money key, a leftover verify value is neither checked nor replaced, and no money
		// key is created.
		PlayerPrefs.SetString(Utilities.moneyVerifyField, "stale");
		Run("load garage");
		Assert.False(PlayerPrefs.HasKey("money"));
		Assert.Equal("stale", PlayerPrefs.GetString(Utilities.moneyVerifyField));
	}

	[Fact]
	public void RaceStartsWithTheSelectedCarAndCountsDown()
	{
		Run("load race");
		Assert.True(Shown("car0") && !Shown("car2"));
		PlayerPrefs.SetInt("SelectedCarIndex", 2);
		Run("load race", "wait 0.1");
		Assert.True(Shown("car2") && !Shown("car0") && !Shown("car1"));
		// Vector3.ToString prints two decimals, so positions are compared as text.
		Assert.Equal("(0.00, 0.00, 10.00)", Find("car2").transform.position.ToString());
		Assert.Equal(90f, Find("car2").transform.eulerAngles.y, 2);
		Assert.Equal("(0.00, 0.00, 10.00)", Find("arrow").transform.position.ToString());
		Assert.Equal("Time: 60.00", TextOf("timer"));
		Run("call game StartTimer", "wait 1");
		// The timer counts down only after StartTimer, from 60.00 to 59.00 after one second.
		Assert.Equal("Time: 59.00", TextOf("timer"));
		Assert.Equal("GO", TextOf("expandingMessage(Clone)"));
	}

	[Fact]
	public void CheckpointsPayAndShowTheCounter()
	{
		Run("load race", "call game StartTimer", "call game CheckpointTriggered 1/3", "wait 0.02");
		Assert.Equal("Coins: 10", TextOf("coinsTxt"));
		// A checkpoint in a running race pays 10 coins and spawns a "+10" floating clone.
		Assert.Equal("+10", TextOf("floatingMessage(Clone)"));
		Assert.Equal("1/3", TextOf("cpCounter"));
		Run("call game DisplayCpCounter 2/3");
		Assert.Equal("2/3", TextOf("cpCounter"));
		// SetCP only sets the counter text, so the 5 coins from AddMoney bring the balance to 15.
		Run("call game SetCP 3/3", "call game AddMoney 5");
		Assert.Equal("3/3", TextOf("cpCounter"));
		Assert.Equal("Coins: 15", TextOf("coinsTxt"));
	}

	[Fact]
	public void CheckpointsPayOnlyBetweenTheStartAndTheEnd()
	{
		// Before StartTimer a checkpoint pays nothing and the counter stays empty.
		Run("load race", "call game CheckpointTriggered 1/3");
		Assert.Equal("Coins: 0", TextOf("coinsTxt"));
		Assert.Equal("", TextOf("cpCounter"));
		// After the finish has paid 100, a later checkpoint pays nothing more.
		Run("call game StartTimer", "call game FinishLineTriggered 3/3", "call game CheckpointTriggered 1/3");
		Assert.Equal("Coins: 100", TextOf("coinsTxt"));
		Assert.Equal("3/3", TextOf("cpCounter"));
	}

	[Fact]
	public void FinishWinsPaysAndOffersNoRestart()
	{
		Run("load race", "call game StartTimer", "wait 1", "call game FinishLineTriggered 3/3", "wait 0.5");
		Assert.Equal("YOU WIN", TextOf("message"));
		Assert.Equal("Coins: 100", TextOf("coinsTxt"));
		Assert.Equal("+100", TextOf("floatingMessage(Clone)"));
		Assert.Equal(1, PlayerPrefs.GetInt("raceComplete"));
		Assert.False(Shown("menuBtn"));
		var time = TextOf("timer");
		Run("wait 0.6");
		// After the win the timer is frozen, and the menu button appears between 0.5 s and 1.1 s.
		Assert.Equal(time, TextOf("timer"));
		Assert.True(Shown("menuBtn") && !Shown("restartBtn"));
		// A second finish pays nothing.
		Run("call game FinishLineTriggered 3/3");
		Assert.Equal("Coins: 100", TextOf("coinsTxt"));
	}

	[Fact]
	public void TimeOutLosesAndOffersRestart()
	{
		Run("load race", "call game StartTimer", "wait 60.1");
		Assert.Equal("TIME IS OUT", TextOf("timer"));
		Assert.Equal("YOU LOSE", TextOf("message"));
		// The restart button is hidden at first and only shows a second later.
		Assert.False(Shown("restartBtn"));
		Run("wait 1");
		Assert.True(Shown("restartBtn") && Shown("menuBtn"));
	}

	[Fact]
	public void AWinIsNeverFollowedByATimeOut()
	{
		Run("load race", "call game StartTimer", "call game FinishLineTriggered 3/3", "wait 61");
		// An early finish freezes the timer at 60.00, so 61 s later it shows neither a countdown
		// nor a time-out.
		Assert.Equal("Time: 60.00", TextOf("timer"));
		Assert.Equal("YOU WIN", TextOf("message"));
		Assert.False(Shown("restartBtn"));
	}

	[Fact]
	public void PauseTogglesThePanelTimeAndAudioUntilTheRaceEnds()
	{
		Run("load race", "key Escape");
		Assert.True(Shown("pausePanel") && !Shown("hud") && !Shown("messagesPanel") && !Shown("controlsCommon"));
		// The time scale is checked as near zero rather than exactly zero.
		Assert.True(AudioListener.pause && Time.timeScale < 0.001f);
		Run("call game SetPause");
		Assert.True(!Shown("pausePanel") && Shown("hud") && !AudioListener.pause && Time.timeScale == 1f);
		// Once the race has ended, Escape no longer opens the pause panel.
		Run("call game StartTimer", "call game FinishLineTriggered 3/3", "key Escape");
		Assert.False(Shown("pausePanel"));
	}

	[Fact]
	public void RestartGoesThroughLoadingBackIntoTheRaceAndMenuLeaves()
	{
		Run("load race", "key Escape", "call game OnBtnRestart", "wait 0.02");
		Assert.Equal("loading", Scene);
		// Restart stores "race" as the level for the loading scene to pick up after its 5 s wait.
		Assert.Equal("race", PlayerPrefs.GetString("playerLevel"));
		Assert.True(Time.timeScale == 1f && !AudioListener.pause);
		Run("wait 5.1");
		Assert.Equal("race", Scene);
		Run("key Escape", "call game OnBtnMenu", "wait 0.02");
		Assert.Equal("menu", Scene);
		Assert.True(Time.timeScale == 1f && !AudioListener.pause);
	}

	[Fact]
	public void ResetPutsTheCarBackFacingThePointOrTheLookAtPoint()
	{
		Run("load race", "call game SetResetPoint checkpoint", "call game ResetCar");
		var car = Find("car0").transform;
		// A normal reset puts the car at y 1, one unit above where the free-ride reset further
		// down places it.
		Assert.Equal("(50.00, 1.00, 20.00)", car.position.ToString());
		Assert.Equal(135f, car.eulerAngles.y, 2);
		Run("call game SetLookAtPoint tower", "call game ResetCar");
		// After SetLookAtPoint, the car faces the tower rather than the point's own heading.
		Assert.Equal("(0.00, 0.00, 0.00)", car.eulerAngles.ToString());
		Find("game").GetComponent<GameController>().isFreeRide = true;
		Run("call game ResetCar");
		Assert.Equal("(50.00, 0.00, 20.00)", car.position.ToString());
	}

	[Fact]
	public void ControlTypeShowsItsSchemeAfterAOneFrameHide()
	{
		Run("load race", "call game SetControlType 1");
		Assert.True(Shown("controlsTilt") && !Shown("controlChooser"));
		Run("wait 0.02");
		// The tilt controls show at once, are hidden along with the hud for one 0.02 s step, and
		// come back on the next step.
		Assert.True(!Shown("hud") && !Shown("controlsTilt"));
		Run("wait 0.02");
		Assert.True(Shown("hud") && Shown("controlsTilt") && Shown("controlsCommon"));
		Run("call game SetControlType 2", "call game DisableWheel");
		Assert.False(Shown("controlsWheel"));
		// The config toggle shows and hides the three assist toggles, and the Set calls switch
		// each one on.
		Run("click configToggle");
		Assert.True(Shown("absToggle") && Shown("tcToggle") && Shown("espToggle"));
		Run("call game SetTC true", "call game SetABS true", "call game SetESP true");
		Assert.True(Find("tcToggle").GetComponent<Toggle>().isOn && Find("absToggle").GetComponent<Toggle>().isOn && Find("espToggle").GetComponent<Toggle>().isOn);
		Run("click configToggle");
		Assert.False(Shown("absToggle"));
	}

	[Fact]
	public void ControlTypeMinusOneShowsTheChooserAndOthersDoNothing()
	{
		// Type 0 shows the button controls. Type 7 changes nothing, while -1 brings back the
		// chooser.
		Run("load race", "call game SetControlType 0", "wait 0.1", "call game SetControlType 7", "wait 0.1");
		Assert.True(Shown("controlsButtons") && !Shown("controlChooser") && Shown("hud"));
		Run("call game SetControlType -1");
		Assert.True(Shown("controlChooser"));
	}

	[Fact]
	public void OnScreenInputSetsAndClearsItsFlags()
	{
		Run("load race");
		var input = Find("game").GetComponent<InputManager>();
		Run("call game Accelerate true", "call game Brake true", "call game LeftSteer true", "call game RightSteer true");
		Assert.True(input.useAccelerate && input.useBrake && input.useLeftSteer && input.useRightSteer);
		Run("call game Accelerate false", "call game Brake false", "call game LeftSteer false", "call game RightSteer false");
		Assert.False(input.useAccelerate || input.useBrake || input.useLeftSteer || input.useRightSteer);
	}

	[Fact]
	public void MessagesShowDriftGrowFadeAndGo()
	{
		Run("load race", "call game PlayerReward Nice drift", "wait 2.4");
		// The message is still shown at 2.4 s and gone by 2.6 s.
		Assert.True(Shown("message"));
		Assert.Equal("Nice drift", TextOf("message"));
		Run("wait 0.2");
		Assert.False(Shown("message"));
		Run("call game StartTimer", "call game CheckpointTriggered 1/3", "wait 0.5");
		var floating = Find("floatingMessage(Clone)");
		var expanding = Find("expandingMessage(Clone)");
		// At 0.5 s the floating text has risen to 50 at alpha 0.5, and the expanding text has a
		// scale of 51 at alpha 0.75.
		Assert.Equal(50f, floating.transform.localPosition.y, 0);
		Assert.Equal(0.5f, floating.GetComponent<Text>().color.a, 1);
		Assert.Equal(51f, expanding.transform.localScale.x, 0);
		Assert.Equal(0.75f, expanding.GetComponent<Text>().color.a, 1);
		Run("wait 1.6");
		// Unity's bool conversion treats destroyed objects as false, so both clones are gone by
		// 2.1 s.
		Assert.False(floating || expanding);
	}

	[Fact]
	public void TestModeTimerCountsUpFromTheLevelLoad()
	{
		Run("load race-test", "wait 1.98");
		// In the test scene the timer counts up from the level load and pads seconds to two
		// digits, so 1.98 s reads 02.00.
		Assert.Equal("Time: 02.00", TextOf("timer"));
	}
}
