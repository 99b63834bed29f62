using UnityEngine;
using System.Collections.Generic;
using Framework;


public class LuckTable {
	public int turntableNum;
	public string turntableId;
	public int turnNums;
	public int turntableState;
	
	public List<string> sudokuItems = new List<string> ();
	public List<SudokuItemInfo> alreadyOpenItems = new List<SudokuItemInfo> ();
	
	public class SudokuItemInfo {
		public int pos;
		public string itemId;
	}
	
	/// <summary>
	/// Fields are read in the exact order the message lays them out, so moving any read shifts
	/// every later field.
	/// </summary>
	public void ReadFromNet (NetStream reader) {
		turntableNum = reader.ReadInt32 ();
		turntableId = reader.ReadString16 ();
		turnNums = reader.ReadInt32 ();
		turntableState = reader.ReadInt32 ();
		
		// Clearing first makes each push replace the previous state rather than append to it. A
		// count of zero leaves the list empty.
		sudokuItems.Clear ();
		int sudokuItems_Count = reader.ReadInt32 ();
		for(int i = 0; i < sudokuItems_Count; i++) {
			string tmp = reader.ReadString16();
			sudokuItems.Add (tmp); // 全部物品ID列表
		}
		
		alreadyOpenItems.Clear ();
		int alreadyOpenItems_Count = reader.ReadInt32 ();
		for(int i = 0; i < alreadyOpenItems_Count; i++) {
			SudokuItemInfo info = new SudokuItemInfo ();
			info.pos = reader.ReadInt32 ();
			info.itemId = reader.ReadString16 ();
			alreadyOpenItems.Add (info); // 已开启物品的列表
		}
	}

	// The push of the lucky turntable's state: after the login and a spin. The tree names no id; the server stand-in
	// sends the same number.
	public const int SC_LUCK_TABLE = 10209;

	[Net(1, NetRoleType.Self, SC_LUCK_TABLE)]
	static void LuckTableHandler (NetStream reader) {
		ANetModulesDataAtlas.luckytableInfo.ReadFromNet (reader);
	}
}
