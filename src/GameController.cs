/*
 * Runs the in-game session: it swaps the on-foot and vehicle control sets, pauses by freezing time
 * and audio, keeps the coin balance in PlayerPrefs under "Money" mirrored to a label, and loads
 * scenes after a fixed delay behind a loading panel and ad. A static instance set in Awake and the
 * static driving flag expose state to other scripts. A three-second cooldown, counted down in
 * Update, gates the driving flag changes. Start applies the "Test" preference that the menu writes
 * before loading this scene.
 */
using System.Collections;
using Opsive.ThirdPersonController.Abilities;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
	public static GameController instance;

	public GameObject pausePanel;

	public GameObject loadingGui;

	public GameObject gunShopGui;

	public GameObject wearShopGui;

	public GameObject[] personControl;

	public GameObject[] carControl;

	public Text money;

	private bool isPause;

	public static bool driving;

	public GameObject getInVehicleBtn;

	public GameObject getOutVehicleBtn;

	/// <summary>
	/// Seconds left of the enter/exit cooldown; zero means GetInVehicle and GetOutVehicle may
	/// change the driving flag.
	/// </summary>
	private float drivingTimer;

	public int rewardCoins = 100;

	public void GetInVehicle()
	{
		// The exact zero test holds because MoveTowards in Update stops exactly on 0, e.g. 0.02
		// left with a 0.03 step gives 0.
		if (drivingTimer == 0f)
		{
			driving = true;
			drivingTimer = 3f;
		}
	}

	public void GetOutVehicle()
	{
		if (drivingTimer == 0f)
		{
			driving = false;
			drivingTimer = 3f;
		}
		// The control swap and canStopDrive run even when the cooldown blocked the flag change.
		ShowPersonControl();
		Object.FindObjectOfType<DriveVehicleAbility>().canStopDrive = true;
	}

	public void ShowCarControl()
	{
		Debug.Log("ShowCarControl");
		foreach (GameObject control in personControl)
		{
			control.SetActive(false);
		}
		foreach (GameObject control in carControl)
		{
			control.SetActive(true);
		}
	}

	public void ShowPersonControl()
	{
		Debug.Log("ShowPersonControl");
		foreach (GameObject control in personControl)
		{
			control.SetActive(true);
		}
		foreach (GameObject control in carControl)
		{
			control.SetActive(false);
		}
	}

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		getInVehicleBtn.SetActive(false);
		getOutVehicleBtn.SetActive(false);
		AudioListener.pause = false;
		Invoke("ShowPersonControl", Time.deltaTime);
		// 50 is the first-run balance, matching the default in AddMoney.
		money.text = "$ " + PlayerPrefs.GetInt("Money", 50);
		Test(PlayerPrefs.GetInt("Test", 0));
	}

	private void Update()
	{
		if (drivingTimer != 0f)
		{
			drivingTimer = Mathf.MoveTowards(drivingTimer, 0f, Time.deltaTime);
		}
		// Escape closes the gun shop first, then the wear shop, and only toggles pause when
		// neither is open.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (gunShopGui.activeSelf)
			{
				gunShopGui.SetActive(false);
			}
			else if (wearShopGui.activeSelf)
			{
				wearShopGui.SetActive(false);
			}
			else
			{
				SetPause();
			}
		}
	}

	public void OnBtnRestart()
	{
		// Time scale is restored before loading because WaitForSeconds in LoadScene counts scaled
		// time and would barely advance at FREEZE_TIME.
		Time.timeScale = 1f;
		AudioListener.pause = false;
		loadingGui.SetActive(true);
		if (AdsManager.Instance)
		{
			AdsManager.Instance.ShowAds(Location.Loading);
		}
		StartCoroutine("LoadScene", Constants.GAME_SCENE);
	}

	public void OnBtnMenu()
	{
		Time.timeScale = 1f;
		AudioListener.pause = false;
		loadingGui.SetActive(true);
		if (AdsManager.Instance)
		{
			AdsManager.Instance.ShowAds(Location.Loading);
		}
		StartCoroutine("LoadScene", Constants.MENU_SCENE);
	}

	public void OnBtnContinue()
	{
		SetPause();
	}

	private IEnumerator LoadScene(string sceneName)
	{
		yield return new WaitForSeconds(5f);
		Application.LoadLevel(sceneName);
	}

	public void SetPause()
	{
		// Each call flips the state, so the same method both pauses and resumes.
		isPause = !isPause;
		AudioListener.pause = isPause;
		pausePanel.SetActive(isPause);
		Time.timeScale = isPause ? Constants.FREEZE_TIME : 1f;
	}

	public void AddMoney(int _money)
	{
		// The stored balance, not the label, is the source; e.g. 50 stored plus a reward of 100
		// saves and shows "$ 150".
		int balance = PlayerPrefs.GetInt("Money", 50);
		balance += _money;
		PlayerPrefs.SetInt("Money", balance);
		money.text = "$ " + balance;
	}

	public void AddRandomMoney()
	{
		// The integer overload excludes the upper bound, so 5 to 14 coins are added.
		AddMoney(Random.Range(5, 15));
	}

	public void ShowGunShop()
	{
		gunShopGui.SetActive(true);
	}

	public void FreeCoinsReward()
	{
		AddMoney(rewardCoins);
	}

	public void ShowWearShop()
	{
		wearShopGui.SetActive(true);
	}

	/// <summary>
	/// Applies one change chosen by the stored number: 1 disables environment, 2 disables AI, 3 to
	/// 6 set the camera far clip to 100, 150, 200 or 250; 0 and any other value change nothing.
	/// </summary>
	private void Test(int num)
	{
		switch (num)
		{
		case 1:
			Object.FindObjectOfType<Options>().DisableAllEnvironment();
			break;
		case 2:
			Object.FindObjectOfType<CreateAI>().DisableAllAI();
			break;
		case 3:
			GameObject.FindGameObjectWithTag(Constants.CAMERA_TAG).GetComponent<Camera>().farClipPlane = 100f;
			break;
		case 4:
			GameObject.FindGameObjectWithTag(Constants.CAMERA_TAG).GetComponent<Camera>().farClipPlane = 150f;
			break;
		case 5:
			GameObject.FindGameObjectWithTag(Constants.CAMERA_TAG).GetComponent<Camera>().farClipPlane = 200f;
			break;
		case 6:
			GameObject.FindGameObjectWithTag(Constants.CAMERA_TAG).GetComponent<Camera>().farClipPlane = 250f;
			break;
		}
	}
}
