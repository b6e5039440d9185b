// The engine's part: the Menu and Level05 layouts, with just the objects that the scripts' fields name, each
// named after the field that holds it. Prefabs are objects kept out of the way, below the ground.
using Engine;
using Opsive.ThirdPersonController.Abilities;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects for Host. Host.Load runs a builder with Host.building set, so
/// AddComponent and SetActive wake nothing during it; Load then wakes the active objects'
/// components in creation order.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// This must run before Host.Load, which looks the builder up by name in Host.scenes; a name
	/// with no builder makes the dictionary lookup throw.
	/// </summary>
	public static void Register()
	{
		Host.scenes[Constants.MENU_SCENE] = Menu;
		Host.scenes[Constants.GAME_SCENE] = Level05;
	}

	/// <summary>
	/// The tag is set at construction, and the parent before the position, because the parent
	/// setter keeps the world position. A fresh object sits at the origin, so a child would
	/// otherwise stay at (0, 0, 0) instead of on its parent. SetActive comes last. An active child
	/// under an inactive parent is still inactive in the hierarchy.
	/// </summary>
	private static GameObject New(string name, Transform parent = null, bool active = true, string tag = "Untagged")
	{
		var go = new GameObject(name) { tag = tag };
		go.transform.parent = parent;
		if (parent)
			go.transform.position = parent.position;
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Sets the world position and returns the same object, so a call to New can be wrapped in it.
	/// </summary>
	private static GameObject At(GameObject go, float x, float y, float z)
	{
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// The button is an active object with an Image, and it has no parent.
	/// </summary>
	private static GameObject Button(string name)
	{
		GameObject go = New(name);
		go.AddComponent<Image>();
		return go;
	}

	/// <summary>
	/// Only optionsGui starts inactive. Each scene builds its own AdsManager, because Load destroys
	/// every old object first.
	/// </summary>
	private static void Menu()
	{
		var menu = New("MainMenu").AddComponent<MainMenu>();
		menu.loadingGui = New("loadingGui");
		menu.optionsGui = New("optionsGui", active: false);
		menu.btnLowQlty = Button("btnLowQlty");
		menu.btnNormalQlty = Button("btnNormalQlty");
		menu.btnHighQlty = Button("btnHighQlty");
		New("AdsManager").AddComponent<AdsManager>();
	}

	/// <summary>
	/// A container of stops, each a 10 by 10 box.
	/// </summary>
	private static Transform Points(string name, params Vector3[] places)
	{
		// The container is created with no parent at the origin, so each stop's world position
		// equals the vector passed in.
		Transform container = New(name).transform;
		// Stops are numbered from 1. For example, Points("busStop", three places) gives busStop1,
		// busStop2 and busStop3. busStop1 at (100, 0, 200) covers x 95 to 105 and z 195 to 205,
		// with zero height.
		for (int i = 0; i < places.Length; i++)
			At(New(name + (i + 1), container), places[i].x, places[i].y, places[i].z).AddComponent<Collider>().size = new Vector3(10f, 0f, 10f);
		return container;
	}

	private static GameObject Vehicle(string name, VehicleType type, float speed, float x)
	{
		// Every vehicle starts in a row at z 20, and its x is the argument. It is tagged as a
		// vehicle, which is the tag the Player's car also carries.
		GameObject go = At(New(name, tag: Constants.VEHICLE_TAG), x, 0f, 20f);
		go.AddComponent<AIVehicle>().vehicleType = type;
		// The velocity points along +z with the given speed. This code only sets the value;
		// nothing here moves the vehicle by it.
		go.AddComponent<Rigidbody>().velocity = new Vector3(0f, 0f, speed);
		go.AddComponent<Collider>();
		return go;
	}

	private static GameObject Driver(string name, GameObject vehicle)
	{
		// The driver is a child of the vehicle, so New puts it at the vehicle's position and it
		// moves with the vehicle.
		GameObject go = New(name, vehicle.transform);
		go.AddComponent<Collider>();
		return go;
	}

	private static void Level05()
	{
		// The vertices trace a 300 by 400 rectangle in the x-z plane, in order around its edge.
		// Load resets this list before each layout runs.
		Host.walkable = new[] { new Vector3(0f, 0f, 0f), new Vector3(300f, 0f, 0f), new Vector3(300f, 0f, 400f), new Vector3(0f, 0f, 400f) };

		GameObject mainCamera = New("MainCamera", tag: Constants.CAMERA_TAG);
		var cam = mainCamera.AddComponent<Camera>();
		// The Player stands at (50, 0, 50) and PlayerCar 5 units along x at (55, 0, 50). The
		// vehicle camera targets the car, not the Player.
		GameObject player = At(New("Player", tag: Constants.PLAYER_TAG), 50f, 0f, 50f);
		player.AddComponent<DriveVehicleAbility>();
		player.AddComponent<Collider>();
		GameObject playerCar = At(New("PlayerCar", tag: Constants.VEHICLE_TAG), 55f, 0f, 50f);
		playerCar.AddComponent<VehicleControl>();
		playerCar.AddComponent<Rigidbody>();
		playerCar.AddComponent<Collider>();
		mainCamera.AddComponent<VehicleCamera>().target = playerCar.transform;

		// All four panels start inactive, and both control sets and both vehicle buttons start
		// active.
		var game = New("GameController").AddComponent<GameController>();
		game.pausePanel = New("pausePanel", active: false);
		game.loadingGui = New("loadingGui", active: false);
		game.gunShopGui = New("gunShopGui", active: false);
		game.wearShopGui = New("wearShopGui", active: false);
		game.personControl = new[] { New("personControl1"), New("personControl2") };
		game.carControl = new[] { New("carControl1"), New("carControl2") };
		game.money = New("money").AddComponent<Text>();
		game.getInVehicleBtn = New("getInVehicleBtn");
		game.getOutVehicleBtn = New("getOutVehicleBtn");

		var options = New("Options").AddComponent<Options>();
		options.lowQltyObjects = new[] { New("lowQlty1"), New("lowQlty2") };
		options.highQltyObjects = new[] { New("highQlty1"), New("highQlty2") };
		options.allObjects = new[] { New("environment1"), New("environment2") };
		// Options gets the same Camera that sits on MainCamera.
		options.cam = cam;

		var gameUI = New("GameUI").AddComponent<GameUI>();
		// mapPlane is made a child of GameUI first. At then moves it to world (0, 100, 0); because
		// GameUI is at the origin, its local position is the same.
		gameUI.mapUI.mapPlane = At(New("mapPlane", gameUI.transform), 0f, 100f, 0f).transform;
		New("AIContoller").AddComponent<AIContoller>();
		New("CreateAI").AddComponent<CreateAI>();
		New("AdsManager").AddComponent<AdsManager>();

		// Each mission object is a child of MissionController and starts active. Only the bus,
		// cargo, car and moto missions get a script.
		var missions = New("MissionController").AddComponent<MissionController>();
		Transform parent = missions.transform;
		missions.missionTaxi = New("missionTaxi", parent);
		var bus = New("missionBus", parent).AddComponent<MissionBus>();
		missions.missionBus = bus.gameObject;
		missions.missionPolice = New("missionPolice", parent);
		var cargo = New("missionCargo", parent).AddComponent<MissionCargo>();
		missions.missionCargo = cargo.gameObject;
		missions.missionCar = New("missionCar", parent);
		missions.missionCar.AddComponent<MissionCar>();
		missions.missionMoto = New("missionMoto", parent);
		missions.missionMoto.AddComponent<MissionMoto>();
		// One stopPlace object is shared by the compass target, the mission controller, the bus
		// mission and the cargo mission. Moving it moves all of their targets.
		GameObject stopPlace = New("stopPlace");
		var compass = New("compass").AddComponent<Compass>();
		compass.arrow = New("arrow", compass.transform);
		compass.target = stopPlace.transform;
		missions.compass = compass.gameObject;
		missions.stopPlace = stopPlace;
		missions.btnStartMission = New("btnStartMission");
		missions.btnAction = New("btnAction");
		missions.lblMissionComplete = New("lblMissionComplete");
		missions.lblMissionComplete.AddComponent<Text>();

		// Prefabs are ordinary active objects at y -1000. Load therefore wakes their components
		// too, and Instantiate copies them from here.
		GameObject passengerPrefab = At(New("passengerPrefab"), 0f, -1000f, 0f);
		passengerPrefab.AddComponent<NavMeshAgent>();
		passengerPrefab.AddComponent<DestroyGameObject>();
		bus.containerCarGetPoints = Points("busStop", new Vector3(100f, 0f, 200f), new Vector3(200f, 0f, 300f), new Vector3(250f, 0f, 100f));
		// At (100, 0, 205), the passenger point lies on the far z edge of busStop1's box, which
		// runs from z 195 to 205.
		bus.passengerGetPoint = At(New("passengerGetPoint"), 100f, 0f, 205f).transform;
		bus.passengerSetPoint = At(New("passengerSetPoint"), 20f, 0f, 380f).transform;
		bus.stopPlace = stopPlace;
		bus.childPrefabs = new[] { passengerPrefab };
		bus.passengersInMission = 2;
		cargo.containerCarGetPoints = Points("cargoGetPoint", new Vector3(150f, 0f, 50f), new Vector3(280f, 0f, 350f));
		cargo.containerCarSetPoints = Points("cargoSetPoint", new Vector3(30f, 0f, 300f), new Vector3(270f, 0f, 20f));
		// cargoPlace at (150, 0, 55) lies on the edge of cargoGetPoint1's box, which covers x 145
		// to 155 and z 45 to 55.
		cargo.passengerGetPoint = At(New("cargoPlace"), 150f, 0f, 55f).transform;
		cargo.stopPlace = stopPlace;
		cargo.cargoPrefabs = new[] { At(New("cargoPrefab"), 0f, -1000f, 0f) };

		// The taxi and the moto share this one prefab.
		GameObject firedCarPrefab = At(New("firedCarPrefab"), 0f, -1000f, 0f);
		// The vehicles are spaced 10 apart in x, from 60 to 100. Only the Taxi (speed 10) and the
		// Bus (speed 3) get a nonzero velocity.
		GameObject taxi = Vehicle("Taxi", VehicleType.Taxi, 10f, 60f);
		taxi.AddComponent<AIVehicle2>().firedCarPrefab = firedCarPrefab;
		taxi.AddComponent<CarComponents>().driver = Driver("taxiDriver", taxi);
		Vehicle("Bus", VehicleType.Bus, 3f, 70f);
		Vehicle("Police", VehicleType.Police, 0f, 80f);
		Vehicle("Cargo", VehicleType.Cargo, 0f, 90f);
		GameObject moto = Vehicle("Moto", VehicleType.Moto, 0f, 100f);
		moto.AddComponent<AIVehicle2>().firedCarPrefab = firedCarPrefab;
		moto.AddComponent<BikeComponents>().driver = Driver("motoDriver", moto);

		GameObject pedestrian = At(New("Pedestrian", tag: Constants.PEOPLE_TAG), 100f, 0f, 100f);
		var ai = pedestrian.AddComponent<AICharacterControl2>();
		pedestrian.AddComponent<ThirdPersonCharacter>();
		// stoppingDistance is the only agent setting given here. The agent, body, collider and
		// animator all sit on the same object as the AI script.
		pedestrian.AddComponent<NavMeshAgent>().stoppingDistance = 0.5f;
		pedestrian.AddComponent<Rigidbody>();
		pedestrian.AddComponent<Collider>();
		pedestrian.AddComponent<Animator>();
		// playerRoot is a child of the pedestrian. The two bones under it each carry their own
		// Rigidbody and Collider.
		ai.playerRoot = New("playerRoot", pedestrian.transform).transform;
		foreach (string bone in new[] { "bone1", "bone2" })
		{
			GameObject go = New(bone, ai.playerRoot);
			go.AddComponent<Rigidbody>();
			go.AddComponent<Collider>();
		}
		// The clip has only a name. AudioSource.Play prints that name.
		ai.deathSoundClips = new[] { new AudioClip { name = "death" } };
		ai.moneyPrefab = At(New("moneyPrefab"), 0f, -1000f, 0f);

		New("ForwardCarTrigger").AddComponent<ForwardCarTrigger>();
	}
}
