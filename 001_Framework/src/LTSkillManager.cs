/// <summary>
/// Holds one MireViaSkill for each ArmySkill config entry, keyed by the config's string id, and
/// answers the skill views' queries about them. Initalize must run before any lookup, because
/// GetSkill indexes the dictionary directly and throws for an id it lacks. Clear keeps every entry
/// and only calls ClearServerData on each one. The two collection queries share GetSkillCollection,
/// which filters the entries with a predicate, groups the matching ids by skillType and sorts each
/// group with ComparisonSkill. The remaining methods turn skill type and army type codes into
/// localized text.
/// </summary>
internal class LTSkillManager : Framework.Singleton<LTSkillManager> {
	/// <summary>
	/// Keys are the ids that LTSkillProto and the views pass to GetSkill.
	/// </summary>
	private System.Collections.Generic.Dictionary<string, MireViaSkill> _ClientSkillDict = new System.Collections.Generic.Dictionary<string, MireViaSkill>();

	public void Initalize() {
		System.Collections.Generic.Dictionary<string, ArmySkill>.Enumerator enumerator = ADataAtlasManager.GetDataWithType<ArmySkill>().GetEnumerator();
		while (enumerator.MoveNext()) {
			// The indexer is used instead of Add, so a second Initalize replaces each entry with a
			// fresh MireViaSkill instead of throwing on a duplicate key.
			this._ClientSkillDict[enumerator.Current.Key] = MireViaSkill.create(enumerator.Current.Value);
		}
	}

	public void Clear() {
		System.Collections.Generic.Dictionary<string, MireViaSkill>.Enumerator enumerator = this._ClientSkillDict.GetEnumerator();
		while (enumerator.MoveNext()) {
			// Entries stay in the dictionary, so GetSkill still resolves every id after Clear.
			enumerator.Current.Value.ClearServerData();
		}
	}

	public MireViaSkill GetSkill(string id) {
		// Throws KeyNotFoundException for an id not loaded by Initalize; there is no null
		// fallback.
		return this._ClientSkillDict[id];
	}

	/// <summary>
	/// Each distinct skillType appears once, in the order it is first met while enumerating the
	/// skills.
	/// </summary>
	public System.Collections.Generic.List<int> GetArmySkillTypeList() {
		System.Collections.Generic.List<int> result = new System.Collections.Generic.List<int>();
		System.Collections.Generic.Dictionary<string, MireViaSkill>.Enumerator enumerator = this._ClientSkillDict.GetEnumerator();
		while (enumerator.MoveNext()) {
			int skillType = enumerator.Current.Value.SkillData.skillType;
			if (!result.Contains(skillType)) {
				result.Add(skillType);
			}
		}
		return result;
	}

	public System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>> GetHoldSkillCollection(ArmyType type) {
		return this.GetSkillCollection((System.Collections.Generic.Dictionary<string, MireViaSkill>.Enumerator entry) => {
			MireViaSkill value = entry.Current.Value;
			// Only owned skills pass. ShowTotal accepts every owned skill; otherwise the
			// armsTypeLimit strings must hold "0" or the army type's int value as text, e.g. a
			// type whose int is 2 matches a limit of ["1","2"].
			return value.IsOwner && (type == ArmyType.ShowTotal || value.SkillData.armsTypeLimit.Contains(0.ToString()) || value.SkillData.armsTypeLimit.Contains(((int)type).ToString()));
		});
	}

	public System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>> GetCanEquipSkillCollection(string armyId) {
		return this.GetSkillCollection(delegate(System.Collections.Generic.Dictionary<string, MireViaSkill>.Enumerator entry) {
			MireViaSkill value = entry.Current.Value;
			// Unowned or inactive skills are rejected before the army is looked up.
			if (!value.IsOwner || !value.IsActive) {
				return false;
			}
			Cards armyWithId = CardsManager.GetArmyWithId(armyId);
			// A skill qualifies when its limit holds "0" or the army's armyType text, its count of
			// using armies differs from assemblyUpperLimit, and the army has no slot for this
			// skill id. E.g. with a limit of 3, two using armies pass and three do not.
			return (value.SkillData.armsTypeLimit.Contains(0.ToString()) || value.SkillData.armsTypeLimit.Contains(armyWithId.army.armyType.ToString())) && value.SkillData.assemblyUpperLimit != CardsManager.GetArmyIdWithSkillId(entry.Current.Key).Count && armyWithId.GetSkillSlot(value.SkillData.id) == null;
		});
	}

