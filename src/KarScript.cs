/*
 * Drives one player-controlled kart on top of Unity physics. Awake builds the wheels and the
 * effect children. FixedUpdate reads KarInput and runs heat, boost charge, wheel speed and
 * friction-blended velocity, then adds its own gravity. The collision callbacks set the ground and
 * tipped flags that the next FixedUpdate reads and then clears. explode pushes nearby karts and
 * the ball, spawns effects and queues score or life changes through DelayedDingScript. Round,
 * menu, team, score and flag state is shared with CamScript statics, indexed by inputId.
 */
using UnityEngine;
using System.Collections;

public class KarScript : MonoBehaviour {
	// Shared
	public PhysicMaterial pMatDown;
	public PhysicMaterial pMatUp;
	public Transform DropProject;
	public Material DropProjectMat;
	public Transform wheel;
	public float[] wheelLengths;
	public Vector3[] localPositions;
	public Transform[] wheels;
	public Transform dropShadow;
	public Transform dropShadowInstance;
	public Transform dropReflection;
	public Transform dropReflectionInstance;
	public Transform dropBoost;
	public Transform dropBoostInstance;
	public BoostScript boostFlash;
	public BoostScript boostFlashInst;
	public SelectFireScript selector;
	public SelectFireScript selectorInst;
	public GameObject explosion;
	public GameObject shockWave;

	/// <summary>
	/// Friction curve sampled by GetFriction with linear interpolation. It needs at least six
	/// entries, because indices 0 to 5 are read.
	/// </summary>
	public float[] frictionLookup;
	/// <summary>
	/// Default rotational weight used by the three-argument ApplyPointVelocity overload.
	/// </summary>
	public float inverseMoment;
	public float spinReduction;
	public float flagScoreRate;
	public float explosionMagnitude;
	public float weakZ;
	public float wheelScale;

	/// <summary>
	/// Halved once in Awake. Subtracted from vertical velocity every fixed step.
	/// </summary>
	public float gravityForce;
	/// <summary>
	/// Multiplies the slip value before GetFriction turns it into a table index.
	/// </summary>
	public float inverseFrictionScale;

	/// <summary>
	/// Awake halves this and brakeFactor, so the inspector values act at half strength.
	/// </summary>
	public float accelerateFactor;
	public float brakeFactor;
	public float maxWheelSpeed;
	public float minWheelSpeed;
	public float wheelDrag;
	public float engineDrop;
	public float wheelDrop;
	public float maxSpinSpeed;
	public float tightSpinSpeed;
	public float turnRate;
	public float boostFactor;
	public float engineSpeed;
	public float wheelSpeed;
	public float targetWheelSpeed;
	public float spinSpeed;
	public float driveInput;
	public float turnInput;
	/// <summary>
	/// Last friction sample. Update emits dust only below 0.65, and the aggressor timer counts down
	/// by at least 0.25 per grounded step.
	/// </summary>
	public float friction;
	public float spinFriction;

	public Vector3 localVel = Vector3.zero;
	/// <summary>
	/// Recomputed at the end of each FixedUpdate. Collision callbacks and GetLocalVel then use that
	/// cached value.
	/// </summary>
	public Vector3 worldCenterOfMass;

	/// <summary>
	/// Set by the Level collision callbacks and cleared at the end of FixedUpdate, so each physics
	/// step starts unflagged. isGrounded and isTipped are public copies of these flags.
	/// </summary>
	private bool touchingGround = false;
	private bool tipped = false;

	public bool isGrounded = false;
	public bool isTipped = false;
	/// <summary>
	/// Only ever set true in this class, on the first upright Level contact. explode only pushes
	/// karts that have this set.
	/// </summary>
	public bool touchedGround = false;
	public bool showScore = false;

	public ParticleEmitter dustEmitter;
	/// <summary>
	/// Used as the index into every per-player CamScript array.
	/// </summary>
	public PlayerKey inputId;

	public int score;
	public int lives;
	public int roundsWon;
	public Material dustMat;
	public Material iceMat;
	public DelayedDingScript delayedDing;
	public DelayedDingScript delayedDingInst;

	public int colourChoice;
	public int teamColourChoice;
	public int styleChoice;
	public int weightChoice;

	public bool teamAware;
	public bool teamChill;

	public Material dropMatNormal;
	public Material dropMatChill;
	public Material dropMatHeat;
	public Material dropMatCharged;

	public AudioClip boostSound;
	public AudioClip boomSound;

	/// <summary>
	/// Credit for a kill goes to this kart while the timer is positive. A hit sets the timer to
	/// 120, and each grounded, non-hot step subtracts max(friction, 0.25), so it lasts at most 480
	/// such steps.
	/// </summary>
	public KarScript lastAggressor;
	public float timeForAggressorCredit;

	/// <summary>
	/// Upright component from the previous FixedUpdate. OnCollisionEnter uses it to damp spin only
	/// when the kart was nearly level.
	/// </summary>
	public float lastUp = 1f;
	private float temp;
	public Vector3 tempV;
	private float baseMass; // This cannot be modified by other scripts
	public GameObject myExplosion;
	public bool exploded;
	/// <summary>
	/// Ranges 0 to 100. A boost needs 60 and spends 60. It regains 0.25 per step while boost is not
	/// held, so 40 back to 100 takes 240 steps.
	/// </summary>
	public float boostPower;
	/// <summary>
	/// Overheat level. Reaching 1 explodes the kart. It cools no lower than -0.5, and Update treats
	/// negative values as 0.
	/// </summary>
	public float heatFactor;
	public float wheelHeat;
	public float totalHeat;
	/// <summary>
	/// Surface colour under the kart. A red value above 0.5 heats the kart. An alpha of 0.5 or less
	/// blocks dust and multiplies slip by 5.
	/// </summary>
	public Color posColour;
	public bool selected;
	public int roundNum;
	public float timeOfDeath;
	public int lastScore;

