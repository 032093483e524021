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
		configuredKeys = ((int[,])(Array.CreateInstance(typeof(int), new int[2]
		{
			24,
			11
		})));
		inputDigital = ((bool[,])(Array.CreateInstance(typeof(bool), new int[2]
		{
			24,
			11
		})));
		inputLast = ((bool[,])(Array.CreateInstance(typeof(bool), new int[2]
		{
			24,
			11
		})));
		inputInverted = ((bool[,])(Array.CreateInstance(typeof(bool), new int[2]
		{
			24,
			11
		})));
		botInputs = ((float[,])(Array.CreateInstance(typeof(float), new int[2]
		{
			11,
			11
		})));
		int num = default(int);
		num = 0;
		for (; num < 12; num++)
		{
			int num2 = default(int);
			num2 = 0;
			while (num2 <= 10)
			{
				inputDigital[num, num2] = true;
				inputInverted[num, num2] = false;
				inputLast[num, num2] = true;
				GetKeyDown((PlayerKey)num, (KarKey)num2);
				num2++;
			}
		}
		configuredKeys[0, 0] = (configuredKeys[0, 6] = 273);
		configuredKeys[0, 1] = (configuredKeys[0, 7] = 274);
		configuredKeys[0, 2] = (configuredKeys[0, 8] = 276);
		configuredKeys[0, 3] = (configuredKeys[0, 9] = 275);
		configuredKeys[0, 4] = 32;
		configuredKeys[0, 5] = 303;
		configuredKeys[0, 10] = 27;
		configuredKeys[1, 0] = (configuredKeys[1, 6] = 119);
		configuredKeys[1, 1] = (configuredKeys[1, 7] = 115);
		configuredKeys[1, 2] = (configuredKeys[1, 8] = 97);
		configuredKeys[1, 3] = (configuredKeys[1, 9] = 100);
		configuredKeys[1, 4] = 113;
		configuredKeys[1, 5] = 101;
		configuredKeys[1, 10] = 27;
		configuredKeys[2, 0] = (configuredKeys[2, 6] = 105);
		configuredKeys[2, 1] = (configuredKeys[2, 7] = 107);
		configuredKeys[2, 2] = (configuredKeys[2, 8] = 106);
		configuredKeys[2, 3] = (configuredKeys[2, 9] = 108);
		configuredKeys[2, 4] = 117;
		configuredKeys[2, 5] = 111;
		configuredKeys[2, 10] = 27;
		configuredKeys[3, 0] = (configuredKeys[3, 6] = 278);
		configuredKeys[3, 1] = (configuredKeys[3, 7] = 279);
		configuredKeys[3, 2] = (configuredKeys[3, 8] = 127);
		configuredKeys[3, 3] = (configuredKeys[3, 9] = 281);
		configuredKeys[3, 4] = 277;
		configuredKeys[3, 5] = 280;
		configuredKeys[3, 10] = 27;
		num = 4;
		for (; num < 12; num++)
		{
			inputDigital[num, 2] = (inputDigital[num, 3] = (inputDigital[num, 6] = (inputDigital[num, 7] = (inputDigital[num, 8] = (inputDigital[num, 9] = false)))));
			configuredKeys[num, 2] = (configuredKeys[num, 3] = (configuredKeys[num, 8] = (configuredKeys[num, 9] = 1)));
			configuredKeys[num, 6] = (configuredKeys[num, 7] = 2);
			inputInverted[num, 2] = (inputInverted[num, 8] = (inputInverted[num, 7] = true));
			configuredKeys[num, 0] = 0;
			configuredKeys[num, 1] = 2;
			configuredKeys[num, 4] = 1;
			configuredKeys[num, 5] = 3;
			configuredKeys[num, 10] = 19;
		}
		LoadKeys();
	}

	public static void LoadKeys()
	{
		int num = default(int);
		num = 0;
		while (num < 12)
		{
			int num2 = default(int);
			num2 = 0;
			while (num2 <= 10)
			{
				if (PlayerPrefs.HasKey(new StringBuilder(string.Empty).Append(num)
					.Append("_")
					.Append(num2)
					.Append("_input")
					.ToString()))
				{
					configuredKeys[num, num2] = PlayerPrefs.GetInt(new StringBuilder(string.Empty).Append(num)
						.Append("_")
						.Append(num2)
						.Append("_input")
						.ToString());
					inputDigital[num, num2] = PlayerPrefs.GetInt(new StringBuilder(string.Empty).Append(num)
						.Append("_")
						.Append(num2)
						.Append("_digital")
						.ToString()) > 0;
				}
				num2++;
			}
			num++;
		}
	}

	public static void SetKey(PlayerKey player, KarKey key, int input, bool isDigital)
	{
		configuredKeys[(int)player, (int)key] = input;
		inputDigital[(int)player, (int)key] = isDigital;
		inputLast[(int)player, (int)key] = true;
		GetKeyDown(player, key);
		PlayerPrefs.SetInt(new StringBuilder(string.Empty).Append(UnityScript.Lang.UnityBuiltins.parseInt((int)player)).Append("_").Append(UnityScript.Lang.UnityBuiltins.parseInt((int)key))
			.Append("_input")
			.ToString(), input);
		if (isDigital)
		{
			PlayerPrefs.SetInt(new StringBuilder(string.Empty).Append(UnityScript.Lang.UnityBuiltins.parseInt((int)player)).Append("_").Append(UnityScript.Lang.UnityBuiltins.parseInt((int)key))
				.Append("_digital")
				.ToString(), 1);
		}
		else
		{
			PlayerPrefs.SetInt(new StringBuilder(string.Empty).Append(UnityScript.Lang.UnityBuiltins.parseInt((int)player)).Append("_").Append(UnityScript.Lang.UnityBuiltins.parseInt((int)key))
				.Append("_digital")
				.ToString(), 0);
		}
	}

	public static float GetKey(PlayerKey player, KarKey key)
	{
		float num;
		if (blocked && key != KarKey.Pause && key != KarKey.Boost)
		{
			num = 0f;
		}
		else if ((int)player < 4)
		{
			num = ((!Input.GetKey((KeyCode)configuredKeys[(int)player, (int)key])) ? 0f : 1f);
		}
		else if ((int)player < 12)
		{
			if (inputDigital[(int)player, (int)key])
			{
				num = ((!Input.GetButton(new StringBuilder().Append(configuredKeys[(int)player, (int)key]).Append("button").Append((int)player - 4 + 1)
					.ToString())) ? 0f : 1f);
			}
			else if (inputInverted[(int)player, (int)key])
			{
				num = 0f - Input.GetAxisRaw(new StringBuilder().Append(configuredKeys[(int)player, (int)key]).Append("axis").Append((int)player - 4 + 1)
					.ToString());
			}
			else
			{
				num = Input.GetAxisRaw(new StringBuilder().Append(configuredKeys[(int)player, (int)key]).Append("axis").Append((int)player - 4 + 1)
					.ToString());
			}
		}
		else if ((int)player < 24)
		{
			num = botInputs[(int)player - 12, (int)key];
		}
		else
		{
			num = 0f;
		}
		return num;
	}

	public static float GetKeyAdjusted(PlayerKey player, KarKey key)
	{
		float num = GetKey(player, key);
		return (!(num > deadZone)) ? 0f : ((num < maxZone) ? Mathf.Pow((num - deadZone) / (maxZone - deadZone), 2f) : 1f);
	}

	public static bool GetKeyHard(PlayerKey player, KarKey key)
	{
		float num = GetKey(player, key);
		return num > deadZone;
	}

	public static bool GetKeyDown(PlayerKey player, KarKey key)
	{
		bool result;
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
