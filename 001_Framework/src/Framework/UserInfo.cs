/*
 * Keeps the logged-in player's profile, currencies, items and several timers in one object.
 * ReadFromNet parses a fixed-order server record field by field, so every read must match the wire
 * layout exactly. Along the way it registers timers with GameTimerManager or TimerManager. It also
 * fires ANotifications events when the head icon, level or gold changes. The other methods query
 * the stored state: the union, king and mayor flags, and lookups in itemDic that scan its values
 * and match on item id or on each item's configured buff.
 */
using DG.Tweening;
using Framework;
using System.Collections.Generic;
using UnityEngine;

namespace Framework
{
	public class UserInfo
	{
		public long shortID = 0L;

		public long joyId = 1L;

		public long countryId;

		public long unionId;

		public int newItemCount = 0;

		/// <summary>
		/// Keyed by a long; both lookup methods below scan its values rather than using the key.
		/// </summary>
		public Dictionary<long, GameItem> itemDic = new Dictionary<long, GameItem>();

		public bool isKing;

		public bool isMayor;

		/// <summary>
		/// Null when the last record carried no union cooldown.
		/// </summary>
		public BuildingTimer unionCD;

		public int userLevel;

		public long fightingForce;

		public long userExperience;

		public short stamina;

		public string userName;

		public byte userGender;

		public int money;

		public int krypton;

		public int gem;

		public int copper;

		public int silver;

		public int itemSize;

		public byte iconType;

		public byte iconId;

		public string iconName;

		public string token;

		public string regData = string.Empty;

		public int maxExpeditionQueueCount;

		public int leftSkillPoints;

		public List<string> HappenedGuideList = new List<string>();

		/// <summary>
		/// True until the first ReadFromNet completes.
		/// </summary>
		public bool isFisrtReceive = true;

		public bool isVirgin;

		public long playerCreateTime;

		public int timeZoneDifference;

		public List<float> expediteCateBuffList = new List<float>();

		public List<float> soldierFuZhongList = new List<float>();

		public long ArmySkillExp;

		public long ConscriptionRemain;

		public long ConscriptionLimit;

		public int attackMonstCount;

		public int attackMonstLimit;

		public int attackMonstBuyLimit;

		public int attackTimerCount;

		public Timer attackMonstTimer;

		public int maxMarchCountBasic = 0;

		public float maxMarchCountFactor = 0f;

		public bool landExpendable;

		public Timer expendTimer;

		public long preUnion = -1L;

		public Dictionary<string, HonorProcess> honorProcessDic = new Dictionary<string, HonorProcess>();

		public BuildingTimer playerCreate24H = new BuildingTimer();

