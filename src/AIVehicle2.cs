/*
 * Tracks damage on a vehicle and, once health is gone, replaces it with firedCarPrefab at the same
 * pose. It hands the vehicle back to AI control, restores its driver through CarComponents or
 * BikeComponents, then adds it to AIContoller.manager.availableVehiclesList and deactivates it
 * with health reset.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;
using UnityEngine.Analytics;

public class AIVehicle2 : MonoBehaviour
{

    public GameObject firedCarPrefab;
    public float health = 100f;

    private void Damage()
    {
        // Each hit takes 10, so ten hits bring health from 100 to 0; later hits are ignored.
        if (health <= 0f)
        {
            return;
        }

        health -= 10f;

        if (health <= 0f)
        {
            Die();
        }
    }

    public void Die()
    {
        Analytics.CustomEvent("Car Exploded");

        GameObject firedCarClone = Instantiate(firedCarPrefab, transform.position, transform.rotation);
        GetComponent<AIVehicle>().vehicleStatus = VehicleStatus.AI;
        GetComponent<AIVehicle>().AIActive = true;
        if (GetComponent<CarComponents>())
        {
            GetComponent<CarComponents>().RestoreDriver();
        }
        else if (GetComponent<BikeComponents>())
        {
            GetComponent<BikeComponents>().RestoreDriver();
        }

        AIContoller.manager.availableVehiclesList.Add(gameObject);
        gameObject.SetActive(false);
        health = 100f;


    }
}
