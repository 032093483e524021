/*
 * Turns configured keyboard keys, joystick buttons and axes, and bot values into per-player,
 * per-action floats, held in static tables indexed by player and action. Awake allocates the
 * tables, writes default bindings, then lets LoadKeys overwrite them with values saved in
 * PlayerPrefs, and SetKey rebinds and saves a single entry. GetKey reads the raw value,
 * GetKeyAdjusted and GetKeyHard apply the dead and max zones, and GetKeyDown compares each hard
 * reading against the one stored by its previous call.
 */
using System;
using System.Text;
using UnityEngine;

[Serializable]
public class KarInput : MonoBehaviour
{
	[NonSerialized]
	public static float deadZone = 0.4f;

	[NonSerialized]
	public static float maxZone = 0.9f;

	[NonSerialized]
	public static bool blocked = true;

	[NonSerialized]
	public static int[,] configuredKeys;

	[NonSerialized]
	public static bool[,] inputDigital;

	[NonSerialized]
	public static bool[,] inputLast;

	[NonSerialized]
	public static bool[,] inputInverted;

	[NonSerialized]
	public static float[,] botInputs;

	public virtual void Awake()
	{
		configuredKeys = new int[(int)PlayerKey.size, (int)KarKey.size];
		inputDigital = new bool[(int)PlayerKey.size, (int)KarKey.size];
		inputLast = new bool[(int)PlayerKey.size, (int)KarKey.size];
		inputInverted = new bool[(int)PlayerKey.size, (int)KarKey.size];
		// GetKey reads this by player minus B1, so the 11 rows must cover every player from B1 up
		// to size.
		botInputs = new float[11, (int)KarKey.size];
		for (int player = 0; player < (int)PlayerKey.B1; player++)
		{
			int key = 0;
			while (key < (int)KarKey.size)
			{
				inputDigital[player, key] = true;
				inputInverted[player, key] = false;
				// Because inputLast starts true, this GetKeyDown call returns false and stores the
				// current state, so a key already held at startup is not reported as a fresh
				// press.
				inputLast[player, key] = true;
				GetKeyDown((PlayerKey)player, (KarKey)key);
				key++;
			}
		}
		// Rows 0 to 3 get keyboard defaults: actions 0 to 3 and 6 to 9 share the same four keys,
		// and action 10 is always Escape.
		configuredKeys[0, 0] = (configuredKeys[0, 6] = (int)KeyCode.UpArrow);
		configuredKeys[0, 1] = (configuredKeys[0, 7] = (int)KeyCode.DownArrow);
		configuredKeys[0, 2] = (configuredKeys[0, 8] = (int)KeyCode.LeftArrow);
		configuredKeys[0, 3] = (configuredKeys[0, 9] = (int)KeyCode.RightArrow);
		configuredKeys[0, 4] = (int)KeyCode.Space;
		configuredKeys[0, 5] = (int)KeyCode.RightShift;
		configuredKeys[0, 10] = (int)KeyCode.Escape;
		configuredKeys[1, 0] = (configuredKeys[1, 6] = (int)KeyCode.W);
		configuredKeys[1, 1] = (configuredKeys[1, 7] = (int)KeyCode.S);
		configuredKeys[1, 2] = (configuredKeys[1, 8] = (int)KeyCode.A);
		configuredKeys[1, 3] = (configuredKeys[1, 9] = (int)KeyCode.D);
		configuredKeys[1, 4] = (int)KeyCode.Q;
		configuredKeys[1, 5] = (int)KeyCode.E;
		configuredKeys[1, 10] = (int)KeyCode.Escape;
		configuredKeys[2, 0] = (configuredKeys[2, 6] = (int)KeyCode.I);
		configuredKeys[2, 1] = (configuredKeys[2, 7] = (int)KeyCode.K);
		configuredKeys[2, 2] = (configuredKeys[2, 8] = (int)KeyCode.J);
		configuredKeys[2, 3] = (configuredKeys[2, 9] = (int)KeyCode.L);
		configuredKeys[2, 4] = (int)KeyCode.U;
		configuredKeys[2, 5] = (int)KeyCode.O;
		configuredKeys[2, 10] = (int)KeyCode.Escape;
		configuredKeys[3, 0] = (configuredKeys[3, 6] = (int)KeyCode.Home);
		configuredKeys[3, 1] = (configuredKeys[3, 7] = (int)KeyCode.End);
		configuredKeys[3, 2] = (configuredKeys[3, 8] = (int)KeyCode.Delete);
		configuredKeys[3, 3] = (configuredKeys[3, 9] = (int)KeyCode.PageDown);
		configuredKeys[3, 4] = (int)KeyCode.Insert;
		configuredKeys[3, 5] = (int)KeyCode.PageUp;
		configuredKeys[3, 10] = (int)KeyCode.Escape;
		for (int player = (int)PlayerKey.G1; player < (int)PlayerKey.B1; player++)
		{
			// For controller players these six actions read analog axes, and configuredKeys holds
			// the axis number rather than a key code.
			inputDigital[player, 2] = (inputDigital[player, 3] = (inputDigital[player, 6] = (inputDigital[player, 7] = (inputDigital[player, 8] = (inputDigital[player, 9] = false)))));
			configuredKeys[player, 2] = (configuredKeys[player, 3] = (configuredKeys[player, 8] = (configuredKeys[player, 9] = 1)));
			configuredKeys[player, 6] = (configuredKeys[player, 7] = 2);
			// Actions 2 and 3 both read axis 1, and action 2 is negated, so pushing that axis to
			// -1 gives action 2 a value of 1 and action 3 a value of -1, which GetKeyHard counts
			// as not pressed.
			inputInverted[player, 2] = (inputInverted[player, 8] = (inputInverted[player, 7] = true));
			configuredKeys[player, 0] = 0;
			configuredKeys[player, 1] = 2;
			configuredKeys[player, 4] = 1;
			configuredKeys[player, 5] = 3;
			configuredKeys[player, 10] = 19;
		}
		LoadKeys();
	}

