/*
 * Runs a bus pick-up mission on each enable: it clears its counter and list, marks a random
 * pick-up spot with stopPlace and spawns a random child at passengerGetPoint. Each action press
 * boards the waiting child. After passengersInMission boardings, stopPlace moves to
 * passengerSetPoint, and the next press unloads every boarded child and reports MissionComplete to
 * the parent. Deactivate unloads them and reports MissionFailed instead.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

public class MissionBus : MonoBehaviour {
	
	public Transform containerCarGetPoints;
	public Transform passengerGetPoint;
	public Transform passengerSetPoint;
	public GameObject stopPlace;
	public GameObject[] childPrefabs;
	public int passengersInMission;
	
	public GameObject passenger;
	public List<GameObject> passengers = new List<GameObject>();
	private Transform playerCar;
	private Transform carGetPoint;
	private Vector3 carGetPos;
	private List<Transform> carGetPoints = new List<Transform>();
	
	private int passengersCount;
	
	
	void OnEnable () {
		Reset ();
	}
	
	void Reset () {
		passengersCount = 0;
		
		// Filled from the container's children only once, then reused on later enables.
		if (carGetPoints.Count == 0) {
			foreach (Transform t in containerCarGetPoints) {
				carGetPoints.Add (t);
			}
		}
		
		// A new mission deals with its own passengers only.
		passengers.Clear();
		GetCarGetPos ();
		InitPassenger ();
	}
	
	void InitPassenger () {
		// Spawns only when AIContoller.manager tests true; its NavMeshAgent and DestroyGameObject
		// are disabled so the child waits in place at passengerGetPoint.
		if (AIContoller.manager) {
			passenger = Instantiate(childPrefabs[Random.Range(0,childPrefabs.Length)], Vector3.zero, Quaternion.identity);
			passenger.transform.position = passengerGetPoint.position;
			passenger.transform.rotation = passengerGetPoint.rotation;
			passenger.GetComponent<NavMeshAgent>().enabled = false;
			passenger.GetComponent<DestroyGameObject>().enabled = false;
			passengers.Add(passenger);
		}
	}
	
	void Start () {
		// OnEnable runs before Start, so this spawns only if no passenger exists yet.
		if (!passenger) {
			InitPassenger();
		}
	}

	public void OnBtnAction () {
		if (passengersCount < passengersInMission) {
			passengersCount++;
			Passenger p = passenger.AddComponent<Passenger>();
			p.child = true;
			playerCar = GameObject.FindGameObjectWithTag(Constants.CAMERA_TAG).GetComponent<VehicleCamera>().target;
			playerCar.GetComponent<VehicleControl>().LongBrake();
			
			// Example with passengersInMission 3: presses one and two each spawn a new child at a
			// fresh spot, press three sends stopPlace to the drop-off, and press four unloads.
			if (passengersCount < passengersInMission) {
				GetCarGetPos();
				InitPassenger();
			} else {
				stopPlace.transform.position = passengerSetPoint.position;
				stopPlace.transform.rotation = passengerSetPoint.rotation;
				stopPlace.SetActive(true);
			}
		}
		else {
			// i counts the unloaded children, giving each its own index, and is sent as
			// MissionComplete's value; with three boarded it ends at 3.
			int i = 0;
			foreach (GameObject p in passengers) {
				if (p.GetComponent<Passenger>()) {
					p.GetComponent<Passenger>().GetOutCar(i++);
					p.GetComponent<DestroyGameObject>().enabled = true;
				}
			}
			
			transform.parent.SendMessage("MissionComplete",i);
			playerCar.GetComponent<VehicleControl>().LongBrake();
		}
	}
	
	void Deactivate () { // called by external, for example, when player entered the car mission on police / ambulance / etc
		if (passengersCount > 0) {
			passengersCount = 0;
			int i = 0;
			foreach (GameObject p in passengers) {
				// Only those picked up carry a Passenger component; the one still waiting is skipped.
				if (!p.GetComponent<Passenger>()) continue;
				p.GetComponent<Passenger>().child = false;
				p.GetComponent<Passenger>().GetOutCar(i++);
				p.GetComponent<DestroyGameObject>().enabled = true;
			}
			transform.parent.SendMessage("MissionFailed");
		} else {
			// Nobody has boarded, so only the waiting child is released, undoing what
			// InitPassenger disabled.
			transform.parent.SendMessage("MissionFailed");
			passenger.GetComponent<DestroyGameObject>().enabled = true;
			passenger.GetComponent<NavMeshAgent>().enabled = true;
			Destroy(passenger.GetComponent<Passenger>());
		}
		passenger = null;
	}
	
	/// <summary>
	/// Needs at least one entry in carGetPoints; x and z are drawn inside the chosen point's
	/// collider bounds, while y keeps the point's own height.
	/// </summary>
	void GetCarGetPos () {
		carGetPoint = carGetPoints[Random.Range(0,carGetPoints.Count)];
		carGetPos = new Vector3(Random.Range(carGetPoint.GetComponent<Collider>().bounds.min.x, carGetPoint.GetComponent<Collider>().bounds.max.x), carGetPoint.position.y, Random.Range(carGetPoint.GetComponent<Collider>().bounds.min.z, carGetPoint.GetComponent<Collider>().bounds.max.z));
		
		stopPlace.transform.position = carGetPos;
		stopPlace.transform.rotation = carGetPoint.rotation;
		stopPlace.SetActive(true);
	}
}
