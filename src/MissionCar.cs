/*
 * Declares a component whose Start and Update are empty, so it adds no behaviour.
 */
using UnityEngine;

public class MissionCar : MonoBehaviour {
	
	void Start () {
		
	}

	void Update () {
	
	}
}