		public virtual void ReadFromNet(NetStream reader)
		{
			// read at the login: the items of the account logged in before go (the server pushes this one's next)
			this.itemDic.Clear();
			this.joyId = reader.ReadInt64();
			this.shortID = reader.ReadInt64();
			this.unionId = reader.ReadInt64();
			this.isKing = (reader.ReadByte() == 1);
			this.isMayor = (reader.ReadByte() == 1);
			// An Int32 of 1 means a cooldown timer follows. Any other value means none, and the
			// timer is also removed from GameTimerManager so no old countdown stays registered.
			if (reader.ReadInt32() == 1)
			{
				this.unionCD = new BuildingTimer();
				this.unionCD.ReadFromNet(reader);
				GameTimerManager.Add("unionCD", this.unionCD, GameTimerType.UnionCD, null);
			}
			else
			{
				this.unionCD = null;
				GameTimerManager.Remove(GameTimerType.UnionCD, "unionCD");
			}
			// Sent as an Int32 although the field is a long.
			this.countryId = reader.ReadInt32();
			this.userName = reader.ReadString16();
			this.userGender = reader.ReadByte();
			// The previous icon values are kept so the head-change event fires only on a real
			// change; for example, type 0 with id 3 followed by type 0 with id 3 fires nothing.
			byte previousIconType = this.iconType;
			this.iconType = reader.ReadByte();
			// Type 0 carries a byte id and type 1 a String16 name; for any other type neither is
			// read and no event fires.
			if (this.iconType == 0)
			{
				byte previousIconId = this.iconId;
				this.iconId = reader.ReadByte();
				if (previousIconType != this.iconType || previousIconId != this.iconId)
				{
					ANotifications.OnUserHeadChanged();
				}
			}
			else if (this.iconType == 1)
			{
				string previousIconName = this.iconName;
				this.iconName = reader.ReadString16();
				if (previousIconType != this.iconType || previousIconName != this.iconName)
				{
					ANotifications.OnUserHeadChanged();
				}
			}
			// A stored level of 0 means no level yet, so the first record sets it silently. After
			// that, any difference, e.g. 5 then 6, fires the level-up event, the SDK call on
			// Android or the Windows editor, and a Facebook level event with fb_level 6.
			int newUserLevel = (int)reader.ReadByte();
			if (this.userLevel != 0 && this.userLevel != newUserLevel)
			{
				this.userLevel = newUserLevel;
				ANotifications.OnUserLevelUp();
				if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
				{
					SDKMsg.instance.SetCommon();
				}
				Dictionary<string, object> eventParameters = new Dictionary<string, object>
				{
					{
						"fb_level",
						newUserLevel
					}
				};
				FacebookHelper.Instance.LogAppEvent("fb_mobile_level_achieved", null, eventParameters);
			}
			else
			{
				this.userLevel = newUserLevel;
			}
			this.userExperience = reader.ReadInt64();
			this.stamina = (short)reader.ReadInt16();
			// The gold event fires only when the new amount differs from the stored one.
			int previousMoney = this.money;
			this.money = (int)reader.ReadInt32();
			if (previousMoney != this.money)
			{
				ANotifications.OnGoldChange();
			}
			this.krypton = (int)reader.ReadInt32();
			this.gem = (int)reader.ReadInt32();
			this.copper = (int)reader.ReadInt32();
			this.silver = (int)reader.ReadInt32();
			this.leftSkillPoints = (int)reader.ReadInt32();
			int happenedGuideCount = reader.ReadInt32();
			// The guide list is replaced, not merged.
			this.HappenedGuideList.Clear();
			for (int i = 0; i < happenedGuideCount; i++)
			{
				this.HappenedGuideList.Add(reader.ReadString16());
			}
			// An Int32 of 0 marks the player as virgin; any other value clears the flag.
			this.isVirgin = (reader.ReadInt32() == 0);
			this.maxExpeditionQueueCount = reader.ReadInt32();
			this.playerCreateTime = reader.ReadInt64();
			// Listeners run before the time zone and monster-attack fields below are read, so at
			// this point those still hold the previous record's values.
			ANotifications.OnUserInfoChanged();
			this.isFisrtReceive = false;
			HelpshiftManager.SetUserIdentifier(this.joyId.ToString());
			this.timeZoneDifference = reader.ReadInt32();
			this.attackMonstLimit = (int)reader.ReadInt32();
			this.attackMonstCount = (int)reader.ReadInt32();
			this.attackMonstBuyLimit = (int)reader.ReadInt32();
			this.attackTimerCount = (int)reader.ReadInt32();
			// A timer block follows only when the count is above 0; otherwise attackMonstTimer
			// keeps whatever it held before.
			if (this.attackTimerCount > 0)
			{
				BuildingTimer timer = new BuildingTimer();
				timer.ReadFromNet(reader);
				this.attackMonstTimer = TimerManager.SetNoBuildingTimer(timer, "");
			}
			// Same pattern: a timer follows only when this Int32 is positive, and expendTimer is
			// otherwise left as it was.
			this.landExpendable = (reader.ReadInt32() > 0);
			if (this.landExpendable)
			{
				BuildingTimer timer2 = new BuildingTimer();
				timer2.ReadFromNet(reader);
				this.expendTimer = TimerManager.SetNoBuildingTimer(timer2, "");
			}
		}

		/// <summary>
		/// A union id of 0 means the player is in no union.
		/// </summary>
		public bool isJoinUnion()
		{
			return this.unionId != 0L;
		}

		public bool IsKing()
		{
			return this.isKing;
		}

		public bool IsMayor()
		{
			return this.isMayor;
		}

		/// <summary>
		/// Matches on the item's id field rather than the dictionary key and returns the first hit
		/// in enumeration order. If several entries share an id, which one comes back is not fixed.
		/// </summary>
		public bool TryGetItemWithItemId(string itemId, out GameItem gameItem)
		{
			foreach (KeyValuePair<long, GameItem> current in this.itemDic)
			{
				if (current.Value.id == itemId)
				{
					gameItem = current.Value;
					return true;
				}
			}
			gameItem = null;
			return false;
		}

		/// <summary>
		/// Looks each item up in ADataAtlasManager and keeps those whose buffList string equals
		/// buffId; items with no config entry are skipped. The out list is never null, and it is
		/// empty exactly when the result is false.
		/// </summary>
		public bool TryGetItemsWithBuffId(string buffId, out List<GameItem> gameItems)
		{
			bool result = false;
			gameItems = new List<GameItem>();
			foreach (KeyValuePair<long, GameItem> current in this.itemDic)
			{
				Item dataWithTypeById = ADataAtlasManager.GetDataWithTypeById<Item>(current.Value.id);
				if (dataWithTypeById != null && dataWithTypeById.buffList == buffId)
				{
					gameItems.Add(current.Value);
					result = true;
				}
			}
			return result;
		}
	}
}
