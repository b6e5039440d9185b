/*
 * Runs a cargo delivery mission. Each enable picks a random pick-up spot, shown with stopPlace,
 * and a drop-off spot, each drawn inside a child collider of its container, and spawns random
 * cargo at passengerGetPoint. The first action press hides the cargo and moves stopPlace to the
 * drop-off. The second press reports MissionComplete and puts the cargo back at passengerGetPoint.
 * Deactivate reports MissionFailed and destroys the cargo.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionCargo : MonoBehaviour {
	
	public Transform containerCarGetPoints;
	public Transform containerCarSetPoints;
	public Transform passengerGetPoint;
	public GameObject stopPlace;
	public GameObject[] cargoPrefabs;
	
	private bool cargoTaked = false;
	
	public GameObject cargo;
	private Transform playerCar;
	private Transform carGetPoint;
	private Transform carSetPoint;
	private Vector3 carGetPos;
	private Vector3 carSetPos;
	private List<Transform> carGetPoints = new List<Transform>();
	private List<Transform> carSetPoints = new List<Transform>();
	

	void OnEnable () {
		Reset ();
	}
	
	void Reset () {
		cargoTaked = false;
		
		// Both point lists are filled from their containers only once and reused on later enables.
		if (carGetPoints.Count == 0) {
			foreach (Transform t in containerCarGetPoints) {
				carGetPoints.Add (t);
			}
		}
		if (carSetPoints.Count == 0) {
			foreach (Transform t in containerCarSetPoints) {
				carSetPoints.Add (t);
			}
		}
		
		GetCarGetPos ();
		// The drop-off is only computed here; stopPlace is moved to it on the first press.
		GetCarSetPos ();
		InitCargo ();
	}
	
	void InitCargo () {
		cargo = Instantiate(cargoPrefabs[Random.Range(0,cargoPrefabs.Length)], Vector3.zero, Quaternion.identity);
		cargo.transform.position = passengerGetPoint.position;
		cargo.transform.rotation = passengerGetPoint.rotation;
	}
	
	void GetCarGetPos () {
		carGetPoint = carGetPoints[Random.Range(0,carGetPoints.Count)];
		carGetPos = new Vector3(Random.Range(carGetPoint.GetComponent<Collider>().bounds.min.x, carGetPoint.GetComponent<Collider>().bounds.max.x), carGetPoint.position.y, Random.Range(carGetPoint.GetComponent<Collider>().bounds.min.z, carGetPoint.GetComponent<Collider>().bounds.max.z));
		
		stopPlace.transform.position = carGetPos;
		stopPlace.transform.rotation = carGetPoint.rotation;
		stopPlace.SetActive(true);
	}
	void GetCarSetPos () {
		carSetPoint = carSetPoints[Random.Range(0,carSetPoints.Count)];
		carSetPos = new Vector3(Random.Range(carSetPoint.GetComponent<Collider>().bounds.min.x, carSetPoint.GetComponent<Collider>().bounds.max.x), carSetPoint.position.y, Random.Range(carSetPoint.GetComponent<Collider>().bounds.min.z, carSetPoint.GetComponent<Collider>().bounds.max.z));
	}
	
	/// <summary>
	/// OnEnable runs before Start, so this spawns only if no cargo exists yet.
	/// </summary>
	void Start () {
		if (!cargo) {
			InitCargo();
		}
	}

	public void OnBtnAction () {
		if (!cargoTaked) {
			cargoTaked = true;
			stopPlace.transform.position = carSetPos;
			stopPlace.transform.rotation = carSetPoint.rotation;
			stopPlace.SetActive(true);
			cargo.SetActive(false);
		} else {
			cargoTaked = false;
			// 1.2f is passed as the delay before the completion label appears; the drop-off spot
			// is kept for the next run rather than drawn again.
			transform.parent.SendMessage("MissionComplete",1.2f);
			
			cargo.SetActive(true);
			cargo.transform.position = passengerGetPoint.position;
			cargo.transform.rotation = passengerGetPoint.rotation;
		}
	}
	
	void Deactivate () { // called by external, for example, when player entered the car mission on police / ambulance / etc
		// Both branches fail the mission and destroy the cargo; they differ only in clearing the
		// taken flag.
		if (cargoTaked) {
			cargoTaked = false;
			transform.parent.SendMessage("MissionFailed");
			Destroy(cargo);
		} else {
			transform.parent.SendMessage("MissionFailed");
			Destroy(cargo);
		}
		cargo = null;
	}
}
