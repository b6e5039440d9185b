using Engine;
using UnityEngine;
using Xunit;
using static Play;

public class MenuTests
{
	[Fact]
	public void PlayClearsTestModeShowsLoadingAndAdThenLoadsLevelAfterFiveSeconds()
	{
		Fresh();
		PlayerPrefs.SetInt("Test", 3);
		Load("Menu");
		Assert.False(Obj("loadingGui").activeSelf);

		Get<MainMenu>("MainMenu").OnBtnPlay();

		Assert.Equal(0, PlayerPrefs.GetInt("Test", -1));
		Assert.True(Obj("loadingGui").activeSelf);
		Assert.Contains("ad Loading", Host.log);
		Host.Run(4.9f);
		Assert.Equal("Menu", Host.scene);
		Host.Run(0.2f);
		Assert.Equal("Level05", Host.scene);
	}
}
