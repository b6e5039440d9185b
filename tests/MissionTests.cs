/*
 * Exercises the mission flow through MissionController: offering a mission on foot or from a
 * vehicle, starting it, stopping at the stop place, pressing the action button, and the failure or
 * completion label that follows. Start does the shared setup for a vehicle mission. Positions are
 * checked against a container's child colliders, passengers are found by their clone name among
 * all host objects, and the status label is read only while it is active.
 */
using System.Linq;
using Engine;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using static Play;

public class MissionTests
{
	private static MissionController Missions => Get<MissionController>("MissionController");

	/// <summary>
	/// Offers the named vehicle's mission and starts it, in a freshly loaded level.
	/// </summary>
	private static void Start(string vehicle)
	{
		Fresh();
		Load("Level05");
		Missions.ShowStartMission(true, Get<AIVehicle>(vehicle));
		Missions.StartMission();
	}

	/// <summary>
	/// True when p lies within the x and z bounds of any child of the container; height is ignored,
	/// so a point above or below a collider still counts.
	/// </summary>
	private static bool On(string container, Vector3 p) => Obj(container).transform.Cast<Transform>().Select(t => t.GetComponent<Collider>().bounds)
		.Any(b => p.x >= b.min.x && p.x <= b.max.x && p.z >= b.min.z && p.z <= b.max.z);

	/// <summary>
	/// Matches by clone name, so passengers left from an earlier mission in the same scene are
	/// counted too.
	/// </summary>
	private static GameObject[] Passengers() => Host.objects.Where(g => g.name == "passengerPrefab(Clone)").ToArray();

	/// <summary>
	/// Null while the label is hidden, so a check can tell "not yet shown" from any text.
	/// </summary>
	private static string Status() => Obj("lblMissionComplete").activeSelf ? Get<Text>("lblMissionComplete").text : null;

	/// <summary>
	/// The status is still hidden 0.1 s before the delay is over, and shows 0.1 s after.
	/// </summary>
	private static void AssertStatusAfter(float delay, string status)
	{
		Host.Run(delay - 0.1f);
		Assert.Null(Status());
		Host.Run(0.2f);
		Assert.Equal(status, Status());
	}

	[Fact]
	public void TerrainOfferShowsOrHidesStartButtonUnlessMissionRuns()
	{
		Fresh();
		Load("Level05");
		// Without a vehicle the offer shows the start button directly.
		Missions.ShowStartMission(true);
		Assert.True(Obj("btnStartMission").activeSelf);
		Missions.ShowStartMission(false);
		Assert.False(Obj("btnStartMission").activeSelf);
		Missions.StartMission();
		Missions.ShowStartMission(true);
		// Once a mission runs, offers no longer show the button, and hiding the offer leaves the
		// compass on.
		Assert.False(Obj("btnStartMission").activeSelf);
		Missions.ShowStartMission(false);
		Assert.True(Obj("compass").activeSelf);
	}

	[Fact]
	public void VehicleOfferOnlyForMissionTypesAndAnotherVehicleFailsRunningMission()
	{
		Fresh();
		Load("Level05");
		// The Moto offers no mission, so the button stays hidden.
		Missions.ShowStartMission(true, Get<AIVehicle>("Moto"));
		Assert.False(Obj("btnStartMission").activeSelf);
		Missions.ShowStartMission(true, Get<AIVehicle>("Police"));
		Assert.True(Obj("btnStartMission").activeSelf);
		Missions.StartMission();
		Missions.ShowStartMission(true, Get<AIVehicle>("Police"));
		Assert.True(Obj("missionPolice").activeSelf);
		// Offering a different vehicle during a mission fails it, turns off its mission object and
		// the compass, and offers the new one.
		Missions.ShowStartMission(true, Get<AIVehicle>("Cargo"));
		Assert.False(Obj("missionPolice").activeSelf || Obj("compass").activeSelf);
		Assert.True(Obj("btnStartMission").activeSelf);
	}

	[Fact]
	public void StartMissionTurnsOnOfferedMissionAndCompassAndHidesButtons()
	{
		Start("Cargo");
		Assert.True(Obj("missionCargo").activeSelf && Obj("compass").activeSelf);
		Assert.DoesNotContain(new[] { "missionTaxi", "missionBus", "missionPolice", "missionCar", "missionMoto", "btnStartMission", "btnAction" }, name => Obj(name).activeSelf);
	}

	[Fact]
	public void StopPlaceBrakesShowsActionAndActionGoesToMission()
	{
		Start("Cargo");
		Get<Rigidbody>("PlayerCar").velocity = new Vector3(0f, 0f, 12f);
		// Reaching the stop place zeroes the car's velocity.
		Missions.PlayerCarInPlace(Obj("PlayerCar").transform);
		Assert.Equal(Vector3.zero, Get<Rigidbody>("PlayerCar").velocity);
		Assert.True(Obj("btnAction").activeSelf);
		Missions.PlayerOutOfPlace();
		Assert.False(Obj("btnAction").activeSelf);
		// The action still works after leaving the place: the cargo is picked up and hidden.
		Missions.OnBtnAction();
		Assert.False(Obj("cargoPrefab(Clone)").activeSelf);
	}

