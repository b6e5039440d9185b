/*
 * Checks the main menu by calling its button handlers, directly or by name through SendMessage,
 * then reading the quality buttons' colors, prefs, the log and the host's scene and quit flag.
 * Each test starts from Fresh and a newly loaded Menu scene.
 */
using Engine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class MenuTests
{
	/// <summary>
	/// Colors in low, normal, high order, so a quality number indexes its own button.
	/// </summary>
	private static Color[] Highlights() => new[] { Get<Image>("btnLowQlty").color, Get<Image>("btnNormalQlty").color, Get<Image>("btnHighQlty").color };

	[Fact]
	public void OpeningHighlightsSavedQualityOrNormal()
	{
		Fresh();
		Load("Menu");
		// With nothing saved, Normal is the one highlighted.
		Assert.Equal(new[] { Color.white, Color.green, Color.white }, Highlights());
		PlayerPrefs.SetInt("GraphicsQlty", 2);
		Load("Menu");
		Assert.Equal(new[] { Color.white, Color.white, Color.green }, Highlights());
	}

	[Fact]
	public void PlayClearsTestModeShowsLoadingAndAdThenLoadsLevelAfterFiveSeconds()
	{
		Fresh();
		PlayerPrefs.SetInt("Test", 3);
		Load("Menu");
		Assert.False(Obj("loadingGui").activeSelf);

		Get<MainMenu>("MainMenu").OnBtnPlay();

		// The -1 default makes this fail if the key were deleted rather than set to 0.
		Assert.Equal(0, PlayerPrefs.GetInt("Test", -1));
		Assert.True(Obj("loadingGui").activeSelf);
		Assert.Contains("ad Loading", Host.log);
		Host.Run(4.9f);
		Assert.Equal("Menu", Host.scene);
		Host.Run(0.2f);
		Assert.Equal("Level05", Host.scene);
	}

	[Theory]
	[InlineData("OnBtnLowGraphicsQlty", 0)]
	[InlineData("OnBtnNormalGraphicsQlty", 1)]
	[InlineData("OnBtnHighGraphicsQlty", 2)]
	public void QualityButtonStoresHighlightsClosesOptionsAndShowsOnReopening(string button, int quality)
	{
		Fresh();
		Load("Menu");
		Obj("MainMenu").SendMessage("OnBtnOptions");
		Assert.True(Obj("optionsGui").activeSelf);

		Obj("MainMenu").SendMessage(button);

		Assert.Equal(quality, PlayerPrefs.GetInt("GraphicsQlty", -1));
		Color[] expected = { Color.white, Color.white, Color.white };
		// For quality 1 this gives white, green, white.
		expected[quality] = Color.green;
		Assert.Equal(expected, Highlights());
		// The options panel closes between 0.9 and 1.1 s after the choice.
		Host.Run(0.9f);
		Assert.True(Obj("optionsGui").activeSelf);
		Host.Run(0.2f);
		Assert.False(Obj("optionsGui").activeSelf);
		Load("Menu");
		Assert.Equal(expected, Highlights());
	}

	[Fact]
	public void LinksOpenAndMoreAsksForMoreGames()
	{
		Fresh();
		Load("Menu");
		foreach (string button in new[] { "OnBtnVk", "OnBtnFb", "OnBtnRate", "OnBtnMore" })
			Obj("MainMenu").SendMessage(button);
		// Load cleared the log, so it holds exactly these four lines in this order.
		Assert.Equal(new[] { "open " + Constants.VK_LINK, "open " + Constants.FB_LINK, "open " + Constants.RATE_LINK, "more games" }, Host.log);
	}

	[Fact]
	public void QuitEndsTheProgram()
	{
		Fresh();
		Load("Menu");
		Get<MainMenu>("MainMenu").OnBtnQuit();
		Assert.True(Host.quit);
	}

	[Fact]
	public void TestButtonStoresModeAndLoadsLevelWithoutAd()
	{
		Fresh();
		Load("Menu");
		Get<MainMenu>("MainMenu").OnBtnTest(4);
		Assert.Equal(4, PlayerPrefs.GetInt("Test"));
		Assert.True(Obj("loadingGui").activeSelf);
		Host.Run(5.1f);
		Assert.Equal("Level05", Host.scene);
		// Test mode loads the level after the same delay but writes no ad line.
		Assert.DoesNotContain("ad Loading", Host.log);
	}
}
