/*
 * Wraps an ArmySkill record with parsed lookup tables, a formatting template for its description,
 * and server state on ownership and activation. create builds the object and parses everything
 * once: colon-separated effect values per level, css key/value pairs, level-up costs and the
 * description placeholders. GetDesc later fills the template for a given level from the effect
 * tables. ReadFromNet and ClearServerData set and reset the activation counters that
 * GetActiveProgress turns into a percentage.
 */
using Framework;
using System;
using System.Collections.Generic;

internal class MireViaSkill
{
    public static MireViaSkill create(ArmySkill armySkill)
    {
        MireViaSkill retSkill = new MireViaSkill();
        retSkill.SkillData = armySkill;
        retSkill.Initalize();
        return retSkill;
    }

    public ArmySkill SkillData;
    /// <summary>
    /// One array per effect entry, split on ':'; column i holds the value for level i+1.
    /// </summary>
    public List<string[]> EffectData = new List<string[]>();
    public Dictionary<string, string> CSSDict = new Dictionary<string, string>();
    public Dictionary<int, int> LevelUpCostDict = new Dictionary<int, int>();
    /// <summary>
    /// Key is the description rewritten with string.Format slots {0}, {1}, and so on; value lists,
    /// per slot, the effect index and whether to append %.
    /// </summary>
    public KeyValuePair<string, List<LTTuple<int, bool>>> Desc;

    public bool IsOwner { get; private set; }
    public bool IsActive { get; private set; }
    public int CurrentActiveCount { get; private set; }
    public int ActiveRequireCount { get; private set; }

    private MireViaSkill()
    {
    }

    private void Initalize()
    {
        string[] tempArray;
        for (int index = 0; (SkillData.effectData != null && index < SkillData.effectData.Count); index++)
        {
            string effectStr = SkillData.effectData[index];
            tempArray = effectStr.Split(':');
            EffectData.Add(tempArray);
        }

        for (int index = 0; (SkillData.css != null && index < SkillData.css.Count); index++)
        {
            string cssStr = SkillData.css[index];
            tempArray = cssStr.Split(':');
            // Entries without a colon are skipped; a repeated key keeps its last value.
            if (tempArray.Length < 2)
                continue;
            CSSDict[tempArray[0]] = tempArray[1];
        }

        for (int index = 0; (SkillData.levelupCost != null && index < SkillData.levelupCost.Count); index++)
        {
            string costStr = SkillData.levelupCost[index];
            tempArray = costStr.Split(':');
            // Each cost entry must be two integers such as 3:500, or int.Parse throws and creation
            // fails.
            LevelUpCostDict[int.Parse(tempArray[0])] = int.Parse(tempArray[1]);
        }

        // 字符解析
        int cindex = 0;
        string desc = RedAlertTools.GetStringContentSafe(SkillData.skillDescription);
        List<LTTuple<int, bool>> argDatas = new List<LTTuple<int, bool>>();
        // Matches a brace, one digit, any number of % signs and a closing brace, such as {2} or
        // {2%}.
        System.Text.RegularExpressions.MatchCollection mcs = new System.Text.RegularExpressions.Regex("{[0-9]%*}", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Matches(desc);
        // Walks the matches from the end so that each edit never shifts the Index of the matches
        // still to be handled.
        for (int idx = mcs.Count - 1; idx >= 0; idx--)
        {
            System.Text.RegularExpressions.Match mc = mcs[idx];

            string mcValue = mc.Value.Substring(1, mc.Value.Length - 2);
            bool mcIsPercent = mcValue.EndsWith("%");
            int mcIdx = 0;
            if (!int.TryParse(mcIsPercent ? mcValue.Substring(0, mcValue.Length - 1) : mcValue, out mcIdx))
            {
                continue;
            }
            // Placeholders are 1-based; any that name no existing effect stay in the text
            // unchanged.
            mcIdx -= 1;
            if (EffectData.Count <= mcIdx || mcIdx < 0)
                continue;
            // Replaces the digit and % signs with the next slot number, keeping both braces.
            // Example: "Hit {1}, {2%}" becomes "Hit {1}, {0}", with slot 0 = (1, percent) and slot
            // 1 = (0, plain).
            desc = MergeStrUtil.MergeStr(MergeStrUtil.Direction.Forward, desc.Substring(0, mc.Index + 1), cindex.ToString(), desc.Substring(mc.Index + mc.Value.Length - 1));
            argDatas.Add(new LTTuple<int, bool>(mcIdx, mcIsPercent));
            cindex++;
        }

        Desc = new KeyValuePair<string, List<LTTuple<int, bool>>>(desc, argDatas);
    }

    public void ReadFromNet(NetStream reader)
    {
        IsOwner = true;
        // Field order must match the server message: flag, then current count, then required
        // count.
        IsActive = reader.ReadBoolean();
        CurrentActiveCount = reader.ReadInt32();
        ActiveRequireCount = reader.ReadInt32();
    }

    public void ClearServerData()
    {
        // Resets activation only; IsOwner keeps its value.
        IsActive = false;
        CurrentActiveCount = 0;
        ActiveRequireCount = 0;
    }

    public string GetDesc(int level)
    {
        if (level < 1) level = 1;

        if (0 == Desc.Value.Count)
            return Desc.Key;

        string[] args = new string[Desc.Value.Count];
        for (int index = 0; index < Desc.Value.Count; index++)
        {
            LTTuple<int, bool> description = Desc.Value[index];
            // Levels past the last column reuse it: with values 10:20:30, level 5 picks index 2
            // and gives 30.
            int tempIndex = EffectData[description.Item1].Length - 1;
            string tempArg = EffectData[description.Item1][Math.Min(tempIndex, level - 1)] + (description.Item2 ? "%" : "");
            args[index] = L2RUtils.MergeColorLabel("FF4200FF", tempArg);
        }

        return string.Format(Desc.Key, args);
    }

    public int GetActiveProgress()
    {
        if (0 == ActiveRequireCount)
            return 0;

        // Integer percent, multiplied before dividing: 3 of 8 gives 37.
        return 100 * CurrentActiveCount / ActiveRequireCount;
    }

    public string Icon
    {
        get
        {
            return CSSDict.ContainsKey("icon") ? CSSDict["icon"] : string.Empty;
        }
    }
}
