/*
 * Drives the loaded level through GameController and checks the scene's objects, prefs, time
 * scale, sound and log after each step. Every test first calls Fresh so no saved money, quality or
 * test mode carries over, then loads Level05. Timers are checked by running just short of a delay
 * and then just past it. Most loads go through Play.Load, which clears the log and runs the first
 * frame.
 */
using Engine;
using Opsive.ThirdPersonController.Abilities;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class LevelTests
{
	/// <summary>
	/// Looked up again on each use rather than cached, so it always comes from the current
	/// Host.objects.
	/// </summary>
	private static GameController Game => Get<GameController>("GameController");

	private static float FarClip => Get<Camera>("MainCamera").farClipPlane;

	[Theory]
	[InlineData(0, 250f, "Low", false)]
	[InlineData(1, 300f, "Normal", false)]
	[InlineData(2, 300f, "High", true)]
	public void LevelAppliesSavedQuality(int quality, float farClip, string name, bool high)
	{
		Fresh();
		PlayerPrefs.SetInt("GraphicsQlty", quality);
		// Host.Load rather than Play.Load, so the log keeps the analytics line written while
		// loading and no frame runs before the checks.
		Host.Load("Level05");
		// For quality 2 the low-quality objects are off and the high ones on; for 0 and 1 it is
		// the reverse.
		Assert.True(Obj("lowQlty1").activeSelf != high && Obj("lowQlty2").activeSelf != high);
		Assert.True(Obj("highQlty1").activeSelf == high && Obj("highQlty2").activeSelf == high);
		Assert.Equal(farClip, FarClip);
		Assert.Equal(quality, QualitySettings.GetQualityLevel());
		Assert.Contains($"analytics: Level Loaded with {name} Graphics", Host.log);
	}

	[Fact]
	public void LevelStartShowsBalanceHidesVehicleButtonsAndShowsPersonControls()
	{
		Fresh();
		Load("Level05");
		// A fresh run starts with a balance of 50, shown as "$ 50".
		Assert.Equal("$ 50", Get<Text>("money").text);
		Assert.False(Obj("getInVehicleBtn").activeSelf || Obj("getOutVehicleBtn").activeSelf);
		// The control panels are checked only after a second frame, since Load has already run the
		// first.
		Host.Frame();
		Assert.True(Obj("personControl1").activeSelf && Obj("personControl2").activeSelf);
		Assert.False(Obj("carControl1").activeSelf || Obj("carControl2").activeSelf);
	}

	[Fact]
	public void TestModesTurnOffEnvironmentOrAI()
	{
		Fresh();
		PlayerPrefs.SetInt("Test", 1);
		Load("Level05");
		Assert.False(Obj("environment1").activeSelf || Obj("environment2").activeSelf);
		Assert.True(Obj("Taxi").activeSelf);
		// Prefs are not cleared between the two loads, so only the test mode changes.
		PlayerPrefs.SetInt("Test", 2);
		Load("Level05");
		// Test mode 2 turns off every AI vehicle and the pedestrian but leaves the environment on.
		Assert.DoesNotContain(new[] { "Taxi", "Bus", "Police", "Cargo", "Moto", "Pedestrian" }, name => Obj(name).activeSelf);
		Assert.True(Obj("environment1").activeSelf);
	}

	[Theory]
	[InlineData(3, 100f)]
	[InlineData(4, 150f)]
	[InlineData(5, 200f)]
	[InlineData(6, 250f)]
	[InlineData(0, 300f)]
	public void TestModesSetFarClip(int mode, float farClip)
	{
		// Each mode from 3 to 6 adds 50 to the far clip, from 100 up to 250; mode 0 leaves it at
		// 300.
		Fresh();
		PlayerPrefs.SetInt("Test", mode);
		Load("Level05");
		Assert.Equal(farClip, FarClip);
	}

	/// <summary>
	/// The three signs of pause must agree: the panel, the audio pause and the time scale, which is
	/// FREEZE_TIME when paused and 1 otherwise.
	/// </summary>
	private static void AssertPaused(bool paused)
	{
		Assert.Equal(paused, Obj("pausePanel").activeSelf);
		Assert.Equal(paused, AudioListener.pause);
		Assert.Equal(paused ? Constants.FREEZE_TIME : 1f, Time.timeScale);
	}

	[Fact]
	public void EscapeOrContinueTogglesPause()
	{
		Fresh();
		Load("Level05");
		Host.Press(KeyCode.Escape);
		Host.Frame();
		AssertPaused(true);
		Game.OnBtnContinue();
		AssertPaused(false);
		// Continue also toggles when not paused, so this call pauses and the Escape that follows
		// unpauses again.
		Game.OnBtnContinue();
		Host.Press(KeyCode.Escape);
		Host.Frame();
		AssertPaused(false);
	}

	[Fact]
	public void EscapeClosesGunShopThenWearShopThenPauses()
	{
		Fresh();
		Load("Level05");
		Game.ShowGunShop();
		Game.ShowWearShop();
		Assert.True(Obj("gunShopGui").activeSelf && Obj("wearShopGui").activeSelf);
		// Escape closes one layer per frame: the gun shop first, then the wear shop, and only with
		// both closed does it pause.
		Host.Press(KeyCode.Escape);
		Host.Frame();
		Assert.False(Obj("gunShopGui").activeSelf);
		Assert.True(Obj("wearShopGui").activeSelf);
		AssertPaused(false);
		Host.Press(KeyCode.Escape);
		Host.Frame();
		Assert.False(Obj("wearShopGui").activeSelf);
		AssertPaused(false);
		Host.Press(KeyCode.Escape);
		Host.Frame();
		AssertPaused(true);
	}

	[Fact]
	public void MoneyAddsToSavedBalanceAndStaysAfterReload()
	{
		Fresh();
		Load("Level05");
		Game.AddMoney(25);
		Assert.Equal("$ 75", Get<Text>("money").text);
		// 75 plus the reward gives 175, so the reward is 100.
		Game.FreeCoinsReward();
		Assert.Equal(175, PlayerPrefs.GetInt("Money"));
		for (int i = 0; i < 50; i++)
		{
			int before = PlayerPrefs.GetInt("Money");
			Game.AddRandomMoney();
			// Each random reward adds between 5 and 14, both bounds included.
			Assert.InRange(PlayerPrefs.GetInt("Money") - before, 5, 14);
		}
		int balance = PlayerPrefs.GetInt("Money");
		Load("Level05");
		Assert.Equal("$ " + balance, Get<Text>("money").text);
	}

	[Fact]
	public void DrivingTogglesOnlyAfterCooldown()
	{
		Fresh();
		Load("Level05");
		Game.GetInVehicle();
		Assert.True(GameController.driving);
		Game.GetOutVehicle();
		Assert.True(GameController.driving);
		// The cooldown lies between 2.9 and 3.1 seconds: at 2.9 s the exit is still refused, at
		// 3.1 s it goes through.
		Host.Run(2.9f);
		Game.GetOutVehicle();
		Assert.True(GameController.driving);
		Host.Run(0.2f);
		Game.GetOutVehicle();
		Assert.False(GameController.driving);
		// Getting back in right after getting out is refused, since the exit starts the cooldown
		// again.
		Game.GetInVehicle();
		Assert.False(GameController.driving);
	}

	[Fact]
	public void GetOutShowsPersonControlsAndLetsPlayerStopDrivingAndControlsSwap()
	{
		Fresh();
		Load("Level05");
		Game.GetInVehicle();
		Game.ShowCarControl();
		Assert.True(Obj("carControl1").activeSelf && Obj("carControl2").activeSelf);
		Assert.False(Obj("personControl1").activeSelf || Obj("personControl2").activeSelf);
		Game.GetOutVehicle();
		Assert.True(Obj("personControl1").activeSelf && Obj("personControl2").activeSelf);
		Assert.False(Obj("carControl1").activeSelf || Obj("carControl2").activeSelf);
		Assert.True(Get<DriveVehicleAbility>("Player").canStopDrive);
	}

	[Theory]
	[InlineData("OnBtnRestart", "Level05")]
	[InlineData("OnBtnMenu", "Menu")]
	public void RestartAndMenuUnpauseShowLoadingAndAdThenLoad(string button, string scene)
	{
		Fresh();
		Load("Level05");
		Game.SetPause();
		// SendMessage calls the handler by name, so one test covers both buttons.
		Obj("GameController").SendMessage(button);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AudioListener.pause);
		Assert.True(Obj("loadingGui").activeSelf);
		Assert.Contains("ad Loading", Host.log);
		// The scene switches between 4.9 and 5.1 s; for Restart the target is also Level05, so
		// only the menu case tells the two apart.
		Host.Run(4.9f);
		Assert.Equal("Level05", Host.scene);
		Host.Run(0.2f);
		Assert.Equal(scene, Host.scene);
	}
}
