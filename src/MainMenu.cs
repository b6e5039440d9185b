/*
 * Handles the main menu: it loads the game scene after five seconds behind a loading panel, opens
 * external pages, and stores a graphics quality choice in PlayerPrefs under "GraphicsQlty",
 * marking the chosen button green and the others white. Start restores that highlight from the
 * stored value. OnBtnPlay resets "Test" to 0, while OnBtnTest stores a number that GameController
 * reads when the game scene starts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
	public GameObject loadingGui;

	public GameObject optionsGui;

	public GameObject btnLowQlty;

	public GameObject btnNormalQlty;

	public GameObject btnHighQlty;

	private void Start()
	{
		loadingGui.SetActive(false);
		// An unsaved value defaults to Normal. The buttons below store the enum value as an int.
		GraphicsQlty graphicsQlty = (GraphicsQlty)PlayerPrefs.GetInt("GraphicsQlty", (int)GraphicsQlty.Normal);
		// A stored int matching no case leaves the button colors as set in the scene.
		switch (graphicsQlty)
		{
		case GraphicsQlty.Low:
			btnHighQlty.GetComponent<Image>().color = Color.white;
			btnNormalQlty.GetComponent<Image>().color = Color.white;
			btnLowQlty.GetComponent<Image>().color = Color.green;
			break;
		case GraphicsQlty.Normal:
			btnHighQlty.GetComponent<Image>().color = Color.white;
			btnNormalQlty.GetComponent<Image>().color = Color.green;
			btnLowQlty.GetComponent<Image>().color = Color.white;
			break;
		case GraphicsQlty.High:
			btnHighQlty.GetComponent<Image>().color = Color.green;
			btnNormalQlty.GetComponent<Image>().color = Color.white;
			btnLowQlty.GetComponent<Image>().color = Color.white;
			break;
		}
	}

	public void OnBtnPlay()
	{
		// Cleared so a number left by an earlier OnBtnTest does not apply its changes to a normal
		// game.
		PlayerPrefs.SetInt("Test", 0);
		loadingGui.SetActive(true);
		if (AdsManager.Instance)
		{
			AdsManager.Instance.ShowAds(Location.Loading);
		}
		StartCoroutine("LoadGameScene");
	}

	public void OnBtnVk()
	{
		Application.OpenURL(Constants.VK_LINK);
	}

	public void OnBtnFb()
	{
		Application.OpenURL(Constants.FB_LINK);
	}

	public void OnBtnMore()
	{
		// Without an ads manager this button does nothing.
		if (AdsManager.Instance)
		{
			AdsManager.Instance.ShowMoreGames();
		}
	}

	public void OnBtnRate()
	{
		Application.OpenURL(Constants.RATE_LINK);
	}

	public void OnBtnQuit()
	{
		Application.Quit();
	}

	public void OnBtnOptions()
	{
		optionsGui.SetActive(true);
	}

	public void OnBtnHighGraphicsQlty()
	{
		PlayerPrefs.SetInt("GraphicsQlty", (int)GraphicsQlty.High);
		btnHighQlty.GetComponent<Image>().color = Color.green;
		btnNormalQlty.GetComponent<Image>().color = Color.white;
		btnLowQlty.GetComponent<Image>().color = Color.white;
		// The panel stays open one second showing the new highlight, then closes.
		Invoke("CloseOptionsGui", 1f);
	}

	public void OnBtnNormalGraphicsQlty()
	{
		PlayerPrefs.SetInt("GraphicsQlty", (int)GraphicsQlty.Normal);
		btnHighQlty.GetComponent<Image>().color = Color.white;
		btnNormalQlty.GetComponent<Image>().color = Color.green;
		btnLowQlty.GetComponent<Image>().color = Color.white;
		Invoke("CloseOptionsGui", 1f);
	}

	public void OnBtnLowGraphicsQlty()
	{
		PlayerPrefs.SetInt("GraphicsQlty", (int)GraphicsQlty.Low);
		btnHighQlty.GetComponent<Image>().color = Color.white;
		btnNormalQlty.GetComponent<Image>().color = Color.white;
		btnLowQlty.GetComponent<Image>().color = Color.green;
		Invoke("CloseOptionsGui", 1f);
	}

	private void CloseOptionsGui()
	{
		optionsGui.SetActive(false);
	}

	private IEnumerator LoadGameScene()
	{
		// This delay uses scaled time, so it depends on Time.timeScale being normal in the menu.
		yield return new WaitForSeconds(5f);
		SceneManager.LoadScene(Constants.GAME_SCENE);
	}

	/// <summary>
	/// Unlike OnBtnPlay, no ad is shown on this path.
	/// </summary>
	public void OnBtnTest(int num)
	{
		PlayerPrefs.SetInt("Test", num);
		loadingGui.SetActive(true);
		StartCoroutine("LoadGameScene");
	}
}
