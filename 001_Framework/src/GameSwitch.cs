/*
 * Keeps a static table of server-sent feature switches, each name mapped to an open-flag byte and
 * an ordering number. ReadFromNet replaces the whole table. Every query treats a missing name like
 * a closed one, so before the first read all buttons are closed and GetPaySwitch yields "0,0".
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;

public class GameSwitch
{
	public const string GAMESWITCHACTIVITY = "GameSwitch.Activity";

	/// <summary>
	/// Key is the open flag and Value is the order number used by GetButtonList.
	/// </summary>
	private static Dictionary<string, KeyValuePair<byte, int>> GameSwitches = new Dictionary<string, KeyValuePair<byte, int>>();

	public static void ReadFromNet(NetStream reader)
	{
		// Clearing first matters because Add throws on a name already present; a name repeated
		// within one record still throws.
		GameSwitches.Clear();
		int num = (int)reader.ReadInt32();
		for (int i = 0; i < num; i++)
		{
			string key = reader.ReadString16();
			byte key2 = reader.ReadByte();
			int value = (int)reader.ReadInt32();
			KeyValuePair<byte, int> value2 = new KeyValuePair<byte, int>(key2, value);
			GameSwitches.Add(key, value2);
		}
	}

	/// <summary>
	/// Keeps only names whose flag is exactly 1 and returns them sorted by ascending order number;
	/// names absent from the table are dropped. Example: A (1, 3), B (1, 1) and C (0, 2) go in, and
	/// B then A come out.
	/// </summary>
	public static List<string> GetButtonList(List<string> btnName)
	{
		List<KeyValuePair<string, int>> openSwitches = new List<KeyValuePair<string, int>>();
		List<string> openButtons = new List<string>();
		foreach (string item in btnName)
		{
			if (GameSwitches.ContainsKey(item) && GameSwitches[item].Key == 1)
			{
				openSwitches.Add(new KeyValuePair<string, int>(item, GameSwitches[item].Value));
			}
		}
		openSwitches.Sort((KeyValuePair<string, int> kv1, KeyValuePair<string, int> kv2) => kv1.Value - kv2.Value);
		using (List<KeyValuePair<string, int>>.Enumerator enumerator = openSwitches.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, int> current = enumerator.Current;
				openButtons.Add(current.Key);
			}
			return openButtons;
		}
	}

	public static bool IsBtnOpen(string name)
	{
		return GameSwitches.ContainsKey(name) && GameSwitches[name].Key == 1;
	}

	/// <summary>
	/// Builds two comma-separated flags, GPMODE then PDMODE, each 1 when present with a nonzero
	/// flag; e.g. GPMODE open and PDMODE absent gives "1,0". The trailing comma is removed at the
	/// end.
	/// </summary>
	public static string GetPaySwitch()
	{
		string text = string.Empty;
		if (!GameSwitches.ContainsKey("GPMODE") || GameSwitches["GPMODE"].Key == 0)
		{
			text += "0,";
		}
		else
		{
			text += "1,";
		}
		if (!GameSwitches.ContainsKey("PDMODE") || GameSwitches["PDMODE"].Key == 0)
		{
			text += "0,";
		}
		else
		{
			text += "1,";
		}
		text = text.Remove(text.Length - 1);
		return text;
	}

	/// <summary>
	/// Unlike the button checks, any nonzero flag counts as open here.
	/// </summary>
	public static bool GetSocialCenterSwitch()
	{
		if (!GameSwitches.ContainsKey("FBMODE") || GameSwitches["FBMODE"].Key == 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Reads the same FBMODE switch as GetSocialCenterSwitch, so the two always agree.
	/// </summary>
	public static bool GetAccountBindingSwitch()
	{
		if (!GameSwitches.ContainsKey("FBMODE") || GameSwitches["FBMODE"].Key == 0)
		{
			return false;
		}
		return true;
	}

	public static bool GetKochavaSwitch()
	{
		if (!GameSwitches.ContainsKey("KOCHAVA") || GameSwitches["KOCHAVA"].Key == 0)
		{
			return false;
		}
		return true;
	}
}