	public static void LoadKeys()
	{
		int player = 0;
		while (player < (int)PlayerKey.B1)
		{
			int key = 0;
			while (key < (int)KarKey.size)
			{
				// Only entries saved under a key such as "2_5_input" replace the defaults. If
				// "_digital" is missing, GetInt returns 0 and the entry becomes analog.
				if (PlayerPrefs.HasKey(new StringBuilder(string.Empty).Append(player)
					.Append("_")
					.Append(key)
					.Append("_input")
					.ToString()))
				{
					configuredKeys[player, key] = PlayerPrefs.GetInt(new StringBuilder(string.Empty).Append(player)
						.Append("_")
						.Append(key)
						.Append("_input")
						.ToString());
					inputDigital[player, key] = PlayerPrefs.GetInt(new StringBuilder(string.Empty).Append(player)
						.Append("_")
						.Append(key)
						.Append("_digital")
						.ToString()) > 0;
				}
				key++;
			}
			player++;
		}
	}

	public static void SetKey(PlayerKey player, KarKey key, int input, bool isDigital)
	{
		configuredKeys[(int)player, (int)key] = input;
		inputDigital[(int)player, (int)key] = isDigital;
		// Resetting inputLast and sampling once keeps the rebinding press from firing GetKeyDown
		// right away.
		inputLast[(int)player, (int)key] = true;
		GetKeyDown(player, key);
		PlayerPrefs.SetInt(new StringBuilder(string.Empty).Append((int)player).Append("_").Append((int)key)
			.Append("_input")
			.ToString(), input);
		if (isDigital)
		{
			PlayerPrefs.SetInt(new StringBuilder(string.Empty).Append((int)player).Append("_").Append((int)key)
				.Append("_digital")
				.ToString(), 1);
		}
		else
		{
			PlayerPrefs.SetInt(new StringBuilder(string.Empty).Append((int)player).Append("_").Append((int)key)
				.Append("_digital")
				.ToString(), 0);
		}
	}

	public static float GetKey(PlayerKey player, KarKey key)
	{
		float value;
		// While blocked, only Pause and Boost pass through, and every other action reads 0.
		if (blocked && key != KarKey.Pause && key != KarKey.Boost)
		{
			value = 0f;
		}
		else if (player < PlayerKey.G1)
		{
			value = ((!Input.GetKey((KeyCode)configuredKeys[(int)player, (int)key])) ? 0f : 1f);
		}
		else if (player < PlayerKey.B1)
		{
			if (inputDigital[(int)player, (int)key])
			{
				// The input name joins the configured number, "button" and a 1-based controller
				// index, so button 3 on the first controller player is "3button1".
				value = ((!Input.GetButton(new StringBuilder().Append(configuredKeys[(int)player, (int)key]).Append("button").Append(player - PlayerKey.G1 + 1)
					.ToString())) ? 0f : 1f);
			}
			else if (inputInverted[(int)player, (int)key])
			{
				value = 0f - Input.GetAxisRaw(new StringBuilder().Append(configuredKeys[(int)player, (int)key]).Append("axis").Append(player - PlayerKey.G1 + 1)
					.ToString());
			}
			else
			{
				value = Input.GetAxisRaw(new StringBuilder().Append(configuredKeys[(int)player, (int)key]).Append("axis").Append(player - PlayerKey.G1 + 1)
					.ToString());
			}
		}
		else if (player < PlayerKey.size)
		{
			// Bot values come straight from botInputs with no clamping.
			value = botInputs[player - PlayerKey.B1, (int)key];
		}
		else
		{
			value = 0f;
		}
		return value;
	}

	public static float GetKeyAdjusted(PlayerKey player, KarKey key)
	{
		float value = GetKey(player, key);
		// Values at or below deadZone give 0, values at or above maxZone give 1, and values in
		// between are rescaled and squared: 0.65 gives ((0.65-0.4)/0.5)^2 = 0.25.
		return (!(value > deadZone)) ? 0f : ((value < maxZone) ? Mathf.Pow((value - deadZone) / (maxZone - deadZone), 2f) : 1f);
	}

	public static bool GetKeyHard(PlayerKey player, KarKey key)
	{
		float value = GetKey(player, key);
		return value > deadZone;
	}

	public static bool GetKeyDown(PlayerKey player, KarKey key)
	{
		bool result;
		// This reports a rising edge: it returns true only when the previous call saw no hard
		// press and this call does. Each call overwrites the stored state, so a second call in the
		// same frame returns false.
		if (inputLast[(int)player, (int)key])
		{
			inputLast[(int)player, (int)key] = GetKeyHard(player, key);
			result = false;
		}
		else
		{
			inputLast[(int)player, (int)key] = GetKeyHard(player, key);
			result = inputLast[(int)player, (int)key];
		}
		return result;
	}
}
