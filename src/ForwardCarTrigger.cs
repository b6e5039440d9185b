/*
 * Keeps a public flag that is true while a collider whose root object is tagged as player or
 * vehicle touches this trigger.
 */
using UnityEngine;

public class ForwardCarTrigger : MonoBehaviour
{
	public bool triggered;

	private void Start()
	{
	}

	private void OnTriggerEnter(Collider other)
	{
		if (PlayerOrVehicle(other))
		{
			triggered = true;
		}
	}

	private void OnTriggerStay(Collider other)
	{
		if (PlayerOrVehicle(other))
		{
			triggered = true;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		// One such collider leaving clears the flag even if another remains; OnTriggerStay sets it
		// again on a later physics step.
		if (PlayerOrVehicle(other))
		{
			triggered = false;
		}
	}

	private bool PlayerOrVehicle(Collider other)
	{
		return other.transform.root.CompareTag(Constants.PLAYER_TAG) || other.transform.root.CompareTag(Constants.VEHICLE_TAG);
	}
}
