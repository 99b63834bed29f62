/*
 * Builds a tree of debug-menu nodes from every DebugAttribute on static members in this assembly.
 * BuildMenu scans the types, collects their namespaces, binds each attribute to its member and
 * registers it in MenuList by path. It then restores saved values from xmlConfig for entries with
 * SaveData set. Finally it splits each path on '/' into Menu nodes under a new Root. Menu nodes
 * track pressed state, which GetHeight and GetWidth use to size the open branch, and MenuParam
 * converts saved entries to and from "label:value" text.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Policy;

public class Debug_Menu
{

	/// <summary>
	/// Keyed by full menu path; a later attribute with the same path replaces the earlier one.
	/// </summary>
	public static Dictionary<string, DebugAttribute> MenuList = new Dictionary<string, DebugAttribute>();

	public static List<string> NameSpaces = new List<string>();

	public static void AddMenuItem(DebugAttribute attr)
	{
		MenuList[attr.MenuItem] = attr;
	}

	/// <summary>
	/// Each call rescans and adds to MenuList and NameSpaces without clearing them, and it replaces
	/// Root with a fresh tree.
	/// </summary>
	public static Menu BuildMenu()
	{
		Assembly asb = typeof(Debug_Menu).Assembly;

		Type[] allType = asb.GetTypes();
		foreach (Type type in allType)
		{
			if (!string.IsNullOrEmpty(type.Namespace)
				&& !NameSpaces.Contains(type.Namespace)
			)
				NameSpaces.Add(type.Namespace);

			// Only static members, public or not, are scanned; instance members never appear in
			// the menu.
			MemberInfo[] memInfos = type.GetMembers(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			foreach (MemberInfo memInfo in memInfos)
			{
				object[] attrs = memInfo.GetCustomAttributes(typeof(DebugAttribute), true);

				if (null != attrs && attrs.Length > 0)
				{
					// Only the first DebugAttribute on a member is used.
					var atttr = attrs[0] as DebugAttribute;
					if (atttr != null)
					{
						atttr.SetMemberInfo(memInfo);
						AddMenuItem(atttr);
					}
				}
			}
		}

		Root = new Menu("Root");
		foreach (var item in MenuList)
		{
			if (!string.IsNullOrEmpty(item.Key))
			{

				if (item.Value.SaveData)
				{
					// Saved values load before the node is added, so LoadParam may invoke members
					// during the build.
					if (xmlConfig.ContainsKey(item.Key))
					{
						item.Value.LoadParam(xmlConfig[item.Key]);
					}
				}

				var paths = item.Key.Split('/');
				Root.AddSubMenu(paths, 0, item.Value);
			}
		}


		return Root;
	}

	#region UI Problem

	#endregion

	public class Menu
	{
		public bool isPressed = false;

		public Menu parent = null;
		public Dictionary<string, Menu> SubMemus = new Dictionary<string, Menu>();
		public string menuName;
		public DebugAttribute attr;
		public float buttonSize = 1f;

		/// <summary>
		/// Counts rows. Normally this is the number of children; when simpleHight is false and a
		/// child is pressed, it is that child's index plus its height if larger. For example, with
		/// 4 children and the third pressed with 6 rows, the result is 2+6=8. Only the first
		/// pressed child is considered.
		/// </summary>
		public int GetHeight(bool simpleHight)
		{
			int selfHight = 0;
			int ret = SubMemus.Count;

			foreach (var item in SubMemus)
			{
				if (item.Value.isPressed)
				{
					int newHeight = item.Value.GetHeight(simpleHight);
					if (!simpleHight && (newHeight + selfHight) > ret)
					{
						return newHeight + selfHight;
					}

					return ret;
				}
				selfHight++;
			}

			return ret;
		}

		/// <summary>
		/// Width in button units: the widest child button, at least 1, plus the pressed child's
		/// subtree width; if several children are pressed, the last one counts.
		/// </summary>
		public float GetWidth()
		{
			float wSum = 0f;
			float maxWidth = 1f;

			foreach (var item in SubMemus)
			{
				if (item.Value.isPressed)
				{
					wSum = item.Value.GetWidth();
				}
				maxWidth = maxWidth > item.Value.buttonSize ? maxWidth : item.Value.buttonSize;
			}

			return wSum + maxWidth;

		}

		/// <summary>
		/// Unpresses the children, and with recursion the whole subtree; this node's own flag is
		/// untouched.
		/// </summary>
		public void ResetButton(bool recursion = false)
		{
			foreach (var item in SubMemus)
			{
				item.Value.isPressed = false;
				if (recursion)
				{
					item.Value.ResetButton(recursion);
				}
			}
		}

		public Menu(string menuName, Menu parent = null)
		{
			this.menuName = menuName;
			this.parent = parent;
		}

		/// <summary>
		/// Handles one path segment per call: "A/B/C" creates or reuses A and B and attaches attr
		/// to C only.
		/// </summary>
		public void AddSubMenu(string[] path, int index, DebugAttribute attr)
		{
			if (index < path.Length)
			{
				var key = path[index];
				if (!SubMemus.ContainsKey(key))
				{
					SubMemus.Add(key, new Menu(key, this));
				}

				if (index == path.Length - 1)
				{
					SubMemus[key].attr = attr;
				}
				else
				{
					SubMemus[key].AddSubMenu(path, index + 1, attr);
				}

				// Size is ceil(bytes/4)/2, clamped to 1–1.5: 5 bytes gives ceil(1.25)/2 = 1, and 9
				// bytes gives 3/2 = 1.5.
				int byteLen = System.Text.Encoding.Default.GetBytes(key).Length;
				float buttonSize = Mathf.CeilToInt((2f * byteLen) / 8f) / 2f;
				buttonSize = Mathf.Clamp(buttonSize, 1f, 1.5f);
				SubMemus[key].buttonSize = buttonSize;
			}
		}

	}

	#region test

	public static string filePath = null;
	public static Dictionary<string, MenuParam> xmlConfig = new Dictionary<string, MenuParam>();
	public static Menu Root;

	public class MenuParam
	{
		public string menuItem;
		public string typeName;
		public string value;
		public int version;
		/// <summary>
		/// Splits on commas and newlines, then each piece on ':'; pieces without exactly one colon
		/// and unknown labels are ignored, and a non-numeric version throws. For example
		/// "menuItem:A/B,version:2" sets two fields.
		/// </summary>
		public static MenuParam Parse(string data)
		{
			var ret = new MenuParam();

			string[] LinesParma = data.Split(new char[] { ',', '\n' });
			for (int i = 0; i < LinesParma.Length; i++)
			{
				string lineParma = LinesParma[i];

				string[] slList = lineParma.Split(new char[] { ':' });
				if (slList.Length == 2)
				{
					string lable = slList[0].Trim();
					string value = slList[1].Trim();
					switch (slList[0].Trim())
					{
						case "menuItem": ret.menuItem = value; break;
						case "typeName": ret.typeName = value; break;
						case "value": ret.value = value; break;
						case "version": ret.version = int.Parse(value); break;
					}
				}
			}

			return ret;
		}

		public override string ToString()
		{
			// Newline-separated output that Parse reads back.
			return string.Format("menuItem:{0}\ntypeName:{1}\nvalue:{2}\nversion:{3}", menuItem, typeName, value, version);
		}
	}

	public static void InitConfigXml()
	{
		// The file lives under Application.persistentDataPath.
		filePath = Path.Combine(Application.persistentDataPath, "Config.xml");
		ReadXML();
	}

	public static void WriteXML()
	{

	}

	public static void ReadXML()
	{

	}


	#endregion
}