	public void Awake () {
		timeOfDeath = 0;
		lastAggressor = null;
		timeForAggressorCredit = 0;

		// Scales rotational inertia by spinReduction. Values below 1 make the body easier to spin.
		rigidbody.inertiaTensor *= spinReduction;
		baseMass = rigidbody.mass;
		boostPower = 100;

		accelerateFactor *= 0.5f;
		brakeFactor *= 0.5f;
		gravityForce *= 0.5f;

		// Needs wheels and localPositions to hold at least four slots. Wheels become children so
		// they follow the body.
		for (int i = 0; i < 4; ++i) {
			wheels[i] = (Transform)Instantiate (wheel, transform.position, transform.rotation);
			wheels[i].transform.parent = transform;
			wheels[i].transform.localPosition = localPositions[i];
			wheels[i].transform.localScale = new Vector3 (wheelScale, wheelScale, wheelScale);
			
		}
		// Wheels 2 and 3 face backwards. Update keeps this 180-degree offset when it rewrites
		// their yaw.
		float wheelYaw = wheels [3].transform.localEulerAngles.y + 180;
		wheels [3].transform.localEulerAngles = new Vector3 (wheels[3].transform.localEulerAngles.x, wheelYaw, wheels[3].transform.localEulerAngles.z);
		wheels [2].transform.localEulerAngles = new Vector3 (wheels[2].transform.localEulerAngles.x, wheelYaw, wheels[2].transform.localEulerAngles.z);
		
		// Reflections on the water when you're in the air
		dropReflectionInstance = (Transform)Instantiate (dropReflection, new Vector3(transform.position.x, -transform.position.y, transform.position.z), Quaternion.identity);
		dropReflectionInstance.transform.parent = transform;
		dropReflectionInstance.transform.eulerAngles = new Vector3 (50, 0, 0);
		dropReflectionInstance.transform.localScale = new Vector3 (1.6f, 1.6f, 1.6f);
		
		// Boost "fast" effect
		dropBoostInstance = (Transform)Instantiate (dropBoost, new Vector3(transform.position.x, -0.1f, transform.position.z), Quaternion.identity);
		dropBoostInstance.transform.parent = transform;
		dropBoostInstance.transform.eulerAngles = new Vector3 (0, 0, 0);
		
		// Boost flash effect
		boostFlashInst = (BoostScript)Instantiate (boostFlash, new Vector3(transform.position.x, -0.1f, transform.position.z), Quaternion.identity);
		boostFlashInst.transform.parent = transform;
		boostFlashInst.transform.localPosition = new Vector3 (0, 0, -1.5f);

		// Select icon effect
		selectorInst = (SelectFireScript)Instantiate (selector, transform.position, Quaternion.identity);
		selectorInst.transform.parent = transform;
		selectorInst.transform.localPosition = Vector3.zero;
		selectorInst.transform.localScale = new Vector3 (1.4f, 1.4f, 1.4f);
		selectorInst.renderer.enabled = false;

		// Drop projection effect
		DropProject = (Transform)Instantiate (DropProject, transform.position, Quaternion.identity);
		DropProject.parent = transform;
		DropProject.transform.eulerAngles = new Vector3 (0, 0, 0);
		Projector prj = (Projector) DropProject.GetComponent (typeof(Projector));
		prj.material = new Material (DropProjectMat);
		prj.orthographicSize = transform.lossyScale.x * 2.75f;

		heatFactor = 0;
		particleSystem.enableEmission = false;

		// The dust emitter is a separate unparented object. LateUpdate moves it each frame and
		// OnDestroy removes it. Emission starts at zero.
		dustEmitter = (ParticleEmitter)Instantiate (dustEmitter, Vector3.zero, Quaternion.identity);
		dustEmitter.enabled = true;
		dustEmitter.maxEmission = 0;
		dustEmitter.minEmission = 0;

		// Cached so Update can detect a new round by comparing with CamScript.roundNum.
		roundNum = CamScript.roundNum;
		
		DontDestroyOnLoad (gameObject);

	}
	
