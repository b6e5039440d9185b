// Stand-ins for the bought asset scripts that the game calls: a third-person controller (DriveVehicleAbility),
// a standard character (ThirdPersonCharacter), ads (AdsManager), and a traffic and missions kit (AIContoller,
// CreateAI, AIVehicle, VehicleControl, VehicleCamera, CarComponents, BikeComponents, Passenger,
// DestroyGameObject, GameUI). The called members only, doing the plain work their callers expect.
using System;
using System.Collections.Generic;
using Engine;
using UnityEngine;
using UnityEngine.AI;

namespace Opsive.ThirdPersonController.Abilities
{
	public class DriveVehicleAbility : MonoBehaviour
	{
		public bool canStopDrive;
	}
}

public class ThirdPersonCharacter : MonoBehaviour
{
	/// <summary>
	/// Moves by the velocity for this frame.
	/// </summary>
	public void Move(Vector3 move) => transform.position += move * Time.deltaTime;
}

public enum Location
{
	Loading
}

public class AdsManager : MonoBehaviour
{
	public static AdsManager Instance;

	private void Awake() => Instance = this;

	public void ShowAds(Location location) => Host.Print("ad " + location);

	public void ShowMoreGames() => Host.Print("more games");
}

public class AIContoller : MonoBehaviour
{
	public static AIContoller manager;
	/// <summary>
	/// The pools that pedestrians and traffic go back to.
	/// </summary>
	public List<GameObject> availableHumansList = new List<GameObject>();
	public List<GameObject> availableVehiclesList = new List<GameObject>();

	private void Awake() => manager = this;
}

public class CreateAI : MonoBehaviour
{
	/// <summary>
	/// Turns off the AI traffic and the pedestrians.
	/// </summary>
	public void DisableAllAI()
	{
		foreach (AIVehicle vehicle in FindObjectsOfType<AIVehicle>())
			if (vehicle.vehicleStatus == VehicleStatus.AI)
				vehicle.gameObject.SetActive(false);
		foreach (GameObject human in GameObject.FindGameObjectsWithTag("Human"))
			human.SetActive(false);
	}
}

public enum VehicleType
{
	Taxi,
	Bus,
	Police,
	Cargo,
	Car,
	Moto
}

public enum VehicleStatus
{
	AI,
	Player
}

public class AIVehicle : MonoBehaviour
{
	public VehicleType vehicleType;
	public VehicleStatus vehicleStatus;
	public bool AIActive = true;
}

public class VehicleControl : MonoBehaviour
{
	public void ShortBrake() => GetComponent<Rigidbody>().velocity = Vector3.zero;

	public void LongBrake() => GetComponent<Rigidbody>().velocity = Vector3.zero;
}

public class VehicleCamera : MonoBehaviour
{
	public Transform target;
}

public class CarComponents : MonoBehaviour
{
	public GameObject driver;

	public void RestoreDriver() => driver.SetActive(true);
}

public class BikeComponents : MonoBehaviour
{
	public GameObject driver;

	public void RestoreDriver() => driver.SetActive(true);
}

public class Passenger : MonoBehaviour
{
	public bool child;

	/// <summary>
	/// Leaves the vehicle, order-th of those getting out, and walks on.
	/// </summary>
	public void GetOutCar(int order) => GetComponent<NavMeshAgent>().enabled = true;
}

public class DestroyGameObject : MonoBehaviour
{
}

public class GameUI : MonoBehaviour
{
	public MapUI mapUI = new MapUI();

	[Serializable]
	public class MapUI
	{
		public Transform mapPlane;
	}
}
