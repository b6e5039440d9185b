/*
 * Coordinates the missions. Vehicles and terrain tiles show or hide the start button, and
 * StartMission enables the mission object that matches the last recorded vehicleType. The action
 * button is forwarded to that object by SendMessage. Missions report back through MissionComplete
 * or MissionFailed, which disable everything and show a status label for 2.1 seconds after a
 * delay. missionInProgress blocks the start button and makes repeated reports do nothing.
 */
using UnityEngine;
using System.Collections;

public class MissionController : MonoBehaviour {
	
	public GameObject btnStartMission;
	public GameObject btnAction;
	public GameObject lblMissionComplete;
	
	[Space(10)]
	public GameObject missionTaxi;
	public GameObject missionBus;
	public GameObject missionPolice;
	public GameObject missionCargo;
	public GameObject missionCar;
	public GameObject missionMoto;
	
	[Space(10)]
	public GameObject compass;
	public GameObject stopPlace;
	
	private bool missionInProgress;
	
	private VehicleType vehicleType;
	private Transform prevCar;
	private GameObject currentMission;
	
	
	void Awake () {
		// Starts with every mission, the compass, stopPlace and all mission buttons hidden.
		DisableCurMission ();
	}
	
	void DisableAllMissions () {
		missionTaxi.SetActive(false);
		missionBus.SetActive(false);
		missionPolice.SetActive(false);
		missionCargo.SetActive(false);
		missionCar.SetActive(false);
		missionMoto.SetActive(false);
	}
	void DisableMissionGui () {
		btnStartMission.SetActive(false);
		btnAction.SetActive(false);
		lblMissionComplete.SetActive(false);
	}

	void DisableCurMission () {
		missionInProgress = false;
		DisableAllMissions ();
		compass.SetActive (false);
		stopPlace.SetActive (false);
		DisableMissionGui ();
		currentMission = null;
	}
	
	
	/* CALLED BY TERRAIN TILE */
	public void ShowStartMission (bool show) {
		// Ignored during a mission; hiding the button also clears mission state, but vehicleType
		// is left as it was last set.
		if (!missionInProgress) {
			btnStartMission.SetActive(show);
			if (!show) DisableCurMission();
		}
	}
	
	/* CALLED BY AIVEHICLE */
	public void ShowStartMission (bool show, AIVehicle aIVehicle) {
		if (aIVehicle.vehicleType == VehicleType.Taxi || aIVehicle.vehicleType == VehicleType.Bus || 
		    aIVehicle.vehicleType == VehicleType.Police || aIVehicle.vehicleType == VehicleType.Cargo) {
			// A call from a different vehicle of the four accepted types deactivates the running
			// mission first; bus and cargo missions answer by reporting MissionFailed, and local
			// state is reset.
			if (aIVehicle.transform != prevCar) {
				prevCar = aIVehicle.transform;
				if (currentMission) {
					currentMission.SendMessage("Deactivate");
					DisableCurMission();
				}
			}
			
			if (!missionInProgress) {
				btnStartMission.SetActive(show);
				vehicleType = aIVehicle.vehicleType;
				if (!show) DisableCurMission();
			}
		}
	}
	
	
	public void StartMission () {
		missionInProgress = true;
		compass.SetActive (true);
		DisableMissionGui ();
		StopCoroutine("ShowMissionStatus");
		
		
		// For bus and cargo, enabling the object runs its OnEnable, which resets that mission.
		switch (vehicleType) {
			
			case VehicleType.Taxi: missionTaxi.SetActive(true); currentMission = missionTaxi; break;
			case VehicleType.Bus: missionBus.SetActive(true); currentMission = missionBus; break;
			case VehicleType.Police: missionPolice.SetActive(true); currentMission = missionPolice; break;
			case VehicleType.Cargo: missionCargo.SetActive(true); currentMission = missionCargo; break;
			case VehicleType.Car: missionCar.SetActive(true); currentMission = missionCar; break;
			case VehicleType.Moto: missionMoto.SetActive(true); currentMission = missionMoto; break;
		}
	}
	
	public void PlayerCarInPlace (Transform playerCar) {
		// Brakes the car briefly and offers the action button; PlayerOutOfPlace hides it again.
		playerCar.GetComponent<VehicleControl>().ShortBrake();
		btnAction.SetActive (true);
	}
	
	public void PlayerOutOfPlace () {
		btnAction.SetActive (false);
	}
	
	public void OnBtnAction () {
		
		switch (vehicleType) {
			
		case VehicleType.Taxi: missionTaxi.SendMessage("OnBtnAction"); break;
		case VehicleType.Bus: missionBus.SendMessage("OnBtnAction"); break;
		case VehicleType.Police: missionPolice.SendMessage("OnBtnAction"); break;
		case VehicleType.Cargo: missionCargo.SendMessage("OnBtnAction"); break;
		case VehicleType.Car: missionCar.SendMessage("OnBtnAction"); break;
		case VehicleType.Moto: missionMoto.SendMessage("OnBtnAction"); break;
		}
	}
	
	public void MissionComplete (float delay) {
		// The guard ignores a second report after shutdown; the delay comes from the mission, such
		// as 1.2 for cargo or the unloaded count for the bus.
		if (missionInProgress) {
			DisableCurMission();
			lblMissionComplete.GetComponent<UnityEngine.UI.Text>().text = "Mission Complete";
			// Started by name so an earlier status still pending can be stopped by name.
			StopCoroutine("ShowMissionStatus");
			StartCoroutine("ShowMissionStatus",delay);
		}
	}
	
	/// <summary>
	/// Example with delay 1.2: the label appears 1.2 s after the call and hides 2.1 s later, 3.3 s
	/// in all.
	/// </summary>
	IEnumerator ShowMissionStatus (float delay) {
		yield return new WaitForSeconds (delay);
		lblMissionComplete.SetActive (true);
		yield return new WaitForSeconds (2.1f);
		lblMissionComplete.SetActive (false);
	}
	
	public void MissionFailed () {
		if (missionInProgress) {
			DisableCurMission();
			lblMissionComplete.GetComponent<UnityEngine.UI.Text>().text = "Mission Failed";
			StopCoroutine("ShowMissionStatus");
			StartCoroutine("ShowMissionStatus",0.12f);
		}
	}
}