	public virtual void Update () {
		// While loading, the kart hides itself and clears its slot in karsActive.
		if (CamScript.mainMenu == MenuState.Loading) {
			dustEmitter.maxEmission = 0;
			dustEmitter.minEmission = 0;
			gameObject.SetActive(false);
			CamScript.karsActive[(int) inputId] = 0;

			return;
		}

		// Visual steering: the wheel yaw is spinSpeed times 500 degrees, with opposite signs on
		// each side. For example, spinSpeed 0.1 turns wheel 0 to 50 and wheel 3 to 130.
		float temp = spinSpeed * 500;
		wheels [0].transform.localEulerAngles = new Vector3 (wheels[0].transform.localEulerAngles.x, temp, wheels[0].transform.localEulerAngles.z);
		temp = -spinSpeed * 500;
		wheels [1].transform.localEulerAngles = new Vector3 (wheels[1].transform.localEulerAngles.x, temp, wheels[1].transform.localEulerAngles.z);
		temp = 180 + spinSpeed * 500;
		wheels [2].transform.localEulerAngles = new Vector3 (wheels[2].transform.localEulerAngles.x, temp, wheels[2].transform.localEulerAngles.z);
		temp = 180 - spinSpeed * 500;
		wheels [3].transform.localEulerAngles = new Vector3 (wheels[3].transform.localEulerAngles.x, temp, wheels[3].transform.localEulerAngles.z);

		// Dust needs ground contact, a low friction sample and an in-bounds surface. The rate is
		// speed times 0.2 clamped to 10..100, so speed 200 gives 40 max and 32 min.
		if (!touchingGround) {
			dustEmitter.maxEmission = 0;
			dustEmitter.minEmission = 0;
		} else if (friction < 0.65f && posColour.a > 0.5f) {
			dustEmitter.maxEmission = Mathf.Clamp (rigidbody.velocity.magnitude * 0.2f, 10, 100);
			dustEmitter.minEmission = dustEmitter.maxEmission * 0.8f;
		} else {
			dustEmitter.maxEmission = 0;
			dustEmitter.minEmission = 0;
		}
		
		// New round: reset hill state, dust and sound, and recolour the body and wheels. Colour
		// choice 13 maps to grey instead of an array entry.
		if (roundNum != CamScript.roundNum) {
			roundNum = CamScript.roundNum;
			inHill = false;

			dustEmitter.maxEmission = 0;
			dustEmitter.minEmission = 0;
			dustEmitter.ClearParticles();
			audio.Stop ();

			for (int i=0; i<4; ++i)
				if (CamScript.teamEnabled)
					wheels[i].renderer.material.SetColor("_Colour1", CamScript.singletonCam.teamColours[teamColourChoice]);
				else
					wheels[i].renderer.material.SetColor("_Colour1", colourChoice != 13 ? CamScript.singletonCam.colours[colourChoice] : Color.grey);

			if (CamScript.teamEnabled)
				renderer.material.SetColor("_Light", CamScript.singletonCam.teamColours[teamColourChoice]);
			else
				renderer.material.SetColor("_Light", colourChoice != 13 ? CamScript.singletonCam.colours[colourChoice] : Color.grey);

			wheelHeat = 0;
			heatFactor = 0;
		}
		
		// Holding boost with enough power shows at least a little wheel heat at once. FixedUpdate
		// does the real charging.
		if ((((int)inputId == 0 && !KarInput.blocked && Input.GetKey(KeyCode.LeftShift) && boostPower >= 60f) ||
		     (KarInput.GetKeyHard(inputId, KarKey.Boost) && boostPower >= 60f))) {
			wheelHeat = Mathf.Max (wheelHeat, 0.016f);
		}

		// Player select draws the kart on the 4501 queue. A selected kart draws on 2002 and
		// carries 0.75 extra mass, otherwise 2000 and the base mass.
		if (CamScript.mainMenu == MenuState.PlayerSelect) {
			renderer.material.renderQueue = 4501;
			wheels[0].renderer.material.renderQueue = 4501;
			wheels[1].renderer.material.renderQueue = 4501;
			wheels[2].renderer.material.renderQueue = 4501;
			wheels[3].renderer.material.renderQueue = 4501;
		} else if (selected) {
			selectorInst.renderer.enabled = true;
			renderer.material.renderQueue = 2002;
			wheels[0].renderer.material.renderQueue = 2002;
			wheels[1].renderer.material.renderQueue = 2002;
			wheels[2].renderer.material.renderQueue = 2002;
			wheels[3].renderer.material.renderQueue = 2002;

			rigidbody.mass = baseMass + 0.75f;
		} else {
			selectorInst.renderer.enabled = false;
			renderer.material.renderQueue = 2000;
			wheels[0].renderer.material.renderQueue = 2000;
			wheels[1].renderer.material.renderQueue = 2000;
			wheels[2].renderer.material.renderQueue = 2000;
			wheels[3].renderer.material.renderQueue = 2000;

			rigidbody.mass = baseMass;
		}

		

		// Kart sounds follow time scale, so slow motion lowers their pitch.
		audio.pitch = Time.timeScale;

		// The score string is rebuilt only when the score changes.
		if (lastScore != score) {
			lastScore = score;
			CamScript.karScoreStrings[(int) inputId] = "" + score;
		}

		temp = Mathf.Max (heatFactor, 0);

		renderer.material.SetFloat ("_HeatFactor", temp);
		renderer.material.SetFloat ("_LightFactor", CamScript.karLightUp[(int) inputId]);

		// For example, wheelHeat 0.6 plus heatFactor 0.5 clamps to a total of 1.
		totalHeat = Mathf.Clamp (wheelHeat + temp, 0, 1);

		for (int i=0; i < 4; ++i) {
			wheels[i].renderer.material.SetFloat("_HeatFactor", totalHeat);
			wheels[i].renderer.material.SetFloat ("_LightFactor", CamScript.karLightUp[(int) inputId]);
		}
	}
	
	public void OnDestroy() {
		// The emitter is not a child, so it must be destroyed explicitly.
		if (dustEmitter != null) Destroy (dustEmitter.gameObject);
	}
	
	/// <summary>
	/// Set and cleared by triggers tagged Hill. A round change also clears it.
	/// </summary>
	public bool inHill;
	
	public void OnTriggerEnter(Collider collision) {
		if (collision.gameObject.CompareTag("Hill"))
			inHill = true;
	}
	
	public void OnTriggerExit(Collider collision) {
		if (collision.gameObject.CompareTag("Hill"))
			inHill = false;
	}

	/// <summary>
	/// OnCollisionStay adds 2 per step while the kart faces into a wall, and each FixedUpdate
	/// removes 0.5. Steady contact therefore rises by 1.5 per step, and it decays to 0 afterwards.
	/// </summary>
	public float goingAgainstAWall;
	