	[Fact]
	public void BusPicksUpEachPassengerThenLetsAllOutAtDropOff()
	{
		Start("Bus");
		// The stop starts at a bus stop with one passenger waiting.
		Assert.True(On("busStop", Obj("stopPlace").transform.position));
		Assert.Single(Passengers());
		Get<Rigidbody>("PlayerCar").velocity = new Vector3(0f, 0f, 12f);
		// First press brakes the car, takes the passenger aboard and spawns the next one at a bus
		// stop.
		Missions.OnBtnAction();
		Assert.Equal(Vector3.zero, Get<Rigidbody>("PlayerCar").velocity);
		Assert.True(On("busStop", Obj("stopPlace").transform.position));
		Assert.Equal(2, Passengers().Length);
		// Second press takes the second passenger and moves the stop to the drop-off point, with
		// no new passenger.
		Missions.OnBtnAction();
		Assert.Equal(Obj("passengerSetPoint").transform.position, Obj("stopPlace").transform.position);
		Assert.Equal(2, Passengers().Length);
		// Third press lets everyone out: each passenger gets its agent and its timed removal
		// enabled.
		Missions.OnBtnAction();
		Assert.All(Passengers(), p => Assert.True(p.GetComponent<NavMeshAgent>().enabled && p.GetComponent<DestroyGameObject>().enabled));
		AssertStatusAfter(2f, "Mission Complete");
	}

	[Fact]
	public void BusFailsWithPassengerAboardAndNextStillWaitingAndLaterMissionKeepsToItsOwn()
	{
		Start("Bus");
		Missions.OnBtnAction();
		GameObject[] first = Passengers();
		// Offering the Taxi mid-mission fails the bus run without an exception, and the passenger
		// aboard is let out.
		Missions.ShowStartMission(true, Get<AIVehicle>("Taxi"));
		Assert.DoesNotContain(Host.log, line => line.Contains("Exception"));
		Assert.True(first[0].GetComponent<NavMeshAgent>().enabled);
		// 0.14 s is past the 0.1 to 0.14 s window in which the status appears.
		Host.Run(0.14f);
		Assert.Equal("Mission Failed", Status());

		// 2.1 s more lets the failed label go away before the next mission.
		Host.Run(2.1f);
		Missions.ShowStartMission(true, Get<AIVehicle>("Bus"));
		Missions.StartMission();
		Missions.OnBtnAction();
		Missions.OnBtnAction();
		// The first passenger's removal is turned off by hand; seeing it stay off shows the new
		// mission's final press leaves earlier passengers alone.
		first[0].GetComponent<DestroyGameObject>().enabled = false;
		Missions.OnBtnAction();
		Assert.False(first[0].GetComponent<DestroyGameObject>().enabled);
		AssertStatusAfter(2f, "Mission Complete");
	}

	[Fact]
	public void CargoIsTakenDeliveredAndPutBack()
	{
		Start("Cargo");
		GameObject cargo = Obj("cargoPrefab(Clone)");
		Assert.True(On("cargoGetPoint", Obj("stopPlace").transform.position));
		Missions.OnBtnAction();
		Assert.False(cargo.activeSelf);
		Assert.True(On("cargoSetPoint", Obj("stopPlace").transform.position));
		Missions.OnBtnAction();
		Assert.True(cargo.activeSelf);
		// Delivered cargo is shown again at cargoPlace, and the label follows 1.2 s later.
		Assert.Equal(Obj("cargoPlace").transform.position, cargo.transform.position);
		AssertStatusAfter(1.2f, "Mission Complete");
	}

	[Fact]
	public void CargoFailsWhenPlayerTakesAnotherVehicle()
	{
		Start("Cargo");
		GameObject cargo = Obj("cargoPrefab(Clone)");
		Missions.OnBtnAction();
		Missions.ShowStartMission(true, Get<AIVehicle>("Bus"));
		// The cargo clone no longer tests true, rather than only being hidden.
		Assert.False(cargo);
		Host.Run(0.14f);
		Assert.Equal("Mission Failed", Status());
	}

	[Fact]
	public void StatusShowsAfterDelayForTwoSecondsAndOnlyFirstReportCounts()
	{
		Start("Police");
		Missions.MissionFailed();
		// The second report is ignored, so the label reads Mission Failed.
		Missions.MissionComplete(0f);
		Host.Run(0.1f);
		Assert.Null(Status());
		// Trace: hidden at 0.1 s, shown at 0.14 s, still shown at 2.14 s, gone at 2.34 s, so it
		// stays up for two seconds.
		Host.Run(0.04f);
		Assert.Equal("Mission Failed", Status());
		Host.Run(2f);
		Assert.Equal("Mission Failed", Status());
		Host.Run(0.2f);
		Assert.Null(Status());
	}

	[Fact]
	public void CompassFollowsPlayerOverMapAndPointsAtStopUntilClose()
	{
		Start("Cargo");
		Transform player = Obj("Player").transform, compass = Obj("compass").transform, stop = Obj("stopPlace").transform;
		player.position = new Vector3(10f, 0f, 20f);
		stop.position = new Vector3(110f, 0f, 20f);
		Host.Frame();
		// The compass sits 105 above the player, at the player's x and z.
		Assert.Equal(new Vector3(10f, 105f, 20f), compass.position);
		Assert.True(Obj("arrow").activeSelf);
		// Its up axis turns toward the stop, which lies 100 along +x from the player.
		Assert.True(Vector3.Distance(compass.rotation * Vector3.up, Vector3.right) < 0.001f);
		player.position = new Vector3(80f, 0f, 20f);
		Host.Frame();
		// At 30 units from the stop the arrow hides.
		Assert.False(Obj("arrow").activeSelf);
	}
}
