/*
 * Holds the state of the match camera controller: mostly static fields shared across this partial
 * class, plus art, level and audio data filled in the inspector. Start registers the instance as
 * singletonCam, creates twenty kars and one ball, loads saved settings from PlayerPrefs and starts
 * a bot coroutine for each of kars 12 to 19. OnGUI picks a menu drawer by mainMenu. ding and
 * unDing play a score beep through singletonCam, and the two weak-spot methods swap the glow
 * texture on every kar.
 */
using System;
using UnityEngine;

public partial class CamScript : MonoBehaviour
{
	//Game and round state
	public static float camShake;
	public static bool canFall = true;
	public static bool celebratingGoal;
	public static int currentLevelIndex;
	public static int gameMode;
	public static MenuState mainMenu;
	/// <summary>
	/// Index 0 switches the weak-spot glow; indices 2 and 3 decide whether a ball is spawned.
	/// </summary>
	public static bool[] mutators = new bool[4];
	public static bool respawnTriggering;
	public static int roundNum;
	public static bool roundOver;
	public static CamScript singletonCam;
	public KarScript karPrefab;
	public BallScript ballPrefab;
	/// <summary>
	/// A negative value means no start countdown is running before the first round sets it.
	/// </summary>
	public static float startupCountdown = -2;
	public static bool teamEnabled;
	public static int victory;
	/// <summary>
	/// -1 means no winner yet; initialiseKars resets it to -1 each round.
	/// </summary>
	public static int winnerId = -1;

	//Kars, scores and per-kar arrays (kars 0-3 keyboards, 4-11 pads, 12-19 bots)
	public static float[] badTime = new float[20];
	public static float chillBadTime;
	public static float chillGoodTime;
	public static float chillLightUp;
	public static int chillRoundsWon;
	public static int chillScore;
	public static bool chillScored;
	public static float[] goodTime = new float[20];
	public static float heatBadTime;
	public static float heatGoodTime;
	public static float heatLightUp;
	public static int heatRoundsWon;
	public static int heatScore;
	public static float[] karLightUp = new float[20];
	public static KarScript[] kars = new KarScript[20];
	/// <summary>
	/// Used as flags, where a value above 0 means active; initialiseKars sets it to 1 for each kar
	/// it spawns.
	/// </summary>
	public static float[] karsActive = new float[20];
	public static string[] karScoreStrings = new string[20];
	public static int scoreLimit;
	public static int[] targetIndices = new int[] {-1, -1, -1, -1, -1, -1, -1, -1};

	//Ball, goals, flags
	public static float ballActive;
	public static BallScript ballInstance;
	public CaptureFlagScript captureFlagInstance;
	/// <summary>
	/// The two goals sit 400 apart on the x axis, each with a 40-unit range.
	/// </summary>
	public static Vector3 chillGoalPos = new Vector3(-200, 0, 0);
	public static float chillGoalRange = 40;
	public GameObject flagInstance;
	public static Vector3 heatGoalPos = new Vector3(200, 0, 0);
	public static float heatGoalRange = 40;
	public Vector3 zeroFlagVec;

	//Level data (filled in the inspector, 8 level slots)
	public BackgroundImageScaler bDropInstance;
	public Texture[] levelClouds;
	public float[] levelFlagY;
	public GameObject levelParent;
	public Renderer[] levelRenderer;
	public GameObject[] levels;
	public bool[] levelSpawnCycle;
	public Mesh[] levelSpawnMesh;
	public static bool levelSpins;
	public static Vector3 levelSpinVel;
	public bool[] levelSplitTeams;
	public Texture2D[] levelTex;
	public Transform[] levelTransform;
	public Texture2D[] levelZones;
	public static float overGrowthRadius;
	public Texture2D[] safetyTex;
	public Material sandyDropMat;
	public Material standardDropMat;
	public Texture textureGlow;
	public Texture textureNoGlow;
	public GameObject thisLevel;
	public GameObject titleCard;

	//Round rules and results
	public float breakTheTie;
	public int currentLeader;
	public int currentLeaderScore;
	public bool isGame;
	public bool isTie;
	public float lifeChoice;
	public int lifeLimit;
	/// <summary>
	/// lifeLimits, scoreLimits, timeLimits and roundsChoices are indexed by flooring the matching
	/// choice float.
	/// </summary>
	public int[] lifeLimits = new int[] {1, 3, 5, 10};
	public bool oldOvertime;
	public bool overtime;
	public float roundsChoice;
	public int[] roundsChoices = new int[] {1, 2, 3, 5};
	public int runnerUpScore;
	public float scoreChoice;
	public int[] scoreLimits = new int[] {5, 10, 15, 25};
	public bool showScores;
	public float timeChoice;
	public float timeLimit;
	public float[] timeLimits = new float[] {60, 120, 180, 300};
	public bool winByTwo;