	/// <summary>
	/// The predicate gets the enumerator on the current entry and reads key and value from Current.
	/// The result maps skillType to sorted ids; types with no match are absent, so nothing matching
	/// yields an empty dictionary.
	/// </summary>
	private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>> GetSkillCollection(System.Predicate<System.Collections.Generic.Dictionary<string, MireViaSkill>.Enumerator> func) {
		System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>> dictionary = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>>();
		System.Collections.Generic.Dictionary<string, MireViaSkill>.Enumerator enumerator = this._ClientSkillDict.GetEnumerator();
		while (enumerator.MoveNext()) {
			if (func.Invoke(enumerator)) {
				MireViaSkill value = enumerator.Current.Value;
				int skillType = value.SkillData.skillType;
				if (!dictionary.ContainsKey(skillType)) {
					dictionary.Add(skillType, new System.Collections.Generic.List<string>());
				}
				dictionary[skillType].Add(enumerator.Current.Key);
			}
		}
		System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<string>>.Enumerator enumerator2 = dictionary.GetEnumerator();
		while (enumerator2.MoveNext()) {
			// Each group is sorted only after grouping is complete.
			enumerator2.Current.Value.Sort(new System.Comparison<string>(this.ComparisonSkill));
		}
		return dictionary;
	}

	/// <summary>
	/// Sorts on three keys, each descending: the number of armies using the skill, then
	/// GetActiveProgress, then SkillData.id. E.g. if left is used by 2 armies and right by 0,
	/// 0.CompareTo(2) is negative, so left comes first.
	/// </summary>
	private int ComparisonSkill(string left, string right) {
		int count = CardsManager.GetArmyIdWithSkillId(left).Count;
		int count2 = CardsManager.GetArmyIdWithSkillId(right).Count;
		if (count != count2) {
			return count2.CompareTo(count);
		}
		MireViaSkill skill = this.GetSkill(left);
		MireViaSkill skill2 = this.GetSkill(right);
		int activeProgress = skill.GetActiveProgress();
		int activeProgress2 = skill2.GetActiveProgress();
		if (activeProgress != activeProgress2) {
			return activeProgress2.CompareTo(activeProgress);
		}
		return skill2.SkillData.id.CompareTo(skill.SkillData.id);
	}

	/// <summary>
	/// Only 1, 2 and 3 set a lookup key. A missing Stringcontent entry yields an empty string
	/// instead of null.
	/// </summary>
	public string GetTypeDesc(int skillType) {
		string id = string.Empty;
		switch (skillType) {
		case 1:
			id = "battle_skilltype";
			break;
		case 2:
			id = "command_skilltype";
			break;
		case 3:
			id = "pursue_skilltype";
			break;
		}
		Stringcontent dataWithTypeById = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(id);
		return (dataWithTypeById == null) ? string.Empty : dataWithTypeById.content;
	}

	/// <summary>
	/// Each entry is parsed with int.Parse, which throws on non-numeric text, and is cast to
	/// ArmyType. The texts are joined with ";", so ["1","3"] gives two names around one ";" and an
	/// empty list gives an empty string.
	/// </summary>
	public string GetArmyTypeDesc(System.Collections.Generic.List<string> armyTypeLimit) {
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = 0; i < armyTypeLimit.Count; i++) {
			ArmyType armytype = (ArmyType)int.Parse(armyTypeLimit[i]);
			string armyTypeDesc = this.GetArmyTypeDesc(armytype);
			if (i != 0) {
				stringBuilder.Append(";");
			}
			stringBuilder.Append(armyTypeDesc);
		}
		return stringBuilder.ToString();
	}

	public string GetArmyTypeDesc(ArmyType armytype) {
		string id = string.Empty;
		switch (armytype) {
		case ArmyType.MatchAll:
			// MatchAll recurses into the four concrete types and joins their texts with spaces.
			return string.Format("{0} {1} {2} {3}", new object[]
			{
				this.GetArmyTypeDesc(ArmyType.Soldier),
				this.GetArmyTypeDesc(ArmyType.Light),
				this.GetArmyTypeDesc(ArmyType.Heavy),
				this.GetArmyTypeDesc(ArmyType.Air)
			});
		case ArmyType.Soldier:
			id = "titleTypeIcon_soldier";
			break;
		case ArmyType.Light:
			id = "titleTypeIcon_tank";
			break;
		case ArmyType.Heavy:
			id = "titleTypeIcon_chariot";
			break;
		case ArmyType.Air:
			id = "titleTypeIcon_airplane";
			break;
		case ArmyType.ShowTotal:
			id = "all2";
			break;
		}
		return RedAlertTools.GetStringContentSafe(id);
	}
}