	public virtual void FixedUpdate () {
		goingAgainstAWall = Mathf.Max (goingAgainstAWall - 0.5f, 0);
		// Outside Playing, Paused and PlayerSelect, or when showScore is off, the kart deactivates
		// and frees its slot.
		if ((CamScript.mainMenu != MenuState.Playing && CamScript.mainMenu != MenuState.Paused && CamScript.mainMenu != MenuState.PlayerSelect) || !showScore) {
			dustEmitter.maxEmission = 0;
			dustEmitter.minEmission = 0;
			gameObject.SetActive(false);
			CamScript.karsActive[(int) inputId] = 0;

			return;
		}

		// In player select the kart is frozen, cooled and turned to face the point (x + 300, y,
		// 400).
		if (CamScript.mainMenu == MenuState.PlayerSelect) {
			renderer.material.SetFloat ("_HeatFactor", 0);
			for (int i=0; i < 4; ++i)
				wheels[i].renderer.material.SetFloat ("_HeatFactor", 0);
			heatFactor = 0;
			wheelHeat = 0;
			dustEmitter.maxEmission = 0;
			dustEmitter.minEmission = 0;

			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
			transform.LookAt (new Vector3 (transform.position.x + 300f, transform.position.y, 400));
			return;
		}

		Vector3 karUp = transform.up;
		Vector3 down = -karUp;
		
		float driveUp = KarInput.GetKeyAdjusted(inputId, KarKey.Up);
		float driveDown = KarInput.GetKeyAdjusted(inputId, KarKey.Down);
		
		// The fall limit is re-rolled between -25 and -50 every step. The shared canFall flag lets
		// only one out-of-bounds explosion fire until something sets it again.
		if (CamScript.canFall && transform.position.y < -25 - Random.Range(0f, 25f)) {
			CamScript.canFall = false;
			Debug.Log ("Out of bounds!");
			explode ();
		}

		// Explodes when out of lives, or in team game mode 1 with victory 1 once its own team's
		// score is 0 or less.
		if ((lives <= 0 && gameObject.activeSelf)
		    || (CamScript.teamEnabled && CamScript.gameMode == 1
		    && CamScript.victory == 1 && ((teamChill && CamScript.chillScore <= 0) || (!teamChill && CamScript.heatScore <= 0)))) {
			explode ();
		}

		if (touchingGround) isGrounded = true; else isGrounded = false;
		if (tipped) isTipped = true; else isTipped = false;

		if (lastAggressor != null && heatFactor <= 0 && touchingGround)
			timeForAggressorCredit -= Mathf.Max (friction, 0.25f);
		if (timeForAggressorCredit <= 0) lastAggressor = null;

		posColour = CamScript.singletonCam.getBoundaryColour (rigidbody.position);
		
		// Red ground raises heat by 0.008 and lifts negative heat straight to 0.008. From 0 this
		// explodes after 125 steps. Tipped elsewhere also heats. Otherwise heat cools by 0.016
		// unless wheel heat is full.
		if ((touchingGround || tipped) && posColour.r > 0.5f) heatFactor = Mathf.Max (heatFactor + 0.008f, 0.008f);
		else if (tipped) heatFactor += 0.008f;
		else if (wheelHeat < 1.0f) heatFactor = Mathf.Max (heatFactor - 0.016f, -0.5f);
		
		if (heatFactor >= 1) {
			Debug.Log ("Overheated!");
			explode ();
		}
		
		// Holding boost charges wheel heat by 0.016 per step, so it is full after 63 steps.
		// Holding it longer then heats the kart.
		if ((((int)inputId == 0 && Input.GetKey(KeyCode.LeftShift) && boostPower >= 60f)
		    || (KarInput.GetKeyHard(inputId, KarKey.Boost) && boostPower >= 60f))) {

				wheelHeat += 0.016f;

				// Holding the boost past full charge builds heat.
				if (wheelHeat >= 1.0f)
					heatFactor = Mathf.Max (heatFactor + 0.008f, 0.008f);
				
				wheelHeat = Mathf.Min (wheelHeat, 1.0f);

		} else {


			// Releasing fires the stored charge once, because wheelHeat is reset to 0. Mutator 1
			// drops time scale to 0.1.
			if (wheelHeat > 0 && !KarInput.blocked) {
				if (CamScript.mutators[1])
					Time.timeScale = 0.1f;
			
				CamScript.singletonCam.boostPitch = 1f + Mathf.Sqrt(Random.Range (0, 1f));
				CamScript.singletonCam.boostSource.Play();
				boostFlashInst.bangOffset = Random.Range(0, 1f);
				boostFlashInst.renderer.material.SetFloat("_UVOffset2", Random.Range(0, 1f));
				boostFlashInst.intensity = Mathf.Lerp (5f, 7f, totalHeat);
				boostFlashInst.renderer.enabled = true;
				boostPower -= 60f;

				// The kick is (boostFactor - 0.4 × wheelSpeed) times Lerp(1, 2.7, totalHeat²). For
				// example, totalHeat 0.5 gives a multiplier of 1.425.
				rigidbody.velocity += rigidbody.transform.forward * (boostFactor - wheelSpeed * 0.4f)
					* Mathf.Lerp (1.0f, 2.7f, Mathf.Pow (totalHeat, 2));
				wheelHeat = 0;
			
			}
			// Regeneration is capped so boostPower never passes 100.
			boostPower += Mathf.Min (0.25f, 100f - boostPower);

			wheelHeat = Mathf.Max (wheelHeat - 0.032f, 0);
		}

		dropBoostInstance.renderer.material.SetFloat ("_Intensity", boostPower * 0.01f);
		// The boost glow shows heat only while a boost is affordable.
		dropBoostInstance.renderer.material.SetFloat ("_ExtraGlow", boostPower < 60f ? 0 : totalHeat);




		driveInput = driveUp - driveDown;
		
		// Handbrake on the ground fakes both pedals held, which routes into the branch that locks
		// the wheels.
		if (touchingGround && KarInput.GetKey(inputId, KarKey.HandBrake) != 0) {
			driveInput = 0;
			driveUp = 1;
			driveDown = 1;
		}
		
		// Forward ground speed measured against the moving surface velocity tempV, on x and z
		// only. In the air the wheels keep their current speed.
		if (touchingGround) {
			tempV = GetLocalVel ();
			targetWheelSpeed = (rigidbody.velocity.x - tempV.x) * rigidbody.transform.forward.x
				+ (rigidbody.velocity.z - tempV.z) * rigidbody.transform.forward.z;
		} else targetWheelSpeed = wheelSpeed;
		
		// Nested ifs: the else below pairs with driveUp == 0, and the following else-if pairs with
		// driveInput == 0. With no pedals, the wheels follow ground speed, clamped, then lose
		// wheelDrop without crossing zero.
		if (driveInput == 0) if (driveUp == 0) {
			if (touchingGround) {
				wheelSpeed = targetWheelSpeed;
				wheelSpeed = Mathf.Clamp (wheelSpeed, minWheelSpeed, maxWheelSpeed);
				
				wheelSpeed -= Mathf.Sign(wheelSpeed) * Mathf.Min (Mathf.Abs(wheelSpeed), wheelDrop);
			}
			
			engineSpeed -= Mathf.Sign (engineSpeed) * Mathf.Min (Mathf.Abs(engineSpeed), engineDrop);
		} else {
			wheelSpeed = 0;
			engineSpeed -= Mathf.Sign (engineSpeed) * Mathf.Min (Mathf.Abs(engineSpeed), engineDrop);
		} else if (Mathf.Abs (targetWheelSpeed) > Mathf.Abs (wheelSpeed) && Mathf.Sign (targetWheelSpeed) * Mathf.Sign (driveInput) >= 0) {
			wheelSpeed = targetWheelSpeed + driveInput * accelerateFactor;
			wheelSpeed = Mathf.Clamp (wheelSpeed, minWheelSpeed, maxWheelSpeed);
			// Engine speed never exceeds the absolute wheel speed.
			engineSpeed = Mathf.Min (engineSpeed + accelerateFactor * Mathf.Abs (driveInput), Mathf.Abs(wheelSpeed));
		} else if (wheelSpeed < 0 && driveInput > 0 || wheelSpeed > 0 && driveInput < 0) {
			wheelSpeed -= Mathf.Sign (wheelSpeed) * brakeFactor;
			engineSpeed -= Mathf.Sign (engineSpeed) * Mathf.Min (Mathf.Abs(engineSpeed), engineDrop);
		} else {
			engineSpeed = Mathf.Min (engineSpeed + accelerateFactor * Mathf.Abs (driveInput), Mathf.Abs(wheelSpeed));
			wheelSpeed += driveInput * accelerateFactor;
			wheelSpeed = Mathf.Clamp (wheelSpeed, minWheelSpeed, maxWheelSpeed);
		}
		
		turnInput = KarInput.GetKeyAdjusted(inputId, KarKey.Right) - KarInput.GetKeyAdjusted(inputId, KarKey.Left);
		spinSpeed += turnInput * turnRate;
		
		// The spin limit blends from tightSpinSpeed to maxSpinSpeed as |wheelSpeed| goes from 0 to
		// 160, so wheel speed 80 gives the midpoint. It is scaled by |turnInput|, so releasing
		// steering zeroes spinSpeed.
		temp = Mathf.Lerp (tightSpinSpeed, maxSpinSpeed, Mathf.Abs (wheelSpeed) / 160) * Mathf.Abs (turnInput);
		spinSpeed = Mathf.Clamp (spinSpeed, -temp, temp);
		
		if (touchingGround) {
			localVel = rigidbody.transform.forward * wheelSpeed;
		
			// Slip is the horizontal gap between the wheel-driven velocity and the actual velocity
			// relative to the surface, times 5 on out-of-bounds ground. Friction comes from the
			// lookup table.
			friction = GetFriction ((new Vector3(localVel.x, 0, localVel.z) - new Vector3(rigidbody.velocity.x - tempV.x, 0, rigidbody.velocity.z - tempV.z)).magnitude * (posColour.a > 0.5f ? 1f : 5f));
			
			temp = Mathf.Pow (friction, 1.2f);
			
			spinFriction = temp;
			
			// Horizontal velocity moves toward the wheel velocity by friction^1.2 each step.
			// Vertical velocity is left to physics.
			rigidbody.velocity = new Vector3 (Mathf.Lerp (rigidbody.velocity.x, localVel.x + tempV.x, temp),
			                                  rigidbody.velocity.y,
			                                  Mathf.Lerp (rigidbody.velocity.z, localVel.z + tempV.z, temp));
			
			// Yaw rate is pulled toward forward speed times spinSpeed, less the level's spin.
			// Turning therefore scales with speed and flips when reversing.
			rigidbody.angularVelocity = new Vector3 (rigidbody.angularVelocity.x,
			                                         Mathf.Lerp (rigidbody.angularVelocity.y,
			                                                     Vector3.Dot (rigidbody.transform.forward, rigidbody.velocity - tempV) * spinSpeed - GetAngleVel().y, spinFriction),
			                                         rigidbody.angularVelocity.z);
		}
		
		rigidbody.velocity = new Vector3 (rigidbody.velocity.x, rigidbody.velocity.y - gravityForce, rigidbody.velocity.z);
		
		// A more upright kart gets pMatUp and a mostly tipped one gets pMatDown.
		if (karUp.y >= 0.5f) {
			rigidbody.collider.material = pMatUp;
		} else {
			rigidbody.collider.material = pMatDown;
		}
		
		// Cleared after use so the coming physics step's collision callbacks report fresh contact.
		touchingGround = false;
		tipped = false;
		lastUp = karUp.y;

		// centerOfMass is local, so it is rotated into world space and offset by the body
		// position.
		worldCenterOfMass = transform.TransformDirection (rigidbody.centerOfMass);
		worldCenterOfMass += rigidbody.position;

		CamScript.karsActive[(int) inputId] = 1;
	}