	//Gamble
	public int bidConfirm = -1;
	public int gambleAnte = 5;
	public int gambleBetter;
	public int gambleLossValue = -10;
	public float gambleMenuOffsetConst = 400;
	public float gambleMenuOffsetFactor;
	public float gambleMenuOffsetVel;
	public bool[] gamblePassed = new bool[8];
	public bool gambleResults;
	public int gambleTarget = -1;
	public string gambleTargetString;
	public int[] gambleTimes = new int[8];
	public int[] gambleValues = new int[8];
	public int gambleWinValue = 30;
	public bool gambleWon;
	public bool givingAnte;
	public int passConfirm = -1;
	public int quitConfirm = -1;
	public int restartConfirm = -1;
	public int targetValue;

	//GUI: skin, textures, layout (art filled in the inspector)
	public Texture addHover;
	public Texture addOff;
	public Texture addOn;
	public Texture bigHover;
	public Texture bigOff;
	public Texture bigOn;
	public Texture blankBar;
	public Texture buttonOff;
	public Texture buttonOn;
	public Texture buttonOnHover;
	public Texture buttonOver;
	public int buttonPressNum;
	public Color[] colours = new Color[] {new Color(0.9f, 0.1f, 0.1f), new Color(0.1f, 0.3f, 0.9f), new Color(0.1f, 0.8f, 0.2f), new Color(0.9f, 0.8f, 0.1f), new Color(0.9f, 0.5f, 0.1f), new Color(0.6f, 0.2f, 0.8f), new Color(0.1f, 0.8f, 0.8f), new Color(0.9f, 0.3f, 0.6f), new Color(0.5f, 0.3f, 0.1f), new Color(0.6f, 0.9f, 0.2f), new Color(0.2f, 0.2f, 0.5f), new Color(0.9f, 0.9f, 0.9f), new Color(0.1f, 0.1f, 0.1f), Color.grey};
	public Texture exHover;
	public Texture exOn;
	public Texture gambleBettTex;
	public Texture gamblePassTex;
	public Texture gamblePendTex;
	public Texture gambleTargTex;
	public Texture gambleXTex;
	public Texture h_ante;
	public Texture h_bid;
	public Texture h_denied;
	public Texture h_score;
	public Vector2 headingOffset;
	public Texture[] headingTex;
	public Texture iconBot;
	public Texture iconBotOn;
	public Texture iconGamepad;
	public Texture iconGamepadOn;
	public Texture iconKey;
	public Texture iconKeyOn;
	public bool isDemo;
	public float mainMenuOffset;
	public float mainMenuOffsetVel;
	public GUISkin mainSkin;
	public Vector3 offsetVec;
	public Vector3 scale = Vector3.one;
	public Texture scoreBar;
	public float scoreOffsetChillX;
	public float scoreOffsetChillY;
	public float scoreOffsetHeatX;
	public float scoreOffsetHeatY;
	public float[] scoreOffsetX = new float[20];
	public float[] scoreOffsetY = new float[20];
	public Matrix4x4 swapMat;
	/// <summary>
	/// Index 0 is orange-toned and index 1 blue-toned.
	/// </summary>
	public Color[] teamColours = new Color[] {new Color(0.694f, 0.35f, 0), new Color(0, 0.35f, 0.694f)};
	public Texture topTex;
	public Texture underIconDark;
	public Texture underIconLight;
	public Texture underIconMedium;

	//Input and cursors (8 pad cursors)
	public bool[] anyButtonUsed = new bool[20];
	public bool[] anyGamepad = new bool[8];
	public bool[] cursorActivated = new bool[8];
	public float[] cursorHovering = new float[8];
	public Vector2[] cursorPosition = new Vector2[8];
	public bool[,] everyGamepadButton = new bool[8, 20];
	public int gamepadResponsible;
	public bool mouseLeftUsed;

	//Audio
	public AudioSource beepSource;
	public float boomPitch = 1;
	public AudioSource boomSource;
	public float boostPitch = 1;
	public AudioSource boostSource;
	public AudioClip introFile;
	public AudioClip introFillFile;
	public AudioSource musicSource;
	public AudioClip outroFile;
	public AudioSource outroSource;
	public float rumblePitch = 1;
	public AudioSource rumbleSource;

	//Settings
	public bool antiAliasing = true;
	public float boostOpaq = 1;
	public bool doDing = true;
	public bool isFullScreen = true;
	public float lastBoostOpaq;
	public bool lastDoDing;
	public bool lastFullScreen;
	public bool lastMusicOn;
	public float lastVolume;
	public bool musicOn = true;
	public bool pausedSettings;
	public bool trained;
	public bool trainingMode;

