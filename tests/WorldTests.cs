/*
 * Checks pedestrian and vehicle behaviour in Level05 by sending Damage, collision and trigger
 * messages to scene objects, then reading components, the log and AIContoller's pools. A dead
 * pedestrian is recognised by a live ragdoll together with its character, agent and animator
 * turned off. Timed returns to the pool are checked just before and just after the delay.
 */
using System.Linq;
using Engine;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using static Play;

public class WorldTests
{
	private static GameObject Pedestrian => Obj("Pedestrian");

	private static void Hit(string name, int times)
	{
		for (int i = 0; i < times; i++)
			Obj(name).SendMessage("Damage");
	}

	/// <summary>
	/// Pairs rigidbodies and colliders under playerRoot by order; on means each body is
	/// non-kinematic and each collider enabled, off the reverse. Zip stops at the shorter list.
	/// </summary>
	private static void AssertRagdoll(bool on) => Assert.All(Obj("playerRoot").GetComponentsInChildren<Rigidbody>()
		.Zip(Obj("playerRoot").GetComponentsInChildren<Collider>()), bone => Assert.True(bone.First.isKinematic != on && bone.Second.enabled == on));

	private static void AssertDead()
	{
		AssertRagdoll(true);
		Assert.False(Pedestrian.GetComponent<ThirdPersonCharacter>().enabled || Pedestrian.GetComponent<NavMeshAgent>().enabled || Pedestrian.GetComponent<Animator>().enabled);
	}

	[Fact]
	public void PedestrianWalksAtHalfSpeedToRandomWalkablePointThenPicksAnother()
	{
		Fresh();
		Load("Level05");
		var agent = Pedestrian.GetComponent<NavMeshAgent>();
		Vector3 target = agent.destination, start = Pedestrian.transform.position;
		// Walkable targets fall within x 0 to 300 and z 0 to 400.
		Assert.InRange(target.x, 0f, 300f);
		Assert.InRange(target.z, 0f, 400f);
		Host.Run(1f);
		// 1.75 is half the agent's default speed of 3.5 over one second, compared to two decimals.
		Assert.Equal(1.75f, Vector3.Distance(start, Pedestrian.transform.position), 2);
		Assert.Equal(target, agent.destination);
		// Putting the pedestrian on its target makes the next frame pick a new one.
		Pedestrian.transform.position = target;
		Host.Frame();
		Assert.NotEqual(target, agent.destination);
	}

	[Fact]
	public void SecondWeaponHitKillsDropsMoneyAndPedestrianReturnsToPoolTenSecondsLater()
	{
		Fresh();
		Load("Level05");
		Hit("Pedestrian", 1);
		// One hit takes health from 100 to 50 without killing.
		Assert.Equal(50f, Pedestrian.GetComponent<AICharacterControl2>().health);
		AssertRagdoll(false);
		Hit("Pedestrian", 2);
		// The first of the next two hits kills; the kill is logged once, while "play death" is
		// logged three times in all.
		Assert.Equal(1, Host.log.Count(line => line == "analytics: Pedastrian Killed by Weapon"));
		Assert.Equal(3, Host.log.Count(line => line == "play death"));
		AssertDead();
		// Money drops 0.21 above the pedestrian's position.
		Assert.Equal(Pedestrian.transform.position + new Vector3(0f, 0.21f, 0f), Obj("moneyPrefab(Clone)").transform.position);
		Host.Run(9.9f);
		Assert.True(Pedestrian.activeSelf);
		// It returns to the pool between 9.9 and 10.1 s, with health, AI and agent restored and
		// the ragdoll off.
		Host.Run(0.2f);
		Assert.False(Pedestrian.activeSelf);
		Assert.Contains(Pedestrian, AIContoller.manager.availableHumansList);
		Assert.Equal(100f, Pedestrian.GetComponent<AICharacterControl2>().health);
		Assert.True(Pedestrian.GetComponent<AICharacterControl2>().enabled && Pedestrian.GetComponent<NavMeshAgent>().enabled);
		AssertRagdoll(false);
	}

	[Fact]
	public void OnlyFastVehicleKillsPedestrian()
	{
		Fresh();
		Load("Level05");
		// The collision is built by hand, with only its collider and rigidbody filled in.
		Obj("Pedestrian").SendMessage("OnCollisionEnter", new Collision { collider = Get<Collider>("Bus"), rigidbody = Get<Rigidbody>("Bus") });
		Assert.True(Pedestrian.GetComponent<NavMeshAgent>().enabled);
		// The Taxi kills where the Bus did not.
		Obj("Pedestrian").SendMessage("OnCollisionEnter", new Collision { collider = Get<Collider>("Taxi"), rigidbody = Get<Rigidbody>("Taxi") });
		AssertDead();
		Assert.Contains("analytics: Pedastrian Killed by Car", Host.log);
	}

	[Theory]
	[InlineData("Taxi", "taxiDriver")]
	[InlineData("Moto", "motoDriver")]
	public void TenthHitWrecksVehicleLeavesBurningCopyAndPoolsIt(string name, string driver)
	{
		Fresh();
		Load("Level05");
		GameObject vehicle = Obj(name);
		// Set up as if the player were driving, with the AI and the driver turned off.
		vehicle.GetComponent<AIVehicle>().vehicleStatus = VehicleStatus.Player;
		vehicle.GetComponent<AIVehicle>().AIActive = false;
		Obj(driver).SetActive(false);
		Hit(name, 9);
		Assert.True(vehicle.activeSelf);
		// The tenth hit wrecks it: a burning copy at its position, AI state and driver restored,
		// and the vehicle hidden and back in the pool at full health.
		Hit(name, 1);
		Assert.Equal(vehicle.transform.position, Obj("firedCarPrefab(Clone)").transform.position);
		Assert.Contains("analytics: Car Exploded", Host.log);
		Assert.True(vehicle.GetComponent<AIVehicle>().vehicleStatus == VehicleStatus.AI && vehicle.GetComponent<AIVehicle>().AIActive);
		Assert.True(Obj(driver).activeSelf);
		Assert.False(vehicle.activeSelf);
		Assert.Contains(vehicle, AIContoller.manager.availableVehiclesList);
		Assert.Equal(100f, vehicle.GetComponent<AIVehicle2>().health);
	}

	[Fact]
	public void ForwardTriggerHoldsWhilePlayerOrVehicleIsInside()
	{
		Fresh();
		Load("Level05");
		GameObject trigger = Obj("ForwardCarTrigger");
		trigger.SendMessage("OnTriggerEnter", Get<Collider>("Player"));
		Assert.True(trigger.GetComponent<ForwardCarTrigger>().triggered);
		// The exit of another collider, bone1, does not clear the trigger; only the Player's exit
		// does.
		trigger.SendMessage("OnTriggerExit", Get<Collider>("bone1"));
		Assert.True(trigger.GetComponent<ForwardCarTrigger>().triggered);
		trigger.SendMessage("OnTriggerExit", Get<Collider>("Player"));
		Assert.False(trigger.GetComponent<ForwardCarTrigger>().triggered);
		// A stay alone also sets it, here for the taxi driver.
		trigger.SendMessage("OnTriggerStay", Get<Collider>("taxiDriver"));
		Assert.True(trigger.GetComponent<ForwardCarTrigger>().triggered);
	}
}