	public virtual Vector3 GetLocalVel() {
		// Surface velocity of the spinning level at the kart. It crosses the absolute world
		// position, so the level turns about the world origin.
		if (!CamScript.levelSpins) return Vector3.zero;
		return Vector3.Cross (worldCenterOfMass, GetAngleVel());
	}
	
	public virtual Vector3 GetAngleVel() {
		if (!CamScript.levelSpins) return Vector3.zero;
		return CamScript.levelSpinVel;
	}
	
	public virtual void LateUpdate() {
		// The shadow projector points straight down, and its yaw follows the kart plus 90 degrees.
		DropProject.transform.eulerAngles = new Vector3 (90, transform.rotation.eulerAngles.y + 90, 0);
		DropProject.transform.position = transform.position;
		
		dropReflectionInstance.transform.position = new Vector3(transform.position.x, -transform.position.y, transform.position.z);
		// The reflection is pushed 10 units further from the camera. Its alpha fades with height:
		// 0.75 up to y = 10, and 0.375 at y = 20.
		dropReflectionInstance.transform.position += (dropReflectionInstance.transform.position - Camera.main.transform.position).normalized * 10;
		float temp = 0.75f / Mathf.Max (transform.position.y * 0.1f, 1);
		Color col = dropReflectionInstance.renderer.material.color;
		dropReflectionInstance.renderer.material.color = new Color (col.r, col.g, col.b, temp);
		dropReflectionInstance.transform.eulerAngles = new Vector3 (50, 0, 0);
		dropBoostInstance.transform.position = new Vector3(transform.position.x, transform.position.y - 4f, transform.position.z);
		dropBoostInstance.transform.eulerAngles = new Vector3 (0, 0, 0);
		boostFlashInst.transform.LookAt (Camera.main.transform.position);
		selectorInst.transform.LookAt (Camera.main.transform.position);

		dustEmitter.transform.position = transform.position;
		// Dust leaves with the kart's velocity plus the surface velocity, minus the wheel motion,
		// so it trails behind spinning wheels.
		dustEmitter.worldVelocity = rigidbody.velocity + GetLocalVel() - transform.forward * wheelSpeed;
	}
	
