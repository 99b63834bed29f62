/*
 * Holds one player-owned card as read from a network stream, plus helpers that derive its rank,
 * level and fragment state from the Army table row fetched by cardId. ReadFromNet fills the fields
 * in a fixed wire order, rebuilds the countdown timers and the three skill slots, and only then
 * looks up army. Every rank, level and fragment helper dereferences army, so ReadFromNet must run,
 * or army must be set by hand, before any of them is used. rankupcost entries are
 * "fragmentId:count" strings indexed by rank; levelupcost entries are experience numbers indexed
 * by cardLevel.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Framework;

public class Cards
{
    /// <summary>
    /// 卡牌ID 唯一标示
    /// </summary>
    public string cardId = string.Empty;
    /// <summary>
    /// 卡牌阶级
    /// </summary>
    public int cardRank;
    /// <summary>
    /// 卡牌等级
    /// </summary>
    public int cardLevel;
    /// <summary>
    /// 经验
    /// </summary>
    public int cardExp;
    /// <summary>
    /// 士兵数量
    /// </summary>
    public int count;
    /// <summary>
    /// 最大士兵数量
    /// </summary>
    public int limitCount;
    /// <summary>
    /// 体力
    /// </summary>
    public int stamina;
    /// <summary>
    /// 体力上限
    /// </summary>
    public int staminaLimit;
    /// <summary>
    /// 编队序号
    /// </summary>
    public byte troopId;
    /// <summary>
    /// 编队槽位
    /// </summary>
    public byte troopSlotId;
    //开始生产保存的数据
    /// <summary>
    /// 生产数量
    /// </summary>
    public int consNumber;
    /// <summary>
    /// 生产时间
    /// </summary>
    public float consTime;

    /// <summary>
    /// Static table row for this card, looked up with cardId as the key; null until ReadFromNet
    /// finishes or a caller assigns it.
    /// </summary>
    public Army army;

    /// <summary>
    /// 保存计时器.
    /// </summary>
    Dictionary<string, BuildingTimer> timers = new Dictionary<string, BuildingTimer>();
    /// <summary>
    /// Timers keyed by timer type, cleared and refilled on every ReadFromNet.
    /// </summary>
    public Dictionary<string, Timer> countDown = new Dictionary<string, Timer>();

    public const string ARMY_CONSTRIPT = "ARMY_CONSTRIPT"; //"Constript"招募
    public const string ARMY_INJURED = "ARMY_INJURED"; 		//"Injured"治疗
    public const string ARMY_TIRED = "ARMY_TIRED";			

    /// <summary>
    /// 技能槽
    /// </summary>
    public List<skillSlot> skillSlots = new List<skillSlot>();

    /// <summary>
    /// 技能槽结构
    /// </summary>
    public class skillSlot
    {
        public int index;
        /// <summary>
        /// 是否锁定
        /// </summary>
        public byte isLock;
        /// <summary>
        /// 技能ID
        /// </summary>
        public string skillId;
        /// <summary>
        /// 技能等级
        /// </summary>
        public int skillLevel;
        /// <summary>
        /// 解析数据
        /// </summary>
        public void ReadFromNet(NetStream reader)
        {
            // The four reads must stay in this order and match the sender's layout, or every later
            // read in the stream is misaligned.
            index = reader.ReadInt32();
            isLock = reader.ReadByte();
            skillId = reader.ReadString16();
            skillLevel = reader.ReadInt32();
        }
    }
    /// <summary>
    /// True once no rankupcost entry exists beyond cardRank + 1; with 4 entries, cardRank 2 gives 4
    /// &gt; 3, so false, and cardRank 3 gives 4 &gt; 4, so true.
    /// </summary>
    public bool isSupremeRank
    {
        get
        {
            if (this.army.rankupcost.Count > this.cardRank + 1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// True when levelupcost has no entry at cardLevel; with 10 entries, cardLevel 10 is the cap.
    /// </summary>
    public bool isSupremeLevel
    {
        get
        {
            if (this.army.levelupcost.Count > this.cardLevel)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Parses the experience for the next level from the entry at cardLevel; returns 0 at the cap,
    /// and int.Parse throws if the entry is not numeric.
    /// </summary>
    public int GetLevelUpNeedExp()
    {
        if (this.army.levelupcost.Count > this.cardLevel)
        {
            return int.Parse(this.army.levelupcost[this.cardLevel]);
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// A cardLevel of 0 (not activated, see isAct) uses the entry at the current rank. Otherwise it
    /// uses the next rank's entry, or the last entry at the top rank. Only the part before the
    /// colon is returned, so "x:30" yields "x".
    /// </summary>
    public string GetNeedDebrisId()
    {
        if (this.cardLevel == 0)
        {
            return this.army.rankupcost[this.cardRank].Split(':')[0];
        }
        else
        {
            if (this.army.rankupcost.Count <= this.cardRank + 1)
            {
                return this.army.rankupcost[this.army.rankupcost.Count - 1].Split(':')[0];
            }
            else
            {
                return this.army.rankupcost[this.cardRank + 1].Split(':')[0];
            }
        }
    }

    /// <summary>
    /// Picks the same entry as GetNeedDebrisId but returns the count after the colon; at the top
    /// rank of an activated card it returns 0, so any owned count meets it, which is why callers
    /// also check isSupremeRank.
    /// </summary>
    public int GetNeedDebrisCount()
    {
        if (this.cardLevel == 0)
        {
            return int.Parse(this.army.rankupcost[this.cardRank].Split(':')[1]);
        }
        else
        {
            if (this.army.rankupcost.Count <= this.cardRank + 1)
            {
                return 0;
            }
            else
            {
                return int.Parse(this.army.rankupcost[this.cardRank + 1].Split(':')[1]);
            }
        }
    }

    /// <summary>
    /// Returns 1 or 0 rather than a bool, like isInTroop and isAct.
    /// </summary>
    public int isSelf(string id)
    {
        if (id == this.cardId)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    public int isInTroop
    {
        get
        {
            // A troopId of 0 means the card is not placed in any troop.
            if (this.troopId == 0)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
    }

    public int isAct
    {
        get
        {
            // A cardLevel of 0 marks a card that has not been activated yet.
            if (this.cardLevel == 0)
            {
                return 0;
            }
            else
            {
                return 1;
            }
        }
    }

    /// <summary>
    /// 卡牌解析.
    /// </summary>
    /// <param name="reader">网络流</param>
    public void ReadFromNet(NetStream reader)
    {
        this.cardId = reader.ReadString16();
        this.cardRank = reader.ReadInt32();
        this.cardLevel = reader.ReadInt32();
        this.cardExp = reader.ReadInt32();
        this.count = reader.ReadInt32();
        this.limitCount = reader.ReadInt32();
        this.stamina = reader.ReadInt32();
        this.staminaLimit = reader.ReadInt32();
        this.troopId = reader.ReadByte();
        this.troopSlotId = reader.ReadByte();
        this.consNumber = reader.ReadInt32();
        // The production time arrives as text and is parsed with the invariant culture, so "1.5"
        // reads the same on every device locale.
        this.consTime = float.Parse(reader.ReadString16(), CultureInfo.InvariantCulture);

        int timerCount = reader.ReadInt32();
        this.countDown.Clear();
        for (int i = 0; i < timerCount; i++)
        {
            BuildingTimer buildingTimer = new BuildingTimer();
            buildingTimer.ReadFromNet(reader);
            this.timers[buildingTimer.type] = buildingTimer;
            // The timer name joins cardId and type so each card and timer type pair gets its own
            // countdown.
            this.countDown[buildingTimer.type] = TimerManager.SetNoBuildingTimer(buildingTimer, this.cardId + buildingTimer.type);
        }

        this.skillSlots.Clear();
        // The stream always carries exactly three skill slots per card.
        for (int i = 0; i < 3; i++)
        {
            skillSlot ss = new skillSlot();
            ss.ReadFromNet(reader);
            this.skillSlots.Add(ss);
        }

        // Done last, after all reads, because the stream holds only the id and the helpers need
        // the table row.
        army = ADataAtlasManager.GetDataWithTypeById<Army>(this.cardId);
    }
    /// <summary>
    /// 根据技能ID取得技能槽
    /// </summary>
    /// <param name="skillId">卡牌技能ID</param>
    /// <returns>技能槽状态</returns>
    public skillSlot GetSkillSlot(string skillId)
    {
        // Returns the first slot whose skillId matches, or null when none does or the list is
        // null.
        for (int i = 0; this.skillSlots != null && i < this.skillSlots.Count; i++)
        {
            if (this.skillSlots[i].skillId == skillId) return this.skillSlots[i];
        }
        return null;
    }

}
