/// <summary>
/// Static handlers, registered through Framework.Net attributes, decode server messages about army
/// skills. They write the results into LTSkillManager's skills and ANetModulesDataAtlas.userInfo,
/// then announce the changes as EventDispatcher string events. SkillCellView listens for
/// "SkillDataChanged" and SkillDetailView for "SkillOperation". SendInstruction_SkillOperation
/// writes the request for instruction 242, whose reply ReceiveInstruction_SkillOperation reads.
/// Every handler casts the stream to HighPerformanceNetStream, and that cast throws for any other
/// NetStream.
/// </summary>
internal class LTSkillProto {
	[Framework.Net(1, 0, 10119)]
	public static void ReceiveMoudle_AllSkill(Framework.NetStream reader) {
		// An Int32 count prefixes the records. Each record is parsed on the same reader, so the
		// stream position moves from one record to the next.
		int skillCount = ((Framework.HighPerformanceNetStream)reader).ReadInt32();
		for (int i = 0; i < skillCount; i++) {
			LTSkillProto.ReceiveMoudle_OneSkill(reader);
		}
	}

	[Framework.Net(1, 0, 10120)]
	public static void ReceiveMoudle_OneSkill(Framework.NetStream reader) {
		string text = ((Framework.HighPerformanceNetStream)reader).ReadString16();
		// The id must already be in LTSkillManager, or GetSkill throws. ReadFromNet then consumes
		// the rest of this record.
		MireViaSkill skill = Framework.Singleton<LTSkillManager>.Instance.GetSkill(text);
		skill.ReadFromNet(reader);
		// The event fires once per skill, so a bulk message of n skills raises n events.
		Framework.EventDispatcher.TriggerEvent<string>("SkillDataChanged", text);
	}

	[Framework.Net(1, 0, 10121)]
	public static void ReceiveMoudle_PlayerParams(Framework.NetStream reader) {
		int paramCount = ((Framework.HighPerformanceNetStream)reader).ReadInt32();
		for (int i = 0; i < paramCount; i++) {
			// Each param is a byte tag. Only the three handled tags read an Int64 value after it;
			// any other tag reads nothing more, and the next iteration reads the following byte as
			// a tag.
			Framework.PlayerParam b = (Framework.PlayerParam)((Framework.HighPerformanceNetStream)reader).ReadByte();
			if (b != Framework.PlayerParam.ArmySkillExp) {
				if (b != Framework.PlayerParam.ConscriptionRemain) {
					if (b == Framework.PlayerParam.ConscriptionLimit) {
						ANetModulesDataAtlas.userInfo.ConscriptionLimit = ((Framework.HighPerformanceNetStream)reader).ReadInt64();
					}
				} else {
					ANetModulesDataAtlas.userInfo.ConscriptionRemain = ((Framework.HighPerformanceNetStream)reader).ReadInt64();
				}
			} else {
				ANetModulesDataAtlas.userInfo.ArmySkillExp = ((Framework.HighPerformanceNetStream)reader).ReadInt64();
				// Only the exp change raises an event; the conscription values update without one.
				Framework.EventDispatcher.TriggerEvent("SkillExpChanged");
			}
		}
	}

	[Framework.Net(0, 0, 240)]
	public static void ReceiveInstruction_ActiveSkill(Framework.NetStream reader) {
	}

	[Framework.Net(0, 0, 242)]
	public static void ReceiveInstruction_SkillOperation(Framework.NetStream reader) {
		byte b = ((Framework.HighPerformanceNetStream)reader).ReadByte();
		UnityEngine.Debug.LogError(string.Format("ReceiveInstruction_SkillOperation result => {0}", b));
		// A result byte of 0 is the only case that reads the type byte and raises
		// "SkillOperation".
		if (0 == b) {
			byte type = ((Framework.HighPerformanceNetStream)reader).ReadByte();
			Framework.EventDispatcher.TriggerEvent<int>("SkillOperation", (int)type);
		}
	}

	/// <summary>
	/// Writes, in order: 242, the operation byte, the skill id, then the army id, which is the
	/// reverse of the parameter order. An Int32 holdId follows only when operationId is 0.
	/// SkillDetailView sends 0 to equip, 1 to unload and 2 to upgrade.
	/// </summary>
	public static void SendInstruction_SkillOperation(byte operationId, string armyId, string skillId, int holdId = -1) {
		Framework.ANetManager.SocketGameSend(delegate (Framework.NetStream writer) {
			((Framework.HighPerformanceNetStream)writer).WriteInt32(242);
			((Framework.HighPerformanceNetStream)writer).WriteByte(operationId);
			((Framework.HighPerformanceNetStream)writer).WriteString16(skillId);
			((Framework.HighPerformanceNetStream)writer).WriteString16(armyId);
			if (0 == operationId) {
				((Framework.HighPerformanceNetStream)writer).WriteInt32(holdId);
			}
		}, null);
	}
}