	public virtual void explode() {
		// Heat and dust are reset before the null check, so they still reset when there is no
		// rigidbody.
		timeOfDeath = Time.fixedTime;
		dustEmitter.maxEmission = 0;
		dustEmitter.minEmission = 0;
		wheelHeat = 0;
		heatFactor = 0;
		
		if (rigidbody == null)
			return;
		
		// Outside play, the kart only vanishes, with no effects or scoring.
		if (CamScript.mainMenu != MenuState.Playing && CamScript.mainMenu != MenuState.Paused) {
			dustEmitter.ClearParticles();
			gameObject.SetActive(false);
		} else {
			Debug.Log (inputId + " exploding!");
			CamScript.singletonCam.boomPitch = 0.5f + Mathf.Sqrt(Random.Range (0, 1f)) * 0.5f;
			CamScript.singletonCam.boomSource.Play();
			engineSpeed = 0;
			wheelSpeed = 0;
			
			myExplosion = (GameObject) Instantiate (explosion, rigidbody.position, Quaternion.identity);
			myExplosion.renderer.material.SetColor ("_Colour1", renderer.material.GetColor("_Colour1"));
			
			Instantiate (shockWave, rigidbody.position, Quaternion.identity);
			float distance;
			Vector3 away;

			// Each active kart that has touched ground is pushed away by explosionMagnitude /
			// max(1, √distance) / mass. A kart 16 units away gets a quarter of the force. The ball
			// below gets half of this.
			foreach (KarScript kar in CamScript.kars) {
				if (kar.gameObject.activeSelf && kar.touchedGround) {
					away = kar.rigidbody.position - transform.position;
					distance = Mathf.Max (1f, Mathf.Pow (away.magnitude, 0.5f));
					away.Normalize();
					kar.rigidbody.velocity += away * (explosionMagnitude / distance / kar.rigidbody.mass);
				}
			}
			
			away = CamScript.ballInstance.rigidbody.position - transform.position;
			distance = Mathf.Max (1f, Mathf.Pow (away.magnitude, 0.5f));
			away.Normalize();
			CamScript.ballInstance.rigidbody.velocity += away * (0.5f * (explosionMagnitude / distance) / CamScript.ballInstance.rigidbody.mass);
			
			// Scoring is skipped once the round is over. Modes 1 and 2 queue a delayed score
			// change; mode 0 only costs a life. In mode 1 with victory 1 the kart loses a point
			// with lives included and no direct life loss. An aggressor instead gains a point
			// while this kart loses a life. A self-inflicted death costs a point and a life.
			if (!CamScript.roundOver)
				if (CamScript.gameMode == 1 || CamScript.gameMode == 2) {
					delayedDingInst = (DelayedDingScript) Instantiate (delayedDing, rigidbody.position, Quaternion.identity);
					if (CamScript.gameMode == 1 && CamScript.victory == 1) {
						delayedDingInst.deltaScore = -1;
						delayedDingInst.index = (int) inputId;
						delayedDingInst.unDing = true;
						delayedDingInst.stopAtZero = true;
						delayedDingInst.livesToo = true;
					} else if (lastAggressor != null) {
						delayedDingInst.deltaScore = 1;
						delayedDingInst.index = (int) lastAggressor.inputId;
						lives--;
					} else {
						delayedDingInst.deltaScore = -1;
						delayedDingInst.index = (int) inputId;
						delayedDingInst.unDing = true;
						delayedDingInst.livesToo = true;
						lives--;
					}
				} else if (CamScript.gameMode == 0) --lives;
			
			timeForAggressorCredit = 0;
			lastAggressor = null;
			
			gameObject.SetActive(false);
		}
	}
	
	public bool justHadTheFlag;
	
