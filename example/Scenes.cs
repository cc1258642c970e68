/*
 * Registers a builder for each scene with Engine and creates, in code, the objects that each
 * scene's scripts expect. Inside an Engine.Build call it builds the flag atlas and three
 * player-car resources; each scene builder then adds its named objects, tags, colliders and
 * inspector fields. Fill walks a script's public fields and gives every unset GameObject, Sprite,
 * widget or audio field a new child named after the field, while fields wired before Fill are
 * kept. Within each builder, hand wiring comes before Fill, and panels are deactivated only after
 * everything is added to them. Every level uses one circular track layout, with checkpoints and
 * waypoints spaced evenly around it.
 */
using System;
using System.Linq;
using System.Reflection;
using Stubs;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Builds each scene's objects in code, as the editor's scene files would hold them: the objects
/// that the scripts find by name or tag or whose children they read, with their inspector fields.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Radius of the circular track in world units; OnTrack places spawns, checkpoints and
	/// waypoints on this circle.
	/// </summary>
	public const float TrackRadius = 200f;
	public const int CheckPointCount = 6;
	/// <summary>
	/// Waypoints sit every 360/24 = 15 degrees, with indices 0 to 23, starting at the spawn angle
	/// 0.
	/// </summary>
	public const int WaypointCount = 24;
	/// <summary>
	/// Sprite names put into the flag atlas, which every UISprite made by Widget points at.
	/// </summary>
	public static readonly string[] Flags = { "ar", "au", "br", "ca", "de", "dk", "es", "eu", "fi", "fr", "gb", "it", "jp", "nl", "no", "se", "us" };
	/// <summary>
	/// Set inside the Engine.Build callback and read by Widget, so a sprite widget made before that
	/// callback runs gets a null atlas.
	/// </summary>
	static UIAtlas flagAtlas;

	public static void RegisterAll()
	{
		// Builds the atlas, makes it a prefab, and registers each of the three player cars as a
		// resource under the same name that PlayerCar gives the object.
		Engine.Build(() =>
		{
			var atlasObject = new GameObject("Flags");
			flagAtlas = atlasObject.AddComponent<UIAtlas>();
			foreach (string flag in Flags) flagAtlas.spriteList.Add(new UISpriteData { name = flag });
			Engine.MakePrefab(atlasObject);
			foreach (string car in new[] { "EDY_Standard", "EDY_MiniCooper", "EDY_Car60_ClassicMuscles" })
				Engine.RegisterResource(car, PlayerCar(car));
		});
		Engine.RegisterScene("Intro", () => Obj("Intro").AddComponent<IntroGUIHandler>());
		Engine.RegisterScene("MainMenu", MainMenu);
		// The loading screen is only its ads handler, with the fields Fill creates.
		Engine.RegisterScene("LoadingScreen", () => Fill(Obj("LoadingScreen").AddComponent<GUIAdsHandlerNoCountDown>()));
		Engine.RegisterScene("AdScene", () =>
		{
			var ads = Fill(Obj("AdScene").AddComponent<GUIAdsHandler>());
			// Must come after Fill, which is what creates this panel; it starts hidden.
			ads.uiPanelCountDownCompleted.gameObject.SetActive(false);
		});
		// Every level name gets the same Level builder. A foreach variable is fresh on each pass
		// in C#, so each lambda captures its own level name.
		foreach (string level in Levels.levelNames) Engine.RegisterScene(level, () => Level(level));
	}

	// ---- helpers

	public static GameObject Obj(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		// worldPositionStays false keeps the new object at its local origin under the parent.
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// Field types that Fill fills with a component on a new child. Subclasses such as UILabel,
	/// UISprite or TweenScale also match through IsAssignableFrom.
	/// </summary>
	static readonly Type[] widgetTypes = { typeof(UIWidget), typeof(UIPanel), typeof(UIButton), typeof(UIGrid), typeof(UIScrollView), typeof(UITweener), typeof(AudioSource) };

	/// <summary>Fills the script's empty widget, audio, sprite and object fields with fresh children named after the field.</summary>
	public static T Fill<T>(T script) where T : MonoBehaviour
	{
		foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			// Skips any field that already holds a non-null object, so references wired by hand
			// before Fill survive; fields of other types, such as Transform or arrays, are left
			// alone.
			if (f.GetValue(script) is Object existing && existing != null) continue;
			Type t = f.FieldType;
			// The child is named after the field, so Host commands can reach it as
			// parent-name/field-name.
			if (t == typeof(GameObject)) f.SetValue(script, Obj(f.Name, script.transform));
			else if (t == typeof(Sprite)) f.SetValue(script, new Sprite { name = f.Name });
			else if (widgetTypes.Any(w => w.IsAssignableFrom(t))) f.SetValue(script, Widget(Obj(f.Name, script.transform), t));
		}
		return script;
	}

	static Component Widget(GameObject go, Type t)
	{
		// Adds the field's own type. A sprite gets the shared flag atlas and an audio source gets
		// a clip named after its object, so scripts that read atlas or clip find them set.
		Component c = go.AddComponent(t);
		if (c is UISprite sprite) sprite.atlas = flagAtlas;
		if (c is AudioSource audio) audio.clip = new AudioClip(go.name, 1f);
		return c;
	}

	static T Add<T>(GameObject go) where T : Component, new() => go.AddComponent<T>();

	static GameObject MusicObject()
	{
		var music = Obj("Music Object");
		// Three child sources, Track1 to Track3, each with a clip of the same name; MusicHandler
		// is added only after they exist.
		for (int i = 1; i <= 3; i++) Add<AudioSource>(Obj("Track" + i, music.transform)).clip = new AudioClip("Track" + i, 90f);
		music.AddComponent<MusicHandler>();
		return music;
	}

	/// <summary>
	/// A point on the circle at the given angle in degrees, measured from +x toward +z, at height
	/// 0.5: OnTrack(0) is (200, 0.5, 0) and OnTrack(90) is about (0, 0.5, 200).
	/// </summary>
	static Vector3 OnTrack(float angle, float radius = TrackRadius) =>
		new Vector3((float)Math.Cos(angle * Mathf.Deg2Rad) * radius, 0.5f, (float)Math.Sin(angle * Mathf.Deg2Rad) * radius);

	static Collider Box(GameObject go, Vector3 size, bool trigger)
	{
		// Solid boxes are car bodies, and trigger boxes are checkpoints and the close-pass zone;
		// Host's trigger command picks the message from isTrigger.
		var box = go.AddComponent<Collider>();
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	// ---- prefabs

	static GameObject PlayerCar(string name)
	{
		var car = Obj(name);
		car.tag = "Player";
		Add<Rigidbody>(car);
		Box(car, new Vector3(1.8f, 1.4f, 4.2f), false);
		Add<EVP.VehicleController>(car);
		Add<EVP.VehicleStandardInputFK>(car);
		Add<EVP.VehicleTireEffects>(car);
		Add<EVP.VehicleAudio>(car);
		// CarColorFK paints the renderer on a separate Body child, not one on the car root.
		Add<CarColorFK>(car).carRenderer = Add<MeshRenderer>(Obj("Body", car.transform));
		Add<PhotonView>(car);
		var network = Add<NetworkCarHandler>(car);
		network.wheelFR = Obj("WheelFR", car.transform).transform;
		network.wheelFL = Obj("WheelFL", car.transform).transform;
		network.wheelRR = Obj("WheelRR", car.transform).transform;
		network.wheelRL = Obj("WheelRL", car.transform).transform;
		// A trigger box of 4 by 6, larger than the 1.8 by 4.2 body, so it overlaps a nearby car
		// before the bodies touch.
		var closePass = Obj("ClosePass", car.transform);
		closePass.tag = "Audio";
		Box(closePass, new Vector3(4f, 2f, 6f), true);
		Add<AudioSource>(closePass).clip = new AudioClip("ClosePass", 1f);
		Add<ClosePass>(closePass);
		return car;
	}

	static GameObject TrafficCar()
	{
		var car = Obj("AICar");
		Add<Rigidbody>(car);
		Box(car, new Vector3(1.8f, 1.4f, 4.2f), false);
		Add<CarColorFK>(car).carRenderer = Add<MeshRenderer>(Obj("Body", car.transform));
		Add<AudioSource>(car);
		Add<AICarSound>(car).audioClips = new[] { new AudioClip("Crash", 1f) };
		var horn = Add<AudioSource>(Obj("Horn", car.transform));
		horn.clip = new AudioClip("Horn", 1f);
		Add<AI_Audio>(car).carHorn = horn;
		var ai = Add<AI_BasicCar>(car);
		// Local helper: a wheel collider child at (x, 0, z), 0.8 to each side and 1.3 fore or aft
		// of the centre.
		WheelCollider Wheel(string n, float x, float z)
		{
			var w = Add<WheelCollider>(Obj("Collider" + n, car.transform));
			w.transform.localPosition = new Vector3(x, 0, z);
			return w;
		}
		ai.frontLeftWheel = Wheel("FL", -0.8f, 1.3f);
		ai.frontRightWheel = Wheel("FR", 0.8f, 1.3f);
		ai.rearLeftWheel = Wheel("RL", -0.8f, -1.3f);
		ai.rearRightWheel = Wheel("RR", 0.8f, -1.3f);
		ai.frontLeftWheelModel = Obj("ModelFL", car.transform).transform;
		ai.frontRightWheelModel = Obj("ModelFR", car.transform).transform;
		ai.rearLeftWheelModel = Obj("ModelRL", car.transform).transform;
		ai.rearRightWheelModel = Obj("ModelRR", car.transform).transform;
		// Unlike PlayerCar, this car is untagged and has no vehicle controller; it is returned as
		// a prefab for AISpawnHandler.
		return Engine.MakePrefab(car);
	}

	static GameObject Icon(string name)
	{
		var icon = Obj(name);
		Widget(icon, typeof(UISprite));
		// Each icon is a prefab holding one UISprite on the flag atlas.
		return Engine.MakePrefab(icon);
	}

	// ---- scenes

	static void MainMenu()
	{
		Obj("Setup").AddComponent<TrafficRace3DSetup>();
		MusicObject();
		var camera = Obj("Main Camera");
		camera.tag = "MainCamera";
		Add<Camera>(camera);
		var orbit = Add<EVP.VehicleCameraControllerMainMenu>(camera);

		var root = Obj("UI Root - Main Menu");
		// One panel per UIPanel field of MainMenuGUIHandler, each a child of the root named after
		// its field, so keys such as "uiPanelGarage" below are field names; a name with no such
		// field throws KeyNotFoundException.
		var panels = typeof(MainMenuGUIHandler).GetFields().Where(f => f.FieldType == typeof(UIPanel))
			.ToDictionary(f => f.Name, f => Add<UIPanel>(Obj(f.Name, root.transform)));

		// The garage's own Start shows the selected car and then hides its panel, so it runs first.
		var garageCars = Obj("Garage Cars");
		GameObject Car(string name)
		{
			var car = Obj(name, garageCars.transform);
			car.tag = "Player";
			// Garage cars carry the colour script and renderer on the object itself, unlike the
			// prefab's Body child.
			Add<CarColorFK>(car).carRenderer = Add<MeshRenderer>(car);
			return car;
		}
		var garage = Add<GarageGUIHandler>(panels["uiPanelGarage"].gameObject);
		garage.standardCarObject = Car("EDY_Standard");
		garage.maxiCarGameObject = Car("EDY_MiniCooper");
		garage.beastCarObject = Car("EDY_Car60_ClassicMuscles");
		// Made by hand before Fill so the swatches below can be parented under it.
		garage.gameObjectPaintTools = Obj("PaintTools", garage.transform);
		// Six swatches given as RRGGBBAA hex, each on a child named "Paint" plus its hex.
		foreach (string hex in new[] { "FF0000FF", "13FF00FF", "0000FFFF", "F0FF00FF", "FFFFFFFF", "000000FF" })
		{
			var swatch = Add<GarageCarColorPickerGUI>(Obj("Paint" + hex, garage.gameObjectPaintTools.transform));
			swatch.colorHex = hex;
			swatch.uiSprite = (UISprite)Widget(swatch.gameObject, typeof(UISprite));
		}
		// Runs after the hand wiring, so only the remaining empty fields get fresh children.
		Fill(garage);

		var casino = Add<CasinoHandler>(panels["uiPanelCasino"].gameObject);
		casino.maxiCarIcon = Icon("MaxiCarSprite");
		casino.beastCarIcon = Icon("BeastCarSprite");
		casino.coinIcon = Icon("CoinSprite");
		casino.garageGUIHandler = garage;
		// Each casino wheel is a grid with a TweenPosition on the same object.
		UIGrid Wheel(string name)
		{
			var grid = Add<UIGrid>(Obj(name, casino.transform));
			Add<TweenPosition>(grid.gameObject);
			return grid;
		}
		casino.uiGridWheel1 = Wheel("uiGridWheel1");
		casino.uiGridWheel2 = Wheel("uiGridWheel2");
		casino.uiGridWheel3 = Wheel("uiGridWheel3");
		Fill(casino);

		// Fill returns the script, so its new driverName label can be given placeholder text in
		// the same line.
		Fill(Add<SetupDriverGUIHandler>(panels["uiPanelSetupDriver"].gameObject)).driverName.text = "Drivers name";
		Fill(Add<MainMenuSelectLevelGUIHandler>(panels["uiPanelSelectLevel"].gameObject));
		Fill(Add<MainMenuAchievementHandler>(panels["uiPanelAchievements"].gameObject));
		// The PhotonView goes on before the lobby handler; the two views this file makes use ids 1
		// and 2.
		Add<PhotonView>(panels["uiPanelMultiplayerLobby"].gameObject).viewID = 1;
		var lobby = Fill(Add<NetworkLobbyHandler>(panels["uiPanelMultiplayerLobby"].gameObject));
		// These lobby parts exist only once Fill has run, so they are hidden after it.
		lobby.uiPanelVS.gameObject.SetActive(false);
		lobby.uiPanelLoading.gameObject.SetActive(false);
		lobby.uiAddFriends.SetActive(false);

		var menu = Add<MainMenuGUIHandler>(root);
		// Copies each panel into the menu field of the same name by reflection, the reverse of how
		// the dictionary was built.
		foreach (var panel in panels) typeof(MainMenuGUIHandler).GetField(panel.Key).SetValue(menu, panel.Value);
		menu.vehicleControllerMainMenu = orbit;
		menu.garageGUIHandler = garage;
		menu.alertLabel = Add<UILabel>(Obj("alertLabel", panels["uiPanelSystemAlert"].transform));
		Fill(menu);
		// Runs last, after every handler is attached; only uiPanelMain and uiPanelGarage stay
		// active when the scene loads.
		foreach (var panel in panels)
			if (panel.Key != "uiPanelMain" && panel.Key != "uiPanelGarage") panel.Value.gameObject.SetActive(false);
	}

	static void Level(string level)
	{
		Obj("LevelStart").AddComponent<LevelStartScript>();
		var spawn = Obj("SpawnPoint");
		// Both spawn points sit at OnTrack(0); the reversed one is turned 180 degrees about y to
		// face the other way.
		spawn.transform.position = OnTrack(0f);
		Add<PlayerSpawnHandler>(spawn);
		var reversed = Obj("SpawnPointReversed");
		reversed.transform.position = OnTrack(0f);
		reversed.transform.rotation = Quaternion.Euler(0, 180, 0);
		Add<PlayerSpawnHandler>(reversed).isReversedSpawnPoint = true;

		var camera = Obj("Main Camera");
		camera.tag = "MainCamera";
		Add<Camera>(camera);
		Add<SetupCheckPoints>(camera);
		Add<SendHighScore>(camera);
		Add<EVPFK.VehicleCameraControllerFK>(camera);
		Add<SmoothFollow>(camera);
		Add<TakeScreenshot>(camera);
		Add<SepiaToneEffect>(camera).shader = Shader.Find("Hidden/Sepiatone Effect");
		Add<TwirlEffect>(camera).shader = Shader.Find("Hidden/Twirt Effect Shader");
		Add<VortexEffect>(camera).shader = Shader.Find("Hidden/Twist Effect");
		// A second, untagged camera for the UI.
		Add<Camera>(Obj("UICamera"));

		InGameUI();

		var checkPoints = Obj("CheckPoints");
		Add<MeshRenderer>(checkPoints);
		for (int i = 1; i <= CheckPointCount; i++)
		{
			var cp = Obj("CheckPoint" + i, checkPoints.transform);
			cp.tag = "CheckPoint";
			// i/6 of a full turn: CheckPoint1 sits at 60 degrees and CheckPoint6 at 360, the same
			// spot as the spawn at 0.
			cp.transform.position = OnTrack(360f * i / CheckPointCount);
			Add<CheckPointScript>(cp).CheckPointNumber = i;
			Add<AudioSource>(cp).clip = new AudioClip("CheckPoint", 1f);
			// A 20 by 2 trigger slab across the road; because it is a trigger, Host's trigger
			// command sends OnTriggerEnter to it.
			Box(cp, new Vector3(20f, 6f, 2f), true);
		}

		var pointer = Obj("Pointer");
		Add<MeshRenderer>(pointer);
		Add<PointerPure3DTowardsNextTarget>(pointer);
		Add<FollowTarget>(pointer);

		var wayPointRoot = Obj("AIWayPointRoot");
		for (int i = 0; i < WaypointCount; i++)
		{
			var wp = Add<Waypoint>(Obj("Waypoint" + i, wayPointRoot.transform));
			wp.transform.position = OnTrack(360f * i / WaypointCount);
			// Every waypoint gets a cap of 80, below the class default of 100.
			wp.maxSpeed = 80f;
		}
		// Added after all 24 children exist.
		Add<WayPointFixDirection>(wayPointRoot);

		// RoundHill and Rally get spawned traffic; every other level gets two race AI cars
		// instead.
		if (level == "RoundHill" || level == "Rally")
		{
			var spawner = Add<AISpawnHandler>(Obj("AISpawnHandler"));
			spawner.aiCarsToUse = new[] { TrafficCar() };
			spawner.activeCamera = camera.GetComponent<Camera>();
		}
		else
		{
			for (int i = 1; i <= 2; i++)
			{
				var car = Obj("RaceAI" + i);
				// Race cars start at -1 degrees, just behind the spawn, on radii 203.5 and 207, so
				// they sit 3.5 units apart going outward, with lanes 0 and 1.
				car.transform.position = OnTrack(-1f, TrackRadius + 3.5f * i);
				// They face along the chord from 0 to 10 degrees, which is the direction of rising
				// angle and so of rising checkpoint numbers.
				car.transform.rotation = Quaternion.LookRotation(OnTrack(10f) - OnTrack(0f));
				Add<Rigidbody>(car);
				Box(car, new Vector3(1.8f, 1.4f, 4.2f), false);
				Add<EVP.VehicleController>(car);
				var ai = Add<AI_RaceCar_Edy>(car);
				ai.wayPointRoot = wayPointRoot.transform;
				ai.currentDrivingLane = i - 1;
			}
		}
		MusicObject();
	}

	static void InGameUI()
	{
		var root = Obj("UI Root (2D) - In Game");
		var ui = Add<InGameGUIHandler>(root);
		// As in MainMenu, one panel per UIPanel field, created under the root and assigned at
		// once.
		foreach (FieldInfo f in typeof(InGameGUIHandler).GetFields().Where(f => f.FieldType == typeof(UIPanel)))
			f.SetValue(ui, Add<UIPanel>(Obj(f.Name, root.transform)));

		Fill(Add<InGameSettingsHandler>(ui.uiPanelSettings.gameObject));
		var graphics = Add<InGameGraphicsSettingsHandler>(ui.uiPanelGraphicsSettings.gameObject);
		graphics.uiDebug = Obj("uiDebug", root.transform);
		// The FPS label lives under uiDebug, which starts hidden.
		Add<HUDFps>(Widget(Obj("FPS", graphics.uiDebug.transform), typeof(UILabel)).gameObject);
		graphics.uiDebug.SetActive(false);
		Fill(graphics);

		var item = Obj("HighScoreItem");
		// The row template, three labels and a flag sprite, is made a prefab and given to
		// HallOfFame.
		foreach (string label in new[] { "NumberLabel", "NameLabel", "TimeLabel" }) Widget(Obj(label, item.transform), typeof(UILabel));
		Widget(Obj("Flag", item.transform), typeof(UISprite));
		var hallOfFame = Add<HallOfFame>(ui.uiPanelHallOfFame.gameObject);
		hallOfFame.highScoreItemGameObject = Engine.MakePrefab(item);
		// The grid is nested inside the scroll view by hand, before Fill.
		hallOfFame.uiScrollView = Add<UIScrollView>(Obj("uiScrollView", hallOfFame.transform));
		hallOfFame.uiHighScoreGrid = Add<UIGrid>(Obj("uiHighScoreGrid", hallOfFame.uiScrollView.transform));
		Fill(hallOfFame);

		var achievements = Add<InGameAchievementHandler>(Obj("Achievements", root.transform));
		achievements.achievementObjects = Obj("achievementObjects", achievements.transform);
		Fill(achievements).achievementObjects.SetActive(false);

		var countDown = Obj("CountDown", ui.uiPanelHUD.transform);
		Add<UILabel>(countDown);
		Add<TweenScale>(countDown);
		Add<PhotonView>(countDown).viewID = 2;
		// Fill creates uiLabelWaitingForOpponent, which is then hidden.
		Fill(Add<CountDownHandler>(countDown)).uiLabelWaitingForOpponent.gameObject.SetActive(false);

		// HUD labels are made by hand so they sit under uiPanelHUD; Fill would put them under the
		// root, where the handler lives.
		ui.uiLabelLapCompleted = Add<UILabel>(Obj("uiLabelLapCompleted", ui.uiPanelHUD.transform));
		Add<TweenScale>(ui.uiLabelLapCompleted.gameObject);
		ui.uiLabelSpeed = Add<UILabel>(Obj("uiLabelSpeed", ui.uiPanelHUD.transform));
		ui.uiLabelLapCounter = Add<UILabel>(Obj("uiLabelLapCounter", ui.uiPanelHUD.transform));
		Fill(ui);
		// Finish screen parts are placed on their panel and shown by the code as the race ends.
		foreach (Component part in new Component[] { ui.uiLabelRank, ui.uiLabelFinishedTime, ui.uiLabelBestTime, ui.uiWidgetRestartControls, ui.uiWidgetAwardedStars,
			ui.uiWidgetCoins, ui.uiButtonNextLevel, ui.uiWidgetNextLevelLocked, ui.uiButtonHallOfFame, ui.sprite1Star, ui.sprite2Star, ui.sprite3Star, ui.uiLabelTotalCollectedStars })
			part.transform.SetParent(ui.uiPanelFinished.transform, false);
		// uiRankUp is a GameObject field, not a Component, so it is moved outside the list above.
		ui.uiRankUp.transform.SetParent(ui.uiPanelFinished.transform, false);
		// These two labels go one level deeper: inside the next-level button and inside the locked
		// widget.
		ui.uiLabelNextLevel.transform.SetParent(ui.uiButtonNextLevel.transform, false);
		ui.uiLabelRequirementNextLevel.transform.SetParent(ui.uiWidgetNextLevelLocked.transform, false);
		foreach (Component part in new Component[] { ui.uiLabelWonLost_Multiplayer, ui.uiLabelRank_Multiplayer, ui.uiLabelFinishedTime_Multiplayer,
			ui.uiLabelBestTime_Multiplayer, ui.uiSpriteOpponentFlag, ui.uiButtonHallOfFame_MultiPlayer })
			part.transform.SetParent(ui.uiPanelFinishedMultiplayer.transform, false);
		ui.uiRankUp_Multiplayer.transform.SetParent(ui.uiPanelFinishedMultiplayer.transform, false);

		// Runs after all the reparenting; only panels not listed here, such as uiPanelHUD, are
		// active when the scene loads.
		foreach (GameObject hidden in new[] { ui.uiPanelMain.gameObject, ui.uiPanelSettings.gameObject, ui.uiPanelGraphicsSettings.gameObject, ui.uiPanelFinished.gameObject,
			ui.uiPanelFinishedMultiplayer.gameObject, ui.uiPanelHallOfFame.gameObject, ui.uiLabelPlayerPing.gameObject, ui.uiRankUp, ui.uiRankUp_Multiplayer,
			ui.uiWidgetRestartControls.gameObject, ui.uiWidgetAwardedStars.gameObject, ui.uiWidgetCoins.gameObject, ui.uiWidgetNextLevelLocked.gameObject,
			ui.sprite1Star.gameObject, ui.sprite2Star.gameObject, ui.sprite3Star.gameObject, ui.uiButtonHallOfFame.gameObject, ui.uiButtonHallOfFame_MultiPlayer.gameObject })
			hidden.SetActive(false);
	}
}
