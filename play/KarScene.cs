// The example's scene: it does Unity's part on the stand-in. It builds what the KarBOOM scene and its
// prefabs would hold (blank placeholder art, values that make the game playable), runs the frame loop,
// and plays the host's physics crudely: kars and the ball are held on the level and told so; kars and the
// ball that touch are told so and trade their speeds along the contact, as rigid bodies do; a kar that
// reaches the lone flag triggers it. No walls, no bounce off the level.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class KarScene
{
	/// <summary>
	/// All distances are world units. A body is held on the level while its horizontal distance
	/// from the centre is at most LevelRadius and its y is above minus its height and at or below
	/// its height. Two bodies touch when their centres are within TouchDistance, and a kar triggers
	/// the flag within FlagReach of it.
	/// </summary>
	public const float LevelRadius = 300, SpawnRadius = 200, KarHeight = 1, BallHeight = 3, TouchDistance = 5, FlagReach = 6;
	/// <summary>
	/// The "play &gt;" button in the top bar's GUI coordinates before the top bar's matrix is
	/// applied; its centre is (1278, 40), which ScreenPoint turns into a mouse position.
	/// </summary>
	public static readonly Rect PlayButton = new Rect(1166, 0, 224, 80);
	public CamScript cam;
	/// <summary>
	/// Bodies held on the level at the end of the last Physics call. A body gets OnCollisionEnter
	/// only on the call that adds it, and it leaves the set as soon as it is not held.
	/// </summary>
	readonly HashSet<Rigidbody> grounded = new HashSet<Rigidbody>();
	/// <summary>
	/// Pairs that were within TouchDistance at the last check, keyed in the order of that call's
	/// body list, so a pair gets OnCollisionEnter and a speed exchange only once per meeting.
	/// </summary>
	readonly HashSet<(Rigidbody, Rigidbody)> touching = new HashSet<(Rigidbody, Rigidbody)>();
	/// <summary>
	/// Kars within FlagReach of the capture flag at the last check, so the flag gets OnTriggerEnter
	/// once per arrival.
	/// </summary>
	readonly HashSet<KarScript> atFlag = new HashSet<KarScript>();

	/// <summary>
	/// Host.Reset runs before any object is made, and BuildScene then fills the new scene, so cam
	/// is set by the time the scene is returned.
	/// </summary>
	public static KarScene Build()
	{
		Host.Reset();
		var scene = new KarScene();
		scene.BuildScene();
		return scene;
	}

	/// <summary>
	/// A prefab object comes from Host.Prefab and anything else from a new GameObject; the listed
	/// component types are then added in order.
	/// </summary>
	static GameObject Thing(string name, bool prefab, params Type[] components)
	{
		var go = prefab ? Host.Prefab(name) : new GameObject(name);
		foreach (var t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// When T is Transform, the object's own Transform is returned, so none is added twice. For any
	/// other T, a new T is added after the listed components and returned; for example
	/// Prefab&lt;BoostScript&gt;("Boost Flash", typeof(Renderer)) gives an object with a Renderer
	/// and then a BoostScript.
	/// </summary>
	static T Prefab<T>(string name, params Type[] components) where T : Component
	{
		var go = Thing(name, true, components);
		return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : (T)go.AddComponent(typeof(T));
	}

	// Every Texture, Material and AudioClip field the inspector would fill gets a blank placeholder.
	static void FillArt(object script)
	{
		// Reads the script's public instance fields by reflection. The type test is an exact
		// match, so a field declared as Texture2D, as another subclass or as any other array type
		// is left alone.
		foreach (var f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// Fields already set are kept, so values given before this call survive.
			if (f.GetValue(script) != null) continue;
			if (f.FieldType == typeof(Texture)) f.SetValue(script, new Texture { name = f.Name });
			else if (f.FieldType == typeof(Material)) f.SetValue(script, new Material { name = f.Name });
			else if (f.FieldType == typeof(AudioClip)) f.SetValue(script, new AudioClip { name = f.Name });
			else if (f.FieldType == typeof(PhysicMaterial)) f.SetValue(script, new PhysicMaterial { name = f.Name });
			else if (f.FieldType == typeof(Texture[])) f.SetValue(script, Array.ConvertAll(new Texture[14], t => new Texture()));
		}
	}

	void BuildScene()
	{
		var camera = Thing("Main Camera", false, typeof(Camera), typeof(KarInput));
		camera.tag = "MainCamera";
		// Placed 600 up and 500 along z, then turned to face the origin, where the levels are
		// centred.
		camera.transform.position = new Vector3(0, 600, 500);
		camera.transform.LookAt(Vector3.zero);
		// The six sources are added before CamScript, and each of its six source fields gets its
		// own in the order boom, boost, rumble, music, outro, beep.
		var sources = new AudioSource[6];
		for (int i = 0; i < 6; i++) sources[i] = camera.AddComponent<AudioSource>();
		cam = camera.AddComponent<CamScript>();
		cam.boomSource = sources[0]; cam.boostSource = sources[1]; cam.rumbleSource = sources[2];
		cam.musicSource = sources[3]; cam.outroSource = sources[4]; cam.beepSource = sources[5];
		// A skin with 28 custom styles, each a fresh GUIStyle, so indices 0 to 27 of
		// mainSkin.customStyles are never null.
		cam.mainSkin = new GUISkin(28);
		// Only the art fields still null get placeholders; the prefab fields set just below are of
		// no art type.
		FillArt(cam);
		cam.karPrefab = BuildKar();
		cam.ballPrefab = BuildBall();

		// The flag's Renderer sits on a child named Flag under the Capture Flag object, and
		// myChild points at that child's transform.
		var flag = Thing("Capture Flag", false, typeof(CaptureFlagScript), typeof(Collider));
		var flagChild = Thing("Flag", false, typeof(Renderer));
		flagChild.transform.parent = flag.transform;
		cam.captureFlagInstance = flag.GetComponent<CaptureFlagScript>();
		cam.captureFlagInstance.myChild = flagChild.transform;
		cam.flagInstance = Thing("Victory Flag", false, typeof(Renderer));
		cam.bDropInstance = Thing("Background", false, typeof(Renderer), typeof(BackgroundImageScaler)).GetComponent<BackgroundImageScaler>();

		// Every per-level array has eight slots, one for each level built in the loop below, and
		// the loop fills every slot.
		cam.levels = new GameObject[8];
		cam.levelRenderer = new Renderer[8];
		cam.levelTex = new Texture2D[8];
		cam.safetyTex = new Texture2D[8];
		cam.levelZones = new Texture2D[8];
		cam.levelSpawnMesh = new Mesh[8];
		cam.levelTransform = new Transform[8];
		cam.levelFlagY = new float[8];
		cam.levelSpawnCycle = new bool[8];
		cam.levelSplitTeams = new bool[8];
		cam.levelClouds = new Texture[8];
		// Heat map: red is 1 where a point lies more than 0.85 × 300 = 255 units from the centre
		// and 0 inside that; alpha is always 1.
		var heat = Map((x, z, d) => new Color(d > 0.85f * LevelRadius ? 1 : 0, 0, 0, 1));
		// Safety map: red and green hold the unit direction from the centre, z/d and x/d, moved
		// from -1..1 into 0..1, and alpha is 1 only beyond 0.75 × 300 = 225 units. At x = 300, z =
		// 0 this gives (0.5, 1, 0.5, 1). Max(d, 1) keeps the division finite should d be 0.
		var safety = Map((x, z, d) => new Color(0.5f + 0.5f * z / Mathf.Max(d, 1), 0.5f + 0.5f * x / Mathf.Max(d, 1), 0.5f, d > 0.75f * LevelRadius ? 1 : 0));
		// Sixteen spawn points 22.5 degrees apart on a circle of radius 200 in the x-y plane:
		// point 4 is about (0, 200, 0) and point 8 is about (-200, 0, 0).
		var spawns = new Vector3[16];
		for (int i = 0; i < spawns.Length; i++)
			spawns[i] = new Vector3(SpawnRadius * Mathf.Cos(i * Mathf.PI / 8), SpawnRadius * Mathf.Sin(i * Mathf.PI / 8), 0);
		UnityEngine.Physics.groundHeight = 0; // the levels' surface, where kars rest at KarHeight
		// One transform is shared by all eight levels.
		var levelTransform = Thing("Level Transform", false).transform;
		// Euler(90, 0, 0) turns local y into world z, so (0, 1, 0) becomes (0, 0, 1). The spawn
		// ring drawn in x-y therefore lies flat in the ground's x-z plane when it is taken through
		// this transform.
		levelTransform.rotation = Quaternion.Euler(90, 0, 0);
		for (int i = 0; i < 8; i++)
		{
			var level = Thing("Level " + i, true, typeof(Renderer));
			level.tag = "Level";
			// The bounds are 700 units square (2 × 300 + 100) and 10 tall, centred at y = -5.
			// Their top face is the surface at y = 0, and they reach 50 units past the level's
			// radius on each side.
			level.renderer.bounds = new Bounds(new Vector3(0, -5, 0), new Vector3(2 * LevelRadius + 100, 10, 2 * LevelRadius + 100));
			// Only level 0 gets the sand storm, with a collider prefab and 20-slot arrays, and
			// only level 7 gets overgrowth.
			if (i == 0)
			{
				var sand = level.AddComponent<SandStormScript>();
				sand.levelCollider = Prefab<Transform>("Sand Collider", typeof(Collider));
				sand.colliderInsts = new Transform[20];
				sand.targetIndices = new int[20];
				sand.lastInactive = new bool[20];
			}
			if (i == 7) level.AddComponent<OvergrowthScript>();
			cam.levels[i] = level;
			cam.levelRenderer[i] = level.renderer;
			// All eight levels share the same heat and safety textures.
			cam.levelTex[i] = heat;
			cam.safetyTex[i] = safety;
			// Each level gets its own Mesh, and the vertices setter copies the array, so the
			// meshes do not share spawns.
			cam.levelSpawnMesh[i] = new Mesh { vertices = spawns };
			cam.levelTransform[i] = levelTransform;
			// The flag height matches the height kars are held at.
			cam.levelFlagY[i] = KarHeight;
			cam.levelSpawnCycle[i] = true;
			cam.levelSplitTeams[i] = true;
			cam.levelClouds[i] = new Texture();
		}
	}

	// A map of the level seen from above: pixel (u, v) covers world z = u and x = v, as getBoundaryColour reads it.
	Texture2D Map(Func<float, float, float, Color> colourAt)
	{
		var map = new Texture2D(64, 64);
		// The map spans the level's 700-unit square, so each of the 64 pixels covers 10.9375
		// units.
		float size = 2 * LevelRadius + 100;
		for (int u = 0; u < 64; u++)
			for (int v = 0; v < 64; v++)
			{
				// Samples are taken at pixel centres: pixel 0 reads -344.53 and pixel 32 reads
				// 5.47, so no sample falls exactly on the centre.
				float z = -size / 2 + (u + 0.5f) * size / 64, x = -size / 2 + (v + 0.5f) * size / 64;
				map.SetPixel(u, v, colourAt(x, z, Mathf.Sqrt(x * x + z * z)));
			}
		return map;
	}

	static KarScript BuildKar()
	{
		var kar = Prefab<KarScript>("Kar", typeof(Rigidbody), typeof(Collider), typeof(Renderer), typeof(AudioSource), typeof(ParticleSystem));
		kar.wheel = Prefab<Transform>("Wheel", typeof(Renderer));
		// wheels is left as four empty slots. localPositions puts the four wheel mounts 1 unit to
		// either side, 0.5 down and 1.2 forward or back of the body's origin, in the order front
		// left, front right, back left, back right.
		kar.wheels = new Transform[4];
		kar.wheelLengths = new float[] {1, 1, 1, 1};
		kar.localPositions = new[] {new Vector3(-1, -0.5f, 1.2f), new Vector3(1, -0.5f, 1.2f), new Vector3(-1, -0.5f, -1.2f), new Vector3(1, -0.5f, -1.2f)};
		kar.dropReflection = Prefab<Transform>("Reflection", typeof(Renderer));
		kar.dropBoost = Prefab<Transform>("Boost", typeof(Renderer));
		kar.boostFlash = Prefab<BoostScript>("Boost Flash", typeof(Renderer));
		kar.boostFlash.decayRate = 10;
		kar.boostFlash.changeRate = 1;
		kar.selector = Prefab<SelectFireScript>("Selector", typeof(Renderer));
		kar.DropProject = Prefab<Transform>("Drop Projector", typeof(Projector));
		// The kar and the ball each call Explosion, so each gets its own explosion objects.
		kar.explosion = Explosion();
		kar.shockWave = Prefab<ShockScript>("Shock Wave", typeof(Renderer)).gameObject;
		// The shock wave is kept as a GameObject, so its ShockScript is fetched back to set its
		// rates.
		var shock = kar.shockWave.GetComponent<ShockScript>();
		shock.intensity = 1; shock.alphaRate = 2; shock.scaleRate = 40;
		kar.delayedDing = Prefab<DelayedDingScript>("Delayed Ding");
		kar.dustEmitter = Prefab<ParticleEmitter>("Dust");
		kar.frictionLookup = new float[] {1, 0.8f, 0.5f, 0.3f, 0.15f, 0.05f};
		kar.inverseFrictionScale = 0.1f;
		kar.inverseMoment = 0.1f;
		kar.spinReduction = 1;
		kar.flagScoreRate = 1;
		kar.explosionMagnitude = 300;
		kar.weakZ = -1.5f;
		kar.wheelScale = 1;
		kar.gravityForce = 2;
		kar.accelerateFactor = 4;
		kar.brakeFactor = 8;
		kar.maxWheelSpeed = 80;
		kar.minWheelSpeed = -60;
		kar.wheelDrag = 1;
		kar.engineDrop = 1;
		kar.wheelDrop = 1;
		kar.maxSpinSpeed = 0.03f;
		kar.tightSpinSpeed = 0.06f;
		kar.turnRate = 0.005f;
		kar.boostFactor = 150;
		// FillArt comes last, so every field set above is kept.
		FillArt(kar);
		return kar;
	}

	static GameObject Explosion()
	{
		var scar = Prefab<ScarScript>("Explosion", typeof(Renderer));
		var shroom = Prefab<ShroomScript>("Shroom", typeof(Renderer));
		var stem = Prefab<StemScript>("Stem", typeof(Renderer));
		shroom.intensity = stem.intensity = 6;
		// Shroom and Stem are parented under the Explosion object, so the returned root carries
		// all three scripts in one hierarchy.
		shroom.transform.parent = stem.transform.parent = scar.transform;
		return scar.gameObject;
	}

	static BallScript BuildBall()
	{
		var ball = Prefab<BallScript>("Ball", typeof(Rigidbody), typeof(Collider), typeof(Renderer), typeof(AudioSource));
		ball.DropProject = Prefab<Transform>("Ball Projector", typeof(Projector));
		ball.dropArrow = Prefab<Transform>("Goal Arrow", typeof(Renderer));
		ball.selector = Prefab<SelectFireScript>("Ball Selector", typeof(Renderer));
		ball.explosion = Explosion();
		ball.shock = Prefab<ShockScript>("Ball Shock", typeof(Renderer)).gameObject;
		ball.gravityForce = 2;
		ball.explosionMagnitude = 300;
		FillArt(ball);
		return ball;
	}

	// The older kar controller on a body with its four wheels, on a flat ground its suspension rays find.
	public KarScriptBackup OldKar()
	{
		// A plain GameObject, not a prefab, with the Rigidbody added before the controller.
		var body = new GameObject("Old Kar");
		body.AddComponent<Rigidbody>();
		var kar = body.AddComponent<KarScriptBackup>();
		kar.wheel = Host.Prefab("Wheel").transform;
		kar.wheels = new Transform[4];
		kar.localPositions = new[] {new Vector3(-1, -0.5f, 1.2f), new Vector3(1, -0.5f, 1.2f), new Vector3(-1, -0.5f, -1.2f), new Vector3(1, -0.5f, -1.2f)};
		kar.hitPositions = new Vector3[4];
		kar.generalVectors = new Vector3[4];
		// wheelLengths starts as four zeros here, unlike the ones BuildKar sets.
		kar.wheelLengths = new float[4];
		kar.frictionLookup = new float[] {1, 0.8f, 0.5f, 0.3f, 0.15f, 0.05f};
		kar.inverseMoment = 0.001f;
		kar.inverseFrictionScale = 0.1f;
		kar.gravityForce = 0.5f;
		kar.accelerateFactor = 2;
		kar.maxWheelSpeed = 40;
		kar.minWheelSpeed = -20;
		kar.wheelDrag = 1;
		kar.maxSpinSpeed = 0.03f;
		kar.turnRate = 0.005f;
		kar.wheelLength = 1;
		kar.dampingPressureOffset = 0.2f;
		// The chained assignment sets all four suspension and damping values to 1.
		kar.dampingPressureStrength = kar.dampingCurve = kar.suspensionPressureStrength = kar.suspensionCurve = 1;
		kar.maxPressureFactor = 100;
		body.transform.position = new Vector3(0, 1, 0);
		return kar;
	}

	// One frame of the game, then the host's crude physics.
	public void Frame()
	{
		// Physics runs after the scripts' frame. It corrects the positions and speeds they just
		// produced, and its messages reach them before the next frame.
		Host.Frame();
		Physics();
	}

	public void Physics()
	{
		// thisLevel can be null or inactive, and then no body is held this call.
		var level = cam.thisLevel;
		// The body list is rebuilt on each call from the active kars and then the ball, so
		// inactive ones take no part in any check below.
		var bodies = new List<Rigidbody>();
		foreach (var kar in CamScript.kars)
			if (kar != null && kar.gameObject.activeInHierarchy) bodies.Add(kar.rigidbody);
		if (CamScript.ballInstance != null && CamScript.ballInstance.gameObject.activeInHierarchy) bodies.Add(CamScript.ballInstance.rigidbody);
		foreach (var body in bodies)
		{
			// The ball is held 3 units up and kars 1 unit up; a body with no BallScript counts as
			// a kar.
			float height = body.GetComponent<BallScript>() != null ? BallHeight : KarHeight;
			Vector3 p = body.position;
			// For example, a kar at (100, 0.4, 100) is 141 units from the centre and has y inside
			// (-1, 1], so it is held and lifted to y = 1. At y = 1.5 it is airborne, and once it
			// reaches y = -1 or below it is never caught again.
			bool held = level != null && level.activeInHierarchy && new Vector2(p.x, p.z).magnitude <= LevelRadius && p.y <= height && p.y > -height;
			// Forgetting the body here makes its next landing send OnCollisionEnter again.
			if (!held) { grounded.Remove(body); continue; }
			// The contact is built before the snap, so it carries the incoming velocity. Its
			// relative velocity is the body's velocity negated, its point is on the surface under
			// the body, and its normal points up.
			var contact = new Collision(level, -body.velocity, new ContactPoint(new Vector3(p.x, 0, p.z), Vector3.up));
			body.position = new Vector3(p.x, height, p.z);
			// Downward speed is dropped and upward speed kept, so a body can still leave the
			// surface.
			body.velocity = new Vector3(body.velocity.x, Mathf.Max(body.velocity.y, 0), body.velocity.z);
			if (body.GetComponent<KarScript>() != null)
			{
				// Kars are kept upright: only the yaw angle survives, and spin is kept only about
				// y.
				body.rotation = Quaternion.Euler(0, body.rotation.eulerAngles.y, 0);
				body.angularVelocity = new Vector3(0, body.angularVelocity.y, 0);
			}
			// HashSet.Add is true only when the body was not held on the last call, and that is
			// when OnCollisionEnter goes out.
			if (grounded.Add(body)) body.gameObject.SendMessage("OnCollisionEnter", contact);
			// The Enter handler may have deactivated the object, so Stay is sent only if the
			// object is still active.
			if (body.gameObject.activeInHierarchy) body.gameObject.SendMessage("OnCollisionStay", contact);
		}
		// Each unordered pair is checked once, in list order.
		for (int a = 0; a < bodies.Count; a++)
			for (int b = a + 1; b < bodies.Count; b++)
			{
				Rigidbody one = bodies[a], two = bodies[b];
				// Activity is checked again because messages sent earlier in this call may have
				// deactivated either body.
				bool close = one.gameObject.activeInHierarchy && two.gameObject.activeInHierarchy && Vector3.Distance(one.position, two.position) <= TouchDistance;
				if (!close) { touching.Remove((one, two)); continue; }
				// A pair that is already touching gets no new messages and no exchange until it
				// has moved apart.
				if (!touching.Add((one, two))) continue;
				// The normal points from two towards one, and the contact point lies midway
				// between the centres.
				Vector3 normal = (one.position - two.position).normalized, point = (one.position + two.position) * 0.5f;
				// Each side is told of the other object, its own velocity minus the other's, and a
				// normal pointing towards itself. Both collisions are built before the exchange,
				// so they carry the speeds from before impact.
				var hitOne = new Collision(two.gameObject, one.velocity - two.velocity, new ContactPoint(point, normal));
				var hitTwo = new Collision(one.gameObject, two.velocity - one.velocity, new ContactPoint(point, -normal));
				float speedOne = Vector3.Dot(one.velocity, normal), speedTwo = Vector3.Dot(two.velocity, normal);
				// The bodies approach when one's speed along the normal is less than two's. A
				// separating pair still gets the messages but no exchange.
				if (speedOne < speedTwo)
				{
					// This is an elastic exchange along the normal only, and the sideways parts
					// are untouched. With masses 1 and 1, speedOne -10 and speedTwo 0, exchange is
					// 2 × 10 / 2 = 10. One ends at 0 and two at -10, so they swap speeds, as equal
					// masses do.
					float exchange = 2 * (speedTwo - speedOne) / (one.mass + two.mass);
					one.velocity += normal * exchange * two.mass;
					two.velocity -= normal * exchange * one.mass;
				}
				one.gameObject.SendMessage("OnCollisionEnter", hitOne);
				two.gameObject.SendMessage("OnCollisionEnter", hitTwo);
			}
		var flag = cam.captureFlagInstance;
		// Each active kar within FlagReach of the flag sends OnTriggerEnter, with its collider, to
		// the flag object once on arrival. A kar that is out of reach, inactive or null is dropped
		// from atFlag, so its next arrival counts again.
		foreach (var kar in CamScript.kars)
			if (kar != null && kar.gameObject.activeInHierarchy && Vector3.Distance(kar.transform.position, flag.transform.position) <= FlagReach)
			{
				if (atFlag.Add(kar)) flag.gameObject.SendMessage("OnTriggerEnter", kar.collider);
			}
			else atFlag.Remove(kar);
	}

	public void Frames(int count)
	{
		// A count of zero or less runs no frame.
		for (int i = 0; i < count; i++) Frame();
	}

	// Keys held for the frames, then released.
	public void Hold(int frames, params KeyCode[] keys)
	{
		// Keys are down before the first frame; an empty list just runs the frames with nothing
		// held.
		foreach (var key in keys) Input.SetKey(key, true);
		Frames(frames);
		foreach (var key in keys) Input.SetKey(key, false);
	}

	// Where a rect drawn under the top bar's GUI matrix is on the screen, in Input.mousePosition's terms.
	public Vector3 ScreenPoint(Rect guiRect)
	{
		// The rect's centre goes through a translation by offsetVec's x and through cam.scale;
		// offsetVec's z moves only the depth, which is discarded. With offsetVec.x at 0 and an x
		// and y scale of 0.5, PlayButton's centre (1278, 40) becomes (639, 20).
		var point = Matrix4x4.TRS(new Vector3(cam.offsetVec.x, 0, cam.offsetVec.z), Quaternion.identity, cam.scale).MultiplyPoint3x4(new Vector3(guiRect.x + guiRect.width / 2, guiRect.y + guiRect.height / 2, 0));
		// Input.mousePosition counts y up from the bottom of the screen and GUI counts y down from
		// the top, so y is flipped. On a screen 720 high, 20 becomes 700.
		return new Vector3(point.x, Screen.height - point.y, 0);
	}

	// Clicks the left mouse button at a screen point: pressed for one frame, then released.
	public void Click(Vector3 mousePosition)
	{
		// The button is down for one whole frame and up for the next, so a click takes two frames.
		Input.mousePosition = mousePosition;
		Input.SetMouseButton(0, true);
		Frame();
		Input.SetMouseButton(0, false);
		Frame();
	}

	// What the player and rules screens would set: the game mode, the chosen kars in the player slots, and the rules.
	public void Choose(int gameMode, params PlayerKey[] players)
	{
		CamScript.gameMode = gameMode;
		// Mode 4 always switches teams on, and any other mode switches them off here.
		CamScript.teamEnabled = gameMode == 4;
		for (int slot = 0; slot < 8; slot++)
			CamScript.targetIndices[slot] = slot < players.Length ? (int)players[slot] : -1;
		for (int i = 0; i < players.Length; i++)
		{
			// CamScript.kars must hold a kar at each chosen index, and CamScript.ballInstance must
			// be set, before this is called.
			var kar = CamScript.kars[(int)players[i]];
			kar.showScore = true;
			kar.colourChoice = i;
			// Slots alternate teams: even slots are heat with team colour 0, and odd slots are
			// chill with team colour 1.
			kar.teamChill = i % 2 == 1;
			kar.teamColourChoice = kar.teamChill ? 1 : 0;
		}
		// The ball is heavy in every mode except 4.
		CamScript.ballInstance.isHeavy = gameMode != 4;
	}

	// Opens the player screen and clicks "play >" where the top bar draws it.
	public void Play()
	{
		// Two frames for the screen to come up, a two-frame click, then three frames more: seven
		// frames in all.
		CamScript.mainMenu = MenuState.PlayerSelect;
		Frames(2);
		Click(ScreenPoint(PlayButton));
		Frames(3);
	}
}