	public virtual IEnumerator JustHadTheFlag() {
		// Waits 12 fixed steps, then clears the flag. While it is set, the kart that just lost the
		// flag cannot take it straight back.
		for (int i = 0; i < 12; ++i)
			yield return new WaitForFixedUpdate ();

		justHadTheFlag = false;
	}
	
	Color tempColor;
	
	public virtual void OnCollisionEnter(Collision collision) {
		KarScript kar = null;
		Vector3 normVel = Vector3.zero, away = Vector3.zero;
		float distance = 0;
		bool level = collision.gameObject.CompareTag ("Level");
		BallScript ball = null;

		if (collision.contacts.Length > 0 && !level) {
			// Non-level hits play a sound whose volume is (clamped normal speed × 0.005) squared.
			// A normal speed of 100 gives 0.25.
			audio.volume = Mathf.Pow (Mathf.Clamp (Vector3.Dot (collision.contacts[0].normal, collision.relativeVelocity) * 0.005f, 0, 1), 2.0f);
			audio.Play ();
		}
		
		kar = (KarScript) collision.gameObject.GetComponent (typeof(KarScript));
		ball = (BallScript) collision.gameObject.GetComponent (typeof(BallScript));
		if (kar != null || (ball != null && !ball.isHeavy)) {
			if (ball == null) {
				// Kart-on-kart hits cut roll and pitch spin to 10% to reduce flipping.
				rigidbody.angularVelocity = new Vector3 (rigidbody.angularVelocity.x * 0.1f, rigidbody.angularVelocity.y, rigidbody.angularVelocity.z);
				rigidbody.angularVelocity = new Vector3 (rigidbody.angularVelocity.x, rigidbody.angularVelocity.y, rigidbody.angularVelocity.z * 0.1f);
				
				if (!CamScript.teamEnabled || kar.teamChill != teamChill) {
					lastAggressor = kar;
					timeForAggressorCredit = 120;
				}
				
				// The flag passes from this kart to the other kart, unless that kart just lost it.
				// This kart is then shoved 75 units per second away.
				if (CamScript.singletonCam.captureFlagInstance.followTarget == (int) inputId && !kar.justHadTheFlag) {
					justHadTheFlag = true;
					StartCoroutine (JustHadTheFlag ());
					CamScript.singletonCam.captureFlagInstance.followTarget = (int) kar.inputId;
					tempColor = CamScript.kars[(int) kar.inputId].renderer.material.GetColor ("_Colour1");
					
					// The new holder's colour is rescaled to length 0.694 with green capped at
					// 0.5. This is skipped for black and for grey choice 13.
					temp = Mathf.Sqrt (tempColor.r * tempColor.r + tempColor.g * tempColor.g + tempColor.b * tempColor.b);
					if (temp > 0 && CamScript.kars[(int) kar.inputId].colourChoice != 13) {
						temp = 0.694f / temp;
						tempColor.r *= temp;
						tempColor.g *= temp;
						tempColor.b *= temp;
						tempColor.g = Mathf.Min (tempColor.g, 0.5f);
					}
					
					CamScript.singletonCam.captureFlagInstance.myChild.renderer.material.SetColor("_Colour1", tempColor);
					
					if (CamScript.teamEnabled)
						CamScript.singletonCam.captureFlagInstance.myChild.renderer.material.SetColor("_Light", CamScript.singletonCam.teamColours[kar.teamColourChoice]);
					else
						CamScript.singletonCam.captureFlagInstance.myChild.renderer.material.SetColor("_Light", kar.colourChoice != 13 ? CamScript.singletonCam.colours[kar.colourChoice] : Color.grey);
						
					CamScript.karLightUp[(int) kar.inputId] = 1f;
					
					away = transform.position - kar.transform.position;
					away.Normalize();
					rigidbody.velocity = rigidbody.velocity + away * 75f;
					
					// Only an opposing capture resets the flag's scoring timer, and only while
					// victory is not 1.
					if (!CamScript.teamEnabled || kar.teamChill != teamChill)
						if (CamScript.victory != 1)
							CamScript.singletonCam.captureFlagInstance.scoreGiveTimer = 0;
				}
			}
			
			// Mutator 0: a contact behind weakZ in local z explodes the kart. The first such
			// contact is enough, so the loop breaks.
			if (CamScript.mutators[0] && !selected && (ball != null || !CamScript.teamEnabled || (kar != null && kar.teamChill != teamChill))) {
				foreach (ContactPoint point in collision.contacts) {
					if (transform.InverseTransformPoint (point.point).z < weakZ) {
						if (ball != null && collision.contacts.Length > 0) {
							// If a ball caused the hit, the ball loses its horizontal velocity
							// along the contact normal.
							normVel = Vector3.Dot (collision.contacts[0].normal, collision.relativeVelocity) * collision.contacts[0].normal;
							normVel.y = 0;
							
							collision.rigidbody.velocity -= normVel;
						}
						
						Debug.Log ("Weak spot!");
						explode();
						
						break;
					}
				}
			}
		} else if (level) {
			if (rigidbody.transform.up.y > 0.5f) {
				touchingGround = true;
				touchedGround = true;
			} else {
				tipped = true;
				
				// When tipped, the contact point is pulled toward the surface velocity with
				// strength max(0.1, -up.y × 0.75), so it is 0.75 fully upside down. Yaw is eased
				// halfway toward cancelling the level's spin.
				away = Vector3.Cross (rigidbody.angularVelocity, collision.contacts[0].point - worldCenterOfMass) + rigidbody.velocity;
				ApplyPointVelocity (rigidbody, collision.contacts[0].point,
				                    (GetLocalVel () - away) * Mathf.Max(0.1f, -transform.up.y * 0.75f), 0.05f);
				rigidbody.angularVelocity = new Vector3 (rigidbody.angularVelocity.x,
				                                         Mathf.Lerp (rigidbody.angularVelocity.y, -GetAngleVel().y, 0.5f),
				                                         rigidbody.angularVelocity.z);
			}

			checkKarBallGoals ();
		}
		
		// A kart that was nearly upright loses 75% of its spin when it hits a kart or ball.
		if (lastUp > 0.9f)
			if (kar != null || ball != null)
				rigidbody.angularVelocity = rigidbody.angularVelocity * 0.25f;
	}