	//Camera framing and timing
	public float borderLeft = 0.25f;
	public float borderLower = 0.25f;
	public float borderRight = 0.75f;
	public float borderUpper = 0.75f;
	public Vector3 camVel;
	public float lastRealTime;
	public float maxDist;
	/// <summary>
	/// Screen-space bounds that CalculateScreenPositions widens from tempScreenPos.
	/// </summary>
	public Vector3 maxScreenPos;
	public float maxTimeScale = 1;
	public float minDist = 200;
	public Vector3 minScreenPos;
	public float realDeltaTime;
	public float retreatSpeed = 10;
	public float strafeSpeed = 10;
	public float targetDist = 0.5f;
	public Vector3 tempScreenPos;
	public float upperTargetDist = 0.9f;

	//Bots and shared scratch
	public BotState[] BotStates = new BotState[8];
	public bool[] handyCheckList = new bool[8];
	/// <summary>
	/// Shared scratch counters; sortSpawnMesh uses i as its loop variable.
	/// </summary>
	public int i;
	public int j;
	public int k;
	public int l;
	public int m;
	public int n;
	public Color overlayColour;
	public Vector3 safetyDir;
	public float targDist;
	public float temp;
	public float temp2;
	public Color tempColor;
	public Vector3 tempVec;
	public Vector3 tempVec2;

	public virtual void Start()
	{
		// Must run before ding, unDing or anything else that goes through singletonCam.
		singletonCam = this;
		for (int karIndex = 0; karIndex < kars.Length; karIndex++)
		{
			kars[karIndex] = (KarScript)Instantiate(karPrefab, Vector3.zero, Quaternion.identity);
			// Each kar's inputId equals its array index, which spawnPos relies on when it indexes
			// karsActive.
			kars[karIndex].inputId = (PlayerKey)karIndex;
		}
		ballInstance = (BallScript)Instantiate(ballPrefab, new Vector3(0, 100, 0), Quaternion.identity);

		// Anti-aliasing is stored as 4 or 0 and read back as any non-zero value. Every setting
		// defaults to the current field value when no key is saved.
		antiAliasing = PlayerPrefs.GetInt("AA", antiAliasing ? 4 : 0) != 0;
		// The last* copies keep the loaded values, so later changes can be compared against them.
		isFullScreen = lastFullScreen = PlayerPrefs.GetInt("Fullscreen", isFullScreen ? 1 : 0) == 1;
		AudioListener.volume = lastVolume = PlayerPrefs.GetFloat("VOL", AudioListener.volume);
		musicOn = lastMusicOn = PlayerPrefs.GetInt("MUS", musicOn ? 1 : 0) == 1;
		doDing = lastDoDing = PlayerPrefs.GetInt("DING", doDing ? 1 : 0) == 1;
		boostOpaq = lastBoostOpaq = PlayerPrefs.GetFloat("BOOST", boostOpaq);
		trained = PlayerPrefs.GetInt("TRAINED", trained ? 1 : 0) == 1;

		// One bot coroutine per bot slot, matching the eight BotStates.
		for (int botId = 12; botId < 20; botId++)
		{
			StartCoroutine(BotAI((PlayerKey)botId));
		}
	}

	public virtual void OnGUI()
	{
		// Unity calls OnGUI once per GUI event, so each call in a drawTop state starts a new
		// drawTop coroutine. States without a case draw nothing here.
		switch (mainMenu)
		{
			case MenuState.LevelSelect: StartCoroutine(drawTop(0)); break;
			case MenuState.Rules: StartCoroutine(drawTop(1)); break;
			case MenuState.PlayerSelect: StartCoroutine(drawTop(2)); break;
			case MenuState.MutatorSelect: StartCoroutine(drawTop(3)); break;
			case MenuState.Gambling: GUIGamble(); break;
			case MenuState.Settings: drawSettings(); break;
		}
	}

	public static void ding(int score)
	{
		if (singletonCam.doDing)
		{
			// Pitch rises by 5% per point of score magnitude: a score of 4 gives 1.2.
			singletonCam.beepSource.pitch = 1 + Mathf.Abs(score) * 0.05f;
			singletonCam.beepSource.Play();
		}
	}

	public static void unDing(int score)
	{
		if (singletonCam.doDing)
		{
			// The reciprocal of the ding pitch, so a score of 4 gives 1/1.2 ≈ 0.83.
			singletonCam.beepSource.pitch = 1 / (1 + Mathf.Abs(score) * 0.05f);
			singletonCam.beepSource.Play();
		}
	}

	public virtual void enableWeakSpot()
	{
		// Applies to all twenty kars, whether or not they are in play.
		foreach (KarScript kar in kars)
		{
			kar.renderer.material.SetTexture("_GlowMap", textureGlow);
		}
	}

	public virtual void disableWeakSpot()
	{
		foreach (KarScript kar in kars)
		{
			kar.renderer.material.SetTexture("_GlowMap", textureNoGlow);
		}
	}
}