	public virtual void checkKarBallGoals() {
		if (CamScript.roundOver) return;

		// Game mode 4 with mutator 3: the flag carrier scores by reaching its own team's goal.
		// explode runs before the score increments, and CamScript.ding receives the old score.
		if (CamScript.gameMode == 4 && CamScript.mutators[3]
		    && CamScript.singletonCam.captureFlagInstance.followTarget == (int) inputId) {
			if (teamChill) {
				if (Vector3.Magnitude (rigidbody.position - CamScript.chillGoalPos) <= CamScript.chillGoalRange) {
					CamScript.chillGoodTime = Time.time;
					CamScript.chillLightUp = 1f;
					CamScript.ding (CamScript.chillScore);
					explode();

					++CamScript.chillScore;
					CamScript.camShake = 15;
					CamScript.chillScored = true;
					CamScript.respawnTriggering = true;
					CamScript.celebratingGoal = true;
					
					Debug.Log (CamScript.chillGoalPos.ToString ());
					Debug.Log (Vector3.Magnitude (rigidbody.position - CamScript.chillGoalPos).ToString());
					Debug.Log (CamScript.chillGoalRange.ToString ());
				}
			} else if (Vector3.Magnitude (rigidbody.position - CamScript.heatGoalPos) <= CamScript.heatGoalRange) {
				CamScript.heatGoodTime = Time.time;
				CamScript.heatLightUp = 1f;
				CamScript.ding (CamScript.heatScore);
				explode();

				++CamScript.heatScore;
				CamScript.camShake = 15;
				CamScript.chillScored = false;
				CamScript.respawnTriggering = true;
				CamScript.celebratingGoal = true;
				
				Debug.Log (CamScript.heatGoalPos.ToString ());
				Debug.Log (Vector3.Magnitude (rigidbody.position - CamScript.heatGoalPos).ToString());
				Debug.Log (CamScript.heatGoalRange.ToString ());
			}

			
		}
	}
	
	public virtual void OnCollisionStay(Collision collision) {
		if (collision.gameObject.CompareTag("Wall")) {
			// Counts as wall contact only when the normal opposes the facing by more than 0.7 in
			// dot product.
			if (Vector3.Dot (collision.contacts[0].normal, transform.forward) < -0.7f)
				goingAgainstAWall += 2f;
		} else if (collision.gameObject.CompareTag("Level")) {
			// Same ground and tip handling as OnCollisionEnter, except touchedGround is not set
			// here.
			if (rigidbody.transform.up.y > 0.5f) touchingGround = true;
			else {
				tipped = true;
				Vector3 away = Vector3.Cross (rigidbody.angularVelocity, collision.contacts[0].point - worldCenterOfMass) + rigidbody.velocity;
				ApplyPointVelocity (rigidbody, collision.contacts[0].point,
					(GetLocalVel () - away) * Mathf.Max(0.1f, -transform.up.y * 0.75f), 0.05f);
				rigidbody.angularVelocity = new Vector3 (rigidbody.angularVelocity.x,
				                                         Mathf.Lerp (rigidbody.angularVelocity.y, -GetAngleVel().y, 0.5f),
				                                         rigidbody.angularVelocity.z);
			}

			checkKarBallGoals ();
		}
	}
	
	/// <summary>
	/// The parameter names hide the inverseMoment field and the inherited rigidbody property inside
	/// both overloads.
	/// </summary>
	public virtual void ApplyPointVelocity(Rigidbody rigidbody, Vector3 position, Vector3 velocity) {
		ApplyPointVelocity (rigidbody, position, velocity, inverseMoment);
	}
	
	public virtual void ApplyPointVelocity(Rigidbody rigidbody, Vector3 position, Vector3 velocity, float inverseMoment) {
		// The lever arm uses the cached worldCenterOfMass, not the centre of mass of the body
		// passed in.
		Vector3 centerToPosition = position - worldCenterOfMass;
		
		Vector3 angularVelocity = Vector3.Cross (centerToPosition, velocity) * inverseMoment;
		
		// Splits the change so linear speed plus rotational speed at the point equals |velocity|.
		// For example, |v| = 2, |r| = 1 and |ω| = 2 give scale 0.5, so each part adds 1. A zero
		// denominator only occurs with zero velocity.
		float denom = angularVelocity.magnitude * centerToPosition.magnitude + velocity.magnitude;
		float scale = velocity.magnitude;
		
		if (denom != 0) scale = scale / denom;
		else scale = 1;
		
		rigidbody.velocity = rigidbody.velocity + velocity * scale;
		rigidbody.angularVelocity = rigidbody.angularVelocity + angularVelocity * scale;
	}
	
	public virtual float GetFriction(float diff) {
		float where = 0;
		
		diff *= inverseFrictionScale;
		
		// The integer part of the scaled slip picks a table slot and the fraction interpolates.
		// For example, 2.25 gives 0.75 × t[2] + 0.25 × t[3]. Scaled slip must be non-negative, and
		// 5 or more saturates at t[5].
		int rounded = Mathf.FloorToInt (diff);
		diff -= rounded;
		
		if (rounded >= 5) where = frictionLookup[5];
		else where = frictionLookup[rounded]
				                      *          (1 - diff) +
				                     frictionLookup[rounded + 1]
				                      *          diff;
		
		return where;
	}
}
