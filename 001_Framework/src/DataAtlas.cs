/*
 * Holds one serialized list of rows per row type inside a Unity ScriptableObject and copies those
 * rows into a two-level lookup that the caller owns. Initialize walks the lists in a fixed order.
 * For each row type it finds or creates the inner dictionary stored under typeof(T).GetHashCode()
 * in the outer dictionary, then files every row under the text of its id. The outer dictionary is
 * the only shared state, and existing buckets are reused, not cleared. Calling Initialize for
 * several atlases against the same dictionary therefore merges them, and later rows replace
 * earlier ones with the same id text. A null or empty list still leaves a bucket for its type in
 * the dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity can create and save instances of this type as assets. The public list fields are what its
/// serializer stores, and it stores them by field name, so renaming a field detaches the data
/// already saved under the old name.
/// </summary>
public class DataAtlas : ScriptableObject
{
	public long crc32;
	/// <summary>
	/// Every list below holds rows whose type must expose an id and convert to DataBase, because
	/// Initialize files each row by data.id in a Dictionary&lt;string,DataBase&gt;. A list added
	/// here stays invisible to lookups until Initialize gets a matching block.
	/// </summary>
	public List<Activeextrainfo> ActiveextrainfoList;
	public List<Activereward> ActiverewardList;
	public List<Alliance> AllianceList;
	public List<Alliancegiftlevel> AlliancegiftlevelList;
	public List<Alliancemembers> AlliancemembersList;
	public List<Allianceresearch> AllianceresearchList;
	public List<Allianceshop> AllianceshopList;
	public List<Alliancetask> AlliancetaskList;
	public List<Alliancetaskreward> AlliancetaskrewardList;
	public List<Alliancetechlevel> AlliancetechlevelList;
	public List<Army> ArmyList;
	public List<ArmySkill> ArmySkillList;
	public List<Basebuildingslot> BasebuildingslotList;
	public List<Baseland> BaselandList;
	public List<Blackshop> BlackshopList;
	public List<Blackshopcost> BlackshopcostList;
	public List<Buff> BuffList;
	public List<Building> BuildingList;
	public List<Buildingcomponent> BuildingcomponentList;
	public List<Buildinglevel> BuildinglevelList;
	public List<Buildqueue> BuildqueueList;
	public List<CGWorldMap> CGWorldMapList;
	public List<Checkreward> CheckrewardList;
	public List<Citybuff> CitybuffList;
	public List<Cityinitialize> CityinitializeList;
	public List<Cityres> CityresList;
	public List<Droppool> DroppoolList;
	public List<Emojilist> EmojilistList;
	public List<Equip> EquipList;
	public List<Facebookreward> FacebookrewardList;
	public List<Flag> FlagList;
	public List<Flageffects> FlageffectsList;
	public List<FontType> FontTypeList;
	public List<Governmentpost> GovernmentpostList;
	public List<Guide> GuideList;
	public List<Heroicon> HeroiconList;
	public List<Heroinfostatistic> HeroinfostatisticList;
	public List<Honorwall> HonorwallList;
	public List<Iconlist> IconlistList;
	public List<Item> ItemList;
	public List<Itembox> ItemboxList;
	public List<Itemquality> ItemqualityList;
	public List<Jurisdictionbutton> JurisdictionbuttonList;
	public List<Languagelist> LanguagelistList;
	public List<Lottery> LotteryList;
	public List<Lotterypool> LotterypoolList;
	public List<Materials> MaterialsList;
	public List<Module> ModuleList;
	public List<Monster> MonsterList;
	public List<Monsterrefresh> MonsterrefreshList;
	public List<Npccity> NpccityList;
	public List<Onlinereward> OnlinerewardList;
	public List<Physicalexertiontype> PhysicalexertiontypeList;
	public List<Pushnotification> PushnotificationList;
	public List<Radar> RadarList;
	public List<RandomEvent> RandomEventList;
	public List<Randomreward> RandomrewardList;
	public List<Rankinglist> RankinglistList;
	public List<Resatlasmapping> ResatlasmappingList;
	public List<Resourcefield> ResourcefieldList;
	public List<Resourceload> ResourceloadList;
	public List<Resourcerefresh> ResourcerefreshList;
	public List<Resourcestype> ResourcestypeList;
	public List<Ruins> RuinsList;
	public List<Ruinscheckpoin> RuinscheckpoinList;
	public List<Shop> ShopList;
	public List<Skill> SkillList;
	public List<Soldierstt> SoldiersttList;
	public List<Sound> SoundList;
	public List<Stringcontent> StringcontentList;
	public List<Task1> Task1List;
	public List<Task2> Task2List;
	public List<Tech> TechList;
	public List<Techtree> TechtreeList;
	public List<Techupgrade> TechupgradeList;
	public List<Tiledrandomrules> TiledrandomrulesList;
	public List<Troopsitemshop> TroopsitemshopList;
	public List<Turntable> TurntableList;
	public List<Userlevel> UserlevelList;
	public List<View> ViewList;
	public List<Vipbufftype> VipbufftypeList;
	public List<Viplevel> ViplevelList;
	public List<Viptimeshop> ViptimeshopList;
	public List<Weixinsignreward> WeixinsignrewardList;
	public List<Worldbuilding> WorldbuildingList;
	public List<Worldbuildinglevel> WorldbuildinglevelList;
	public List<Worldexplain> WorldexplainList;


	/// <summary>
	/// Merges every list into dataDic in place and returns nothing. dataDic must not be null,
	/// because the first ContainsKey would throw. Rows must not be null, because reading data.id
	/// would throw partway through. The outer key is typeof(T).GetHashCode(), so a reader must use
	/// that same expression for the same type to find a table. The inner key is the id's ToString
	/// text, e.g. an id printing as 1001 is stored under "1001".
	/// </summary>
	public void Initialize(Dictionary<int, Dictionary<string,DataBase>> dataDic)
	{
		// Find-or-create: an existing bucket is reused with its contents kept. A new bucket is
		// stored in dataDic before any row is read, so the type is registered even when its list
		// is null or empty.
		Dictionary<string,DataBase> datas;
		if(dataDic.ContainsKey(typeof(Activeextrainfo).GetHashCode()))
		{
			datas = dataDic[typeof(Activeextrainfo).GetHashCode()];
		}
		else
		{
			datas = new Dictionary<string,DataBase>();
			dataDic[typeof(Activeextrainfo).GetHashCode()] = datas;
		}
		// The counter is declared once and reset to 0 before each later loop. A block without the
		// reset would start at the previous table's final count and skip rows.
		int i=0;
		// The null check sits in the loop condition, so a null list acts like an empty one instead
		// of throwing, and the bucket created above stays as it was.
		while(ActiveextrainfoList != null && i < ActiveextrainfoList.Count)
		{
			var data = ActiveextrainfoList[i];
			var key = data.id.ToString();
			// Add throws on a key already present, so repeats are routed to the replacing indexer.
			// Example: rows at indexes 2 and 5 that both have id 7 leave the index-5 row under
			// "7". A row with id 7 left by an earlier call is replaced the same way.
			if(datas.ContainsKey(key))
			{
				datas[key] = data;
			}
			else
			{
				datas.Add(key,data);
			}
			i++;
		}

		// Separate variables datas1, datas2 and so on are needed because every bucket variable
		// lives in the one method scope. data and key are declared inside each loop body, so their
		// names can be reused.
		Dictionary<string,DataBase> datas1;
		if(dataDic.ContainsKey(typeof(Activereward).GetHashCode()))
		{
			datas1 = dataDic[typeof(Activereward).GetHashCode()];
		}
		else
		{
			datas1 = new Dictionary<string,DataBase>();
			dataDic[typeof(Activereward).GetHashCode()] = datas1;
		}
		i=0;
		while(ActiverewardList != null && i < ActiverewardList.Count)
		{
			var data = ActiverewardList[i];
			var key = data.id.ToString();
			if(datas1.ContainsKey(key))
			{
				datas1[key] = data;
			}
			else
			{
				datas1.Add(key,data);
			}
			i++;
		}

		// Only AllianceList is read and it is not altered, so afterwards its rows are reachable
		// both through the field and through the bucket under typeof(Alliance).GetHashCode().
		Dictionary<string,DataBase> datas2;
		if(dataDic.ContainsKey(typeof(Alliance).GetHashCode()))
		{
			datas2 = dataDic[typeof(Alliance).GetHashCode()];
		}
		else
		{
			datas2 = new Dictionary<string,DataBase>();
			dataDic[typeof(Alliance).GetHashCode()] = datas2;
		}
		i=0;
		while(AllianceList != null && i < AllianceList.Count)
		{
			var data = AllianceList[i];
			var key = data.id.ToString();
			if(datas2.ContainsKey(key))
			{
				datas2[key] = data;
			}
			else
			{
				datas2.Add(key,data);
			}
			i++;
		}

		// Each block takes its outer key from its own type. If two row types ever gave the same
		// hash code, they would share one bucket, and the later block would replace same-id rows
		// of the earlier one.
		Dictionary<string,DataBase> datas3;
		if(dataDic.ContainsKey(typeof(Alliancegiftlevel).GetHashCode()))
		{
			datas3 = dataDic[typeof(Alliancegiftlevel).GetHashCode()];
		}
		else
		{
			datas3 = new Dictionary<string,DataBase>();
			dataDic[typeof(Alliancegiftlevel).GetHashCode()] = datas3;
		}
		i=0;
		while(AlliancegiftlevelList != null && i < AlliancegiftlevelList.Count)
		{
			var data = AlliancegiftlevelList[i];
			var key = data.id.ToString();
			if(datas3.ContainsKey(key))
			{
				datas3[key] = data;
			}
			else
			{
				datas3.Add(key,data);
			}
			i++;
		}

		// Reused buckets keep old entries. If dataDic already held Alliancemembers rows under "1"
		// and "2" and this list holds only id 2, "1" survives and "2" now points to the new row.
		Dictionary<string,DataBase> datas4;
		if(dataDic.ContainsKey(typeof(Alliancemembers).GetHashCode()))
		{
			datas4 = dataDic[typeof(Alliancemembers).GetHashCode()];
		}
		else
		{
			datas4 = new Dictionary<string,DataBase>();
			dataDic[typeof(Alliancemembers).GetHashCode()] = datas4;
		}
		i=0;
		while(AlliancemembersList != null && i < AlliancemembersList.Count)
		{
			var data = AlliancemembersList[i];
			var key = data.id.ToString();
			if(datas4.ContainsKey(key))
			{
				datas4[key] = data;
			}
			else
			{
				datas4.Add(key,data);
			}
			i++;
		}

		// A lookup of an Allianceresearch row must pass exactly the text produced by the id's
		// ToString here. The dictionary compares strings with the default exact, case-sensitive
		// equality.
		Dictionary<string,DataBase> datas5;
		if(dataDic.ContainsKey(typeof(Allianceresearch).GetHashCode()))
		{
			datas5 = dataDic[typeof(Allianceresearch).GetHashCode()];
		}
		else
		{
			datas5 = new Dictionary<string,DataBase>();
			dataDic[typeof(Allianceresearch).GetHashCode()] = datas5;
		}
		i=0;
		while(AllianceresearchList != null && i < AllianceresearchList.Count)
		{
			var data = AllianceresearchList[i];
			var key = data.id.ToString();
			if(datas5.ContainsKey(key))
			{
				datas5[key] = data;
			}
			else
			{
				datas5.Add(key,data);
			}
			i++;
		}

		// The bucket types its values as DataBase, so a reader needs a cast back to Allianceshop
		// to use members that only Allianceshop declares.
		Dictionary<string,DataBase> datas6;
		if(dataDic.ContainsKey(typeof(Allianceshop).GetHashCode()))
		{
			datas6 = dataDic[typeof(Allianceshop).GetHashCode()];
		}
		else
		{
			datas6 = new Dictionary<string,DataBase>();
			dataDic[typeof(Allianceshop).GetHashCode()] = datas6;
		}
		i=0;
		while(AllianceshopList != null && i < AllianceshopList.Count)
		{
			var data = AllianceshopList[i];
			var key = data.id.ToString();
			if(datas6.ContainsKey(key))
			{
				datas6[key] = data;
			}
			else
			{
				datas6.Add(key,data);
			}
			i++;
		}

		// A null entry in AlliancetaskList stops Initialize with an exception at data.id. Earlier
		// tables stay merged, this bucket holds only the rows before the null one, and later
		// tables are not touched.
		Dictionary<string,DataBase> datas7;
		if(dataDic.ContainsKey(typeof(Alliancetask).GetHashCode()))
		{
			datas7 = dataDic[typeof(Alliancetask).GetHashCode()];
		}
		else
		{
			datas7 = new Dictionary<string,DataBase>();
			dataDic[typeof(Alliancetask).GetHashCode()] = datas7;
		}
		i=0;
		while(AlliancetaskList != null && i < AlliancetaskList.Count)
		{
			var data = AlliancetaskList[i];
			var key = data.id.ToString();
			if(datas7.ContainsKey(key))
			{
				datas7[key] = data;
			}
			else
			{
				datas7.Add(key,data);
			}
			i++;
		}

		// Rows are visited from index 0 to Count - 1, so the last duplicate wins: ids 4, 4, 9
		// leave two keys, with "4" holding the second row.
		Dictionary<string,DataBase> datas8;
		if(dataDic.ContainsKey(typeof(Alliancetaskreward).GetHashCode()))
		{
			datas8 = dataDic[typeof(Alliancetaskreward).GetHashCode()];
		}
		else
		{
			datas8 = new Dictionary<string,DataBase>();
			dataDic[typeof(Alliancetaskreward).GetHashCode()] = datas8;
		}
		i=0;
		while(AlliancetaskrewardList != null && i < AlliancetaskrewardList.Count)
		{
			var data = AlliancetaskrewardList[i];
			var key = data.id.ToString();
			if(datas8.ContainsKey(key))
			{
				datas8[key] = data;
			}
			else
			{
				datas8.Add(key,data);
			}
			i++;
		}

		// A null AlliancetechlevelList fails the loop condition at once. The bucket registered
		// above then holds whatever earlier calls put there, or nothing.
		Dictionary<string,DataBase> datas9;
		if(dataDic.ContainsKey(typeof(Alliancetechlevel).GetHashCode()))
		{
			datas9 = dataDic[typeof(Alliancetechlevel).GetHashCode()];
		}
		else
		{
			datas9 = new Dictionary<string,DataBase>();
			dataDic[typeof(Alliancetechlevel).GetHashCode()] = datas9;
		}
		i=0;
		while(AlliancetechlevelList != null && i < AlliancetechlevelList.Count)
		{
			var data = AlliancetechlevelList[i];
			var key = data.id.ToString();
			if(datas9.ContainsKey(key))
			{
				datas9[key] = data;
			}
			else
			{
				datas9.Add(key,data);
			}
			i++;
		}

		// Army and ArmySkill rows go under different outer keys, so an Army id 10 and an ArmySkill
		// id 10 both sit under "10" in separate buckets.
		Dictionary<string,DataBase> datas10;
		if(dataDic.ContainsKey(typeof(Army).GetHashCode()))
		{
			datas10 = dataDic[typeof(Army).GetHashCode()];
		}
		else
		{
			datas10 = new Dictionary<string,DataBase>();
			dataDic[typeof(Army).GetHashCode()] = datas10;
		}
		i=0;
		while(ArmyList != null && i < ArmyList.Count)
		{
			var data = ArmyList[i];
			var key = data.id.ToString();
			if(datas10.ContainsKey(key))
			{
				datas10[key] = data;
			}
			else
			{
				datas10.Add(key,data);
			}
			i++;
		}

		// dataDic is changed in place, so the caller sees the new or updated ArmySkill bucket as
		// soon as this loop ends; nothing is returned.
		Dictionary<string,DataBase> datas11;
		if(dataDic.ContainsKey(typeof(ArmySkill).GetHashCode()))
		{
			datas11 = dataDic[typeof(ArmySkill).GetHashCode()];
		}
		else
		{
			datas11 = new Dictionary<string,DataBase>();
			dataDic[typeof(ArmySkill).GetHashCode()] = datas11;
		}
		i=0;
		while(ArmySkillList != null && i < ArmySkillList.Count)
		{
			var data = ArmySkillList[i];
			var key = data.id.ToString();
			if(datas11.ContainsKey(key))
			{
				datas11[key] = data;
			}
			else
			{
				datas11.Add(key,data);
			}
			i++;
		}

		// Basebuildingslot example: into a new bucket, ids 1, 2, 3 add keys "1", "2", "3". Running
		// Initialize again with the same asset only reassigns those three keys.
		Dictionary<string,DataBase> datas12;
		if(dataDic.ContainsKey(typeof(Basebuildingslot).GetHashCode()))
		{
			datas12 = dataDic[typeof(Basebuildingslot).GetHashCode()];
		}
		else
		{
			datas12 = new Dictionary<string,DataBase>();
			dataDic[typeof(Basebuildingslot).GetHashCode()] = datas12;
		}
		i=0;
		while(BasebuildingslotList != null && i < BasebuildingslotList.Count)
		{
			var data = BasebuildingslotList[i];
			var key = data.id.ToString();
			if(datas12.ContainsKey(key))
			{
				datas12[key] = data;
			}
			else
			{
				datas12.Add(key,data);
			}
			i++;
		}

		// The Baseland bucket is stored before the loop, so even when BaselandList is null a later
		// ContainsKey for this type returns true.
		Dictionary<string,DataBase> datas13;
		if(dataDic.ContainsKey(typeof(Baseland).GetHashCode()))
		{
			datas13 = dataDic[typeof(Baseland).GetHashCode()];
		}
		else
		{
			datas13 = new Dictionary<string,DataBase>();
			dataDic[typeof(Baseland).GetHashCode()] = datas13;
		}
		i=0;
		while(BaselandList != null && i < BaselandList.Count)
		{
			var data = BaselandList[i];
			var key = data.id.ToString();
			if(datas13.ContainsKey(key))
			{
				datas13[key] = data;
			}
			else
			{
				datas13.Add(key,data);
			}
			i++;
		}

		// Count is read on every pass, so the bound is the current list length, which nothing
		// inside the loop changes.
		Dictionary<string,DataBase> datas14;
		if(dataDic.ContainsKey(typeof(Blackshop).GetHashCode()))
		{
			datas14 = dataDic[typeof(Blackshop).GetHashCode()];
		}
		else
		{
			datas14 = new Dictionary<string,DataBase>();
			dataDic[typeof(Blackshop).GetHashCode()] = datas14;
		}
		i=0;
		while(BlackshopList != null && i < BlackshopList.Count)
		{
			var data = BlackshopList[i];
			var key = data.id.ToString();
			if(datas14.ContainsKey(key))
			{
				datas14[key] = data;
			}
			else
			{
				datas14.Add(key,data);
			}
			i++;
		}

		// The Blackshopcost and Blackshop blocks are independent, and neither reads the other's
		// bucket. Their order matters only in the shared-hash case.
		Dictionary<string,DataBase> datas15;
		if(dataDic.ContainsKey(typeof(Blackshopcost).GetHashCode()))
		{
			datas15 = dataDic[typeof(Blackshopcost).GetHashCode()];
		}
		else
		{
			datas15 = new Dictionary<string,DataBase>();
			dataDic[typeof(Blackshopcost).GetHashCode()] = datas15;
		}
		i=0;
		while(BlackshopcostList != null && i < BlackshopcostList.Count)
		{
			var data = BlackshopcostList[i];
			var key = data.id.ToString();
			if(datas15.ContainsKey(key))
			{
				datas15[key] = data;
			}
			else
			{
				datas15.Add(key,data);
			}
			i++;
		}

		// A Buff row whose id text matches an existing key, say "300" from an earlier atlas, takes
		// the indexer path and replaces it. A new text such as "301" goes through Add.
		Dictionary<string,DataBase> datas16;
		if(dataDic.ContainsKey(typeof(Buff).GetHashCode()))
		{
			datas16 = dataDic[typeof(Buff).GetHashCode()];
		}
		else
		{
			datas16 = new Dictionary<string,DataBase>();
			dataDic[typeof(Buff).GetHashCode()] = datas16;
		}
		i=0;
		while(BuffList != null && i < BuffList.Count)
		{
			var data = BuffList[i];
			var key = data.id.ToString();
			if(datas16.ContainsKey(key))
			{
				datas16[key] = data;
			}
			else
			{
				datas16.Add(key,data);
			}
			i++;
		}

		// Dictionary enumeration order is not part of its contract, so the list order of Building
		// rows is not a dependable order when reading this bucket.
		Dictionary<string,DataBase> datas17;
		if(dataDic.ContainsKey(typeof(Building).GetHashCode()))
		{
			datas17 = dataDic[typeof(Building).GetHashCode()];
		}
		else
		{
			datas17 = new Dictionary<string,DataBase>();
			dataDic[typeof(Building).GetHashCode()] = datas17;
		}
		i=0;
		while(BuildingList != null && i < BuildingList.Count)
		{
			var data = BuildingList[i];
			var key = data.id.ToString();
			if(datas17.ContainsKey(key))
			{
				datas17[key] = data;
			}
			else
			{
				datas17.Add(key,data);
			}
			i++;
		}

		// Whatever dataDic already held for Buildingcomponent stays, except entries whose id text
		// also appears in this list; those are replaced.
		Dictionary<string,DataBase> datas18;
		if(dataDic.ContainsKey(typeof(Buildingcomponent).GetHashCode()))
		{
			datas18 = dataDic[typeof(Buildingcomponent).GetHashCode()];
		}
		else
		{
			datas18 = new Dictionary<string,DataBase>();
			dataDic[typeof(Buildingcomponent).GetHashCode()] = datas18;
		}
		i=0;
		while(BuildingcomponentList != null && i < BuildingcomponentList.Count)
		{
			var data = BuildingcomponentList[i];
			var key = data.id.ToString();
			if(datas18.ContainsKey(key))
			{
				datas18[key] = data;
			}
			else
			{
				datas18.Add(key,data);
			}
			i++;
		}

		// Buildinglevel example: ids 101 and 102 into a bucket already holding "100" leave three
		// keys, with "100" untouched.
		Dictionary<string,DataBase> datas19;
		if(dataDic.ContainsKey(typeof(Buildinglevel).GetHashCode()))
		{
			datas19 = dataDic[typeof(Buildinglevel).GetHashCode()];
		}
		else
		{
			datas19 = new Dictionary<string,DataBase>();
			dataDic[typeof(Buildinglevel).GetHashCode()] = datas19;
		}
		i=0;
		while(BuildinglevelList != null && i < BuildinglevelList.Count)
		{
			var data = BuildinglevelList[i];
			var key = data.id.ToString();
			if(datas19.ContainsKey(key))
			{
				datas19[key] = data;
			}
			else
			{
				datas19.Add(key,data);
			}
			i++;
		}

		// Each key is computed from data.id at insert time. A Buildqueue row whose id changes
		// afterwards stays filed under the old text.
		Dictionary<string,DataBase> datas20;
		if(dataDic.ContainsKey(typeof(Buildqueue).GetHashCode()))
		{
			datas20 = dataDic[typeof(Buildqueue).GetHashCode()];
		}
		else
		{
			datas20 = new Dictionary<string,DataBase>();
			dataDic[typeof(Buildqueue).GetHashCode()] = datas20;
		}
		i=0;
		while(BuildqueueList != null && i < BuildqueueList.Count)
		{
			var data = BuildqueueList[i];
			var key = data.id.ToString();
			if(datas20.ContainsKey(key))
			{
				datas20[key] = data;
			}
			else
			{
				datas20.Add(key,data);
			}
			i++;
		}

		// Only the outer key is checked, so whatever bucket dataDic holds under the CGWorldMap
		// hash code is the one filled here.
		Dictionary<string,DataBase> datas21;
		if(dataDic.ContainsKey(typeof(CGWorldMap).GetHashCode()))
		{
			datas21 = dataDic[typeof(CGWorldMap).GetHashCode()];
		}
		else
		{
			datas21 = new Dictionary<string,DataBase>();
			dataDic[typeof(CGWorldMap).GetHashCode()] = datas21;
		}
		i=0;
		while(CGWorldMapList != null && i < CGWorldMapList.Count)
		{
			var data = CGWorldMapList[i];
			var key = data.id.ToString();
			if(datas21.ContainsKey(key))
			{
				datas21[key] = data;
			}
			else
			{
				datas21.Add(key,data);
			}
			i++;
		}

		// Keys match rows one-to-one only for unique ids. Five Checkreward rows with ids 1, 1, 2,
		// 2, 3 leave three keys.
		Dictionary<string,DataBase> datas22;
		if(dataDic.ContainsKey(typeof(Checkreward).GetHashCode()))
		{
			datas22 = dataDic[typeof(Checkreward).GetHashCode()];
		}
		else
		{
			datas22 = new Dictionary<string,DataBase>();
			dataDic[typeof(Checkreward).GetHashCode()] = datas22;
		}
		i=0;
		while(CheckrewardList != null && i < CheckrewardList.Count)
		{
			var data = CheckrewardList[i];
			var key = data.id.ToString();
			if(datas22.ContainsKey(key))
			{
				datas22[key] = data;
			}
			else
			{
				datas22.Add(key,data);
			}
			i++;
		}

		// A later Initialize call into the same dataDic can override any Citybuff row by supplying
		// the same id; the last call wins.
		Dictionary<string,DataBase> datas23;
		if(dataDic.ContainsKey(typeof(Citybuff).GetHashCode()))
		{
			datas23 = dataDic[typeof(Citybuff).GetHashCode()];
		}
		else
		{
			datas23 = new Dictionary<string,DataBase>();
			dataDic[typeof(Citybuff).GetHashCode()] = datas23;
		}
		i=0;
		while(CitybuffList != null && i < CitybuffList.Count)
		{
			var data = CitybuffList[i];
			var key = data.id.ToString();
			if(datas23.ContainsKey(key))
			{
				datas23[key] = data;
			}
			else
			{
				datas23.Add(key,data);
			}
			i++;
		}

		// The counter restarts at 0 for Cityinitialize as for every table, so all rows from index
		// 0 are read.
		Dictionary<string,DataBase> datas24;
		if(dataDic.ContainsKey(typeof(Cityinitialize).GetHashCode()))
		{
			datas24 = dataDic[typeof(Cityinitialize).GetHashCode()];
		}
		else
		{
			datas24 = new Dictionary<string,DataBase>();
			dataDic[typeof(Cityinitialize).GetHashCode()] = datas24;
		}
		i=0;
		while(CityinitializeList != null && i < CityinitializeList.Count)
		{
			var data = CityinitializeList[i];
			var key = data.id.ToString();
			if(datas24.ContainsKey(key))
			{
				datas24[key] = data;
			}
			else
			{
				datas24.Add(key,data);
			}
			i++;
		}

		// Cityres example: a bucket holding "1" and "2" plus a list with ids 2 and 3 ends with the
		// old "1" row, the new "2" row and the new "3" row.
		Dictionary<string,DataBase> datas25;
		if(dataDic.ContainsKey(typeof(Cityres).GetHashCode()))
		{
			datas25 = dataDic[typeof(Cityres).GetHashCode()];
		}
		else
		{
			datas25 = new Dictionary<string,DataBase>();
			dataDic[typeof(Cityres).GetHashCode()] = datas25;
		}
		i=0;
		while(CityresList != null && i < CityresList.Count)
		{
			var data = CityresList[i];
			var key = data.id.ToString();
			if(datas25.ContainsKey(key))
			{
				datas25[key] = data;
			}
			else
			{
				datas25.Add(key,data);
			}
			i++;
		}

		// When the bucket exists, finding it costs a ContainsKey and an indexer read on dataDic.
		// When it does not, the cost is a ContainsKey and a store.
		Dictionary<string,DataBase> datas26;
		if(dataDic.ContainsKey(typeof(Droppool).GetHashCode()))
		{
			datas26 = dataDic[typeof(Droppool).GetHashCode()];
		}
		else
		{
			datas26 = new Dictionary<string,DataBase>();
			dataDic[typeof(Droppool).GetHashCode()] = datas26;
		}
		i=0;
		while(DroppoolList != null && i < DroppoolList.Count)
		{
			var data = DroppoolList[i];
			var key = data.id.ToString();
			if(datas26.ContainsKey(key))
			{
				datas26[key] = data;
			}
			else
			{
				datas26.Add(key,data);
			}
			i++;
		}

		// An EmojilistList with Count 0 runs the loop zero times. The bucket is still registered,
		// so readers get an empty dictionary rather than a missing key.
		Dictionary<string,DataBase> datas27;
		if(dataDic.ContainsKey(typeof(Emojilist).GetHashCode()))
		{
			datas27 = dataDic[typeof(Emojilist).GetHashCode()];
		}
		else
		{
			datas27 = new Dictionary<string,DataBase>();
			dataDic[typeof(Emojilist).GetHashCode()] = datas27;
		}
		i=0;
		while(EmojilistList != null && i < EmojilistList.Count)
		{
			var data = EmojilistList[i];
			var key = data.id.ToString();
			if(datas27.ContainsKey(key))
			{
				datas27[key] = data;
			}
			else
			{
				datas27.Add(key,data);
			}
			i++;
		}

		// Only the id takes part in the key. Two Equip rows that differ in other fields but share
		// an id leave just the later one.
		Dictionary<string,DataBase> datas28;
		if(dataDic.ContainsKey(typeof(Equip).GetHashCode()))
		{
			datas28 = dataDic[typeof(Equip).GetHashCode()];
		}
		else
		{
			datas28 = new Dictionary<string,DataBase>();
			dataDic[typeof(Equip).GetHashCode()] = datas28;
		}
		i=0;
		while(EquipList != null && i < EquipList.Count)
		{
			var data = EquipList[i];
			var key = data.id.ToString();
			if(datas28.ContainsKey(key))
			{
				datas28[key] = data;
			}
			else
			{
				datas28.Add(key,data);
			}
			i++;
		}

		// An exception in this loop leaves the Facebookreward bucket registered in dataDic, even
		// if only some rows were added.
		Dictionary<string,DataBase> datas29;
		if(dataDic.ContainsKey(typeof(Facebookreward).GetHashCode()))
		{
			datas29 = dataDic[typeof(Facebookreward).GetHashCode()];
		}
		else
		{
			datas29 = new Dictionary<string,DataBase>();
			dataDic[typeof(Facebookreward).GetHashCode()] = datas29;
		}
		i=0;
		while(FacebookrewardList != null && i < FacebookrewardList.Count)
		{
			var data = FacebookrewardList[i];
			var key = data.id.ToString();
			if(datas29.ContainsKey(key))
			{
				datas29[key] = data;
			}
			else
			{
				datas29.Add(key,data);
			}
			i++;
		}

		// Flag and Flageffects are distinct types with separate buckets, so an id 1 in each is
		// stored separately.
		Dictionary<string,DataBase> datas30;
		if(dataDic.ContainsKey(typeof(Flag).GetHashCode()))
		{
			datas30 = dataDic[typeof(Flag).GetHashCode()];
		}
		else
		{
			datas30 = new Dictionary<string,DataBase>();
			dataDic[typeof(Flag).GetHashCode()] = datas30;
		}
		i=0;
		while(FlagList != null && i < FlagList.Count)
		{
			var data = FlagList[i];
			var key = data.id.ToString();
			if(datas30.ContainsKey(key))
			{
				datas30[key] = data;
			}
			else
			{
				datas30.Add(key,data);
			}
			i++;
		}

		// A Flageffects list of n rows means n ToString calls and n dictionary writes; no row is
		// skipped.
		Dictionary<string,DataBase> datas31;
		if(dataDic.ContainsKey(typeof(Flageffects).GetHashCode()))
		{
			datas31 = dataDic[typeof(Flageffects).GetHashCode()];
		}
		else
		{
			datas31 = new Dictionary<string,DataBase>();
			dataDic[typeof(Flageffects).GetHashCode()] = datas31;
		}
		i=0;
		while(FlageffectsList != null && i < FlageffectsList.Count)
		{
			var data = FlageffectsList[i];
			var key = data.id.ToString();
			if(datas31.ContainsKey(key))
			{
				datas31[key] = data;
			}
			else
			{
				datas31.Add(key,data);
			}
			i++;
		}

		// FontType example: on a dataDic without this type, ids 0 and 1 create a bucket with keys
		// "0" and "1", and dataDic gains one outer entry.
		Dictionary<string,DataBase> datas32;
		if(dataDic.ContainsKey(typeof(FontType).GetHashCode()))
		{
			datas32 = dataDic[typeof(FontType).GetHashCode()];
		}
		else
		{
			datas32 = new Dictionary<string,DataBase>();
			dataDic[typeof(FontType).GetHashCode()] = datas32;
		}
		i=0;
		while(FontTypeList != null && i < FontTypeList.Count)
		{
			var data = FontTypeList[i];
			var key = data.id.ToString();
			if(datas32.ContainsKey(key))
			{
				datas32[key] = data;
			}
			else
			{
				datas32.Add(key,data);
			}
			i++;
		}

		// All tables share the same dataDic. By this block it already holds the buckets written
		// for the earlier tables of this call.
		Dictionary<string,DataBase> datas33;
		if(dataDic.ContainsKey(typeof(Governmentpost).GetHashCode()))
		{
			datas33 = dataDic[typeof(Governmentpost).GetHashCode()];
		}
		else
		{
			datas33 = new Dictionary<string,DataBase>();
			dataDic[typeof(Governmentpost).GetHashCode()] = datas33;
		}
		i=0;
		while(GovernmentpostList != null && i < GovernmentpostList.Count)
		{
			var data = GovernmentpostList[i];
			var key = data.id.ToString();
			if(datas33.ContainsKey(key))
			{
				datas33[key] = data;
			}
			else
			{
				datas33.Add(key,data);
			}
			i++;
		}

		// Guide rows with ids 10, 20, 10 in that order leave "10" pointing at the third row and
		// "20" at the second.
		Dictionary<string,DataBase> datas34;
		if(dataDic.ContainsKey(typeof(Guide).GetHashCode()))
		{
			datas34 = dataDic[typeof(Guide).GetHashCode()];
		}
		else
		{
			datas34 = new Dictionary<string,DataBase>();
			dataDic[typeof(Guide).GetHashCode()] = datas34;
		}
		i=0;
		while(GuideList != null && i < GuideList.Count)
		{
			var data = GuideList[i];
			var key = data.id.ToString();
			if(datas34.ContainsKey(key))
			{
				datas34[key] = data;
			}
			else
			{
				datas34.Add(key,data);
			}
			i++;
		}

		// Entries whose ids are absent from HeroiconList are kept. A row dropped from the asset
		// therefore stays in a dataDic that already held it.
		Dictionary<string,DataBase> datas35;
		if(dataDic.ContainsKey(typeof(Heroicon).GetHashCode()))
		{
			datas35 = dataDic[typeof(Heroicon).GetHashCode()];
		}
		else
		{
			datas35 = new Dictionary<string,DataBase>();
			dataDic[typeof(Heroicon).GetHashCode()] = datas35;
		}
		i=0;
		while(HeroiconList != null && i < HeroiconList.Count)
		{
			var data = HeroiconList[i];
			var key = data.id.ToString();
			if(datas35.ContainsKey(key))
			{
				datas35[key] = data;
			}
			else
			{
				datas35.Add(key,data);
			}
			i++;
		}

		// Each row type must convert implicitly to DataBase for the Add or indexer call; otherwise
		// this block would not compile.
		Dictionary<string,DataBase> datas36;
		if(dataDic.ContainsKey(typeof(Heroinfostatistic).GetHashCode()))
		{
			datas36 = dataDic[typeof(Heroinfostatistic).GetHashCode()];
		}
		else
		{
			datas36 = new Dictionary<string,DataBase>();
			dataDic[typeof(Heroinfostatistic).GetHashCode()] = datas36;
		}
		i=0;
		while(HeroinfostatisticList != null && i < HeroinfostatisticList.Count)
		{
			var data = HeroinfostatisticList[i];
			var key = data.id.ToString();
			if(datas36.ContainsKey(key))
			{
				datas36[key] = data;
			}
			else
			{
				datas36.Add(key,data);
			}
			i++;
		}

		// A null HonorwallList adds nothing, and Honorwall rows left in dataDic by earlier calls
		// stay reachable.
		Dictionary<string,DataBase> datas37;
		if(dataDic.ContainsKey(typeof(Honorwall).GetHashCode()))
		{
			datas37 = dataDic[typeof(Honorwall).GetHashCode()];
		}
		else
		{
			datas37 = new Dictionary<string,DataBase>();
			dataDic[typeof(Honorwall).GetHashCode()] = datas37;
		}
		i=0;
		while(HonorwallList != null && i < HonorwallList.Count)
		{
			var data = HonorwallList[i];
			var key = data.id.ToString();
			if(datas37.ContainsKey(key))
			{
				datas37[key] = data;
			}
			else
			{
				datas37.Add(key,data);
			}
			i++;
		}

		// The key depends only on the id, not the row's position. The same Iconlist row at index 0
		// or index 50 files under the same text.
		Dictionary<string,DataBase> datas38;
		if(dataDic.ContainsKey(typeof(Iconlist).GetHashCode()))
		{
			datas38 = dataDic[typeof(Iconlist).GetHashCode()];
		}
		else
		{
			datas38 = new Dictionary<string,DataBase>();
			dataDic[typeof(Iconlist).GetHashCode()] = datas38;
		}
		i=0;
		while(IconlistList != null && i < IconlistList.Count)
		{
			var data = IconlistList[i];
			var key = data.id.ToString();
			if(datas38.ContainsKey(key))
			{
				datas38[key] = data;
			}
			else
			{
				datas38.Add(key,data);
			}
			i++;
		}

		// To reach this bucket, a reader asking for Item rows must use typeof(Item).GetHashCode()
		// as the outer key, not Itembox's.
		Dictionary<string,DataBase> datas39;
		if(dataDic.ContainsKey(typeof(Item).GetHashCode()))
		{
			datas39 = dataDic[typeof(Item).GetHashCode()];
		}
		else
		{
			datas39 = new Dictionary<string,DataBase>();
			dataDic[typeof(Item).GetHashCode()] = datas39;
		}
		i=0;
		while(ItemList != null && i < ItemList.Count)
		{
			var data = ItemList[i];
			var key = data.id.ToString();
			if(datas39.ContainsKey(key))
			{
				datas39[key] = data;
			}
			else
			{
				datas39.Add(key,data);
			}
			i++;
		}

		// Itembox example: a bucket holding "5" → A and a list row B with id 5 take the
		// ContainsKey-true path. "5" becomes B and the count stays the same.
		Dictionary<string,DataBase> datas40;
		if(dataDic.ContainsKey(typeof(Itembox).GetHashCode()))
		{
			datas40 = dataDic[typeof(Itembox).GetHashCode()];
		}
		else
		{
			datas40 = new Dictionary<string,DataBase>();
			dataDic[typeof(Itembox).GetHashCode()] = datas40;
		}
		i=0;
		while(ItemboxList != null && i < ItemboxList.Count)
		{
			var data = ItemboxList[i];
			var key = data.id.ToString();
			if(datas40.ContainsKey(key))
			{
				datas40[key] = data;
			}
			else
			{
				datas40.Add(key,data);
			}
			i++;
		}

		// Itemquality rows are written in list order with no sorting. Ids 3, 1, 2 produce keys
		// "3", "1", "2".
		Dictionary<string,DataBase> datas41;
		if(dataDic.ContainsKey(typeof(Itemquality).GetHashCode()))
		{
			datas41 = dataDic[typeof(Itemquality).GetHashCode()];
		}
		else
		{
			datas41 = new Dictionary<string,DataBase>();
			dataDic[typeof(Itemquality).GetHashCode()] = datas41;
		}
		i=0;
		while(ItemqualityList != null && i < ItemqualityList.Count)
		{
			var data = ItemqualityList[i];
			var key = data.id.ToString();
			if(datas41.ContainsKey(key))
			{
				datas41[key] = data;
			}
			else
			{
				datas41.Add(key,data);
			}
			i++;
		}

		// The bucket is fetched once per table, so every row of JurisdictionbuttonList writes into
		// the same inner dictionary without repeating the outer lookup.
		Dictionary<string,DataBase> datas42;
		if(dataDic.ContainsKey(typeof(Jurisdictionbutton).GetHashCode()))
		{
			datas42 = dataDic[typeof(Jurisdictionbutton).GetHashCode()];
		}
		else
		{
			datas42 = new Dictionary<string,DataBase>();
			dataDic[typeof(Jurisdictionbutton).GetHashCode()] = datas42;
		}
		i=0;
		while(JurisdictionbuttonList != null && i < JurisdictionbuttonList.Count)
		{
			var data = JurisdictionbuttonList[i];
			var key = data.id.ToString();
			if(datas42.ContainsKey(key))
			{
				datas42[key] = data;
			}
			else
			{
				datas42.Add(key,data);
			}
			i++;
		}

		// A second Initialize with this same atlas leaves the Languagelist key set unchanged; it
		// only reassigns each key to the same row.
		Dictionary<string,DataBase> datas43;
		if(dataDic.ContainsKey(typeof(Languagelist).GetHashCode()))
		{
			datas43 = dataDic[typeof(Languagelist).GetHashCode()];
		}
		else
		{
			datas43 = new Dictionary<string,DataBase>();
			dataDic[typeof(Languagelist).GetHashCode()] = datas43;
		}
		i=0;
		while(LanguagelistList != null && i < LanguagelistList.Count)
		{
			var data = LanguagelistList[i];
			var key = data.id.ToString();
			if(datas43.ContainsKey(key))
			{
				datas43[key] = data;
			}
			else
			{
				datas43.Add(key,data);
			}
			i++;
		}

		// Lottery and Lotterypool are filled in separate blocks in that order, and neither loop
		// reads the other's bucket.
		Dictionary<string,DataBase> datas44;
		if(dataDic.ContainsKey(typeof(Lottery).GetHashCode()))
		{
			datas44 = dataDic[typeof(Lottery).GetHashCode()];
		}
		else
		{
			datas44 = new Dictionary<string,DataBase>();
			dataDic[typeof(Lottery).GetHashCode()] = datas44;
		}
		i=0;
		while(LotteryList != null && i < LotteryList.Count)
		{
			var data = LotteryList[i];
			var key = data.id.ToString();
			if(datas44.ContainsKey(key))
			{
				datas44[key] = data;
			}
			else
			{
				datas44.Add(key,data);
			}
			i++;
		}

		// Lotterypool example: ids 11, 12, 13, 12 give keys "11", "12", "13", with "12" holding
		// the fourth row.
		Dictionary<string,DataBase> datas45;
		if(dataDic.ContainsKey(typeof(Lotterypool).GetHashCode()))
		{
			datas45 = dataDic[typeof(Lotterypool).GetHashCode()];
		}
		else
		{
			datas45 = new Dictionary<string,DataBase>();
			dataDic[typeof(Lotterypool).GetHashCode()] = datas45;
		}
		i=0;
		while(LotterypoolList != null && i < LotterypoolList.Count)
		{
			var data = LotterypoolList[i];
			var key = data.id.ToString();
			if(datas45.ContainsKey(key))
			{
				datas45[key] = data;
			}
			else
			{
				datas45.Add(key,data);
			}
			i++;
		}

		// The Materials entries stay in the caller's dataDic after this method returns, for as
		// long as the caller keeps that dictionary.
		Dictionary<string,DataBase> datas46;
		if(dataDic.ContainsKey(typeof(Materials).GetHashCode()))
		{
			datas46 = dataDic[typeof(Materials).GetHashCode()];
		}
		else
		{
			datas46 = new Dictionary<string,DataBase>();
			dataDic[typeof(Materials).GetHashCode()] = datas46;
		}
		i=0;
		while(MaterialsList != null && i < MaterialsList.Count)
		{
			var data = MaterialsList[i];
			var key = data.id.ToString();
			if(datas46.ContainsKey(key))
			{
				datas46[key] = data;
			}
			else
			{
				datas46.Add(key,data);
			}
			i++;
		}

		// ContainsKey is checked before the indexer read, so a type not yet in dataDic causes no
		// KeyNotFoundException; it gets a new bucket instead.
		Dictionary<string,DataBase> datas47;
		if(dataDic.ContainsKey(typeof(Module).GetHashCode()))
		{
			datas47 = dataDic[typeof(Module).GetHashCode()];
		}
		else
		{
			datas47 = new Dictionary<string,DataBase>();
			dataDic[typeof(Module).GetHashCode()] = datas47;
		}
		i=0;
		while(ModuleList != null && i < ModuleList.Count)
		{
			var data = ModuleList[i];
			var key = data.id.ToString();
			if(datas47.ContainsKey(key))
			{
				datas47[key] = data;
			}
			else
			{
				datas47.Add(key,data);
			}
			i++;
		}

		// Monster and Monsterrefresh keep separate buckets, so a Monster id 2001 and a
		// Monsterrefresh id 2001 do not overwrite each other.
		Dictionary<string,DataBase> datas48;
		if(dataDic.ContainsKey(typeof(Monster).GetHashCode()))
		{
			datas48 = dataDic[typeof(Monster).GetHashCode()];
		}
		else
		{
			datas48 = new Dictionary<string,DataBase>();
			dataDic[typeof(Monster).GetHashCode()] = datas48;
		}
		i=0;
		while(MonsterList != null && i < MonsterList.Count)
		{
			var data = MonsterList[i];
			var key = data.id.ToString();
			if(datas48.ContainsKey(key))
			{
				datas48[key] = data;
			}
			else
			{
				datas48.Add(key,data);
			}
			i++;
		}

		// The Monsterrefresh loop runs exactly Count times, with one write per row, for a list of
		// any length including 0.
		Dictionary<string,DataBase> datas49;
		if(dataDic.ContainsKey(typeof(Monsterrefresh).GetHashCode()))
		{
			datas49 = dataDic[typeof(Monsterrefresh).GetHashCode()];
		}
		else
		{
			datas49 = new Dictionary<string,DataBase>();
			dataDic[typeof(Monsterrefresh).GetHashCode()] = datas49;
		}
		i=0;
		while(MonsterrefreshList != null && i < MonsterrefreshList.Count)
		{
			var data = MonsterrefreshList[i];
			var key = data.id.ToString();
			if(datas49.ContainsKey(key))
			{
				datas49[key] = data;
			}
			else
			{
				datas49.Add(key,data);
			}
			i++;
		}

		// Npccity example: a bucket with 50 entries from a previous atlas plus 10 ids new to it
		// ends with 60 entries.
		Dictionary<string,DataBase> datas50;
		if(dataDic.ContainsKey(typeof(Npccity).GetHashCode()))
		{
			datas50 = dataDic[typeof(Npccity).GetHashCode()];
		}
		else
		{
			datas50 = new Dictionary<string,DataBase>();
			dataDic[typeof(Npccity).GetHashCode()] = datas50;
		}
		i=0;
		while(NpccityList != null && i < NpccityList.Count)
		{
			var data = NpccityList[i];
			var key = data.id.ToString();
			if(datas50.ContainsKey(key))
			{
				datas50[key] = data;
			}
			else
			{
				datas50.Add(key,data);
			}
			i++;
		}

		// A duplicate id within OnlinerewardList does not throw, because the check before Add
		// sends it to the replacing indexer.
		Dictionary<string,DataBase> datas51;
		if(dataDic.ContainsKey(typeof(Onlinereward).GetHashCode()))
		{
			datas51 = dataDic[typeof(Onlinereward).GetHashCode()];
		}
		else
		{
			datas51 = new Dictionary<string,DataBase>();
			dataDic[typeof(Onlinereward).GetHashCode()] = datas51;
		}
		i=0;
		while(OnlinerewardList != null && i < OnlinerewardList.Count)
		{
			var data = OnlinerewardList[i];
			var key = data.id.ToString();
			if(datas51.ContainsKey(key))
			{
				datas51[key] = data;
			}
			else
			{
				datas51.Add(key,data);
			}
			i++;
		}

		// The outer store happens before any row is read. Even a failure on the first
		// Physicalexertiontype row leaves an empty bucket registered.
		Dictionary<string,DataBase> datas52;
		if(dataDic.ContainsKey(typeof(Physicalexertiontype).GetHashCode()))
		{
			datas52 = dataDic[typeof(Physicalexertiontype).GetHashCode()];
		}
		else
		{
			datas52 = new Dictionary<string,DataBase>();
			dataDic[typeof(Physicalexertiontype).GetHashCode()] = datas52;
		}
		i=0;
		while(PhysicalexertiontypeList != null && i < PhysicalexertiontypeList.Count)
		{
			var data = PhysicalexertiontypeList[i];
			var key = data.id.ToString();
			if(datas52.ContainsKey(key))
			{
				datas52[key] = data;
			}
			else
			{
				datas52.Add(key,data);
			}
			i++;
		}

		// Pushnotification example: ids 1 to 4 plus existing keys "2" and "9" end with "1", "2",
		// "3", "4", "9", where "2" is the new row.
		Dictionary<string,DataBase> datas53;
		if(dataDic.ContainsKey(typeof(Pushnotification).GetHashCode()))
		{
			datas53 = dataDic[typeof(Pushnotification).GetHashCode()];
		}
		else
		{
			datas53 = new Dictionary<string,DataBase>();
			dataDic[typeof(Pushnotification).GetHashCode()] = datas53;
		}
		i=0;
		while(PushnotificationList != null && i < PushnotificationList.Count)
		{
			var data = PushnotificationList[i];
			var key = data.id.ToString();
			if(datas53.ContainsKey(key))
			{
				datas53[key] = data;
			}
			else
			{
				datas53.Add(key,data);
			}
			i++;
		}

		// Readers reach Radar rows by id text, such as "3" under the bucket for
		// typeof(Radar).GetHashCode(), not by list index.
		Dictionary<string,DataBase> datas54;
		if(dataDic.ContainsKey(typeof(Radar).GetHashCode()))
		{
			datas54 = dataDic[typeof(Radar).GetHashCode()];
		}
		else
		{
			datas54 = new Dictionary<string,DataBase>();
			dataDic[typeof(Radar).GetHashCode()] = datas54;
		}
		i=0;
		while(RadarList != null && i < RadarList.Count)
		{
			var data = RadarList[i];
			var key = data.id.ToString();
			if(datas54.ContainsKey(key))
			{
				datas54[key] = data;
			}
			else
			{
				datas54.Add(key,data);
			}
			i++;
		}

		// RandomEvent and Randomreward are distinct types and buckets; their similar names share
		// no data.
		Dictionary<string,DataBase> datas55;
		if(dataDic.ContainsKey(typeof(RandomEvent).GetHashCode()))
		{
			datas55 = dataDic[typeof(RandomEvent).GetHashCode()];
		}
		else
		{
			datas55 = new Dictionary<string,DataBase>();
			dataDic[typeof(RandomEvent).GetHashCode()] = datas55;
		}
		i=0;
		while(RandomEventList != null && i < RandomEventList.Count)
		{
			var data = RandomEventList[i];
			var key = data.id.ToString();
			if(datas55.ContainsKey(key))
			{
				datas55[key] = data;
			}
			else
			{
				datas55.Add(key,data);
			}
			i++;
		}

		// An id already present from a previous atlas adds no entry. The Randomreward bucket grows
		// only by ids new to it.
		Dictionary<string,DataBase> datas56;
		if(dataDic.ContainsKey(typeof(Randomreward).GetHashCode()))
		{
			datas56 = dataDic[typeof(Randomreward).GetHashCode()];
		}
		else
		{
			datas56 = new Dictionary<string,DataBase>();
			dataDic[typeof(Randomreward).GetHashCode()] = datas56;
		}
		i=0;
		while(RandomrewardList != null && i < RandomrewardList.Count)
		{
			var data = RandomrewardList[i];
			var key = data.id.ToString();
			if(datas56.ContainsKey(key))
			{
				datas56[key] = data;
			}
			else
			{
				datas56.Add(key,data);
			}
			i++;
		}

		// Rankinglist example: ids 100 and 200 into a bucket holding "100" and "300" leave three
		// keys, with "300" kept from before.
		Dictionary<string,DataBase> datas57;
		if(dataDic.ContainsKey(typeof(Rankinglist).GetHashCode()))
		{
			datas57 = dataDic[typeof(Rankinglist).GetHashCode()];
		}
		else
		{
			datas57 = new Dictionary<string,DataBase>();
			dataDic[typeof(Rankinglist).GetHashCode()] = datas57;
		}
		i=0;
		while(RankinglistList != null && i < RankinglistList.Count)
		{
			var data = RankinglistList[i];
			var key = data.id.ToString();
			if(datas57.ContainsKey(key))
			{
				datas57[key] = data;
			}
			else
			{
				datas57.Add(key,data);
			}
			i++;
		}

		// Resatlasmapping keys differ whenever the id texts differ in any character, because
		// comparison is exact.
		Dictionary<string,DataBase> datas58;
		if(dataDic.ContainsKey(typeof(Resatlasmapping).GetHashCode()))
		{
			datas58 = dataDic[typeof(Resatlasmapping).GetHashCode()];
		}
		else
		{
			datas58 = new Dictionary<string,DataBase>();
			dataDic[typeof(Resatlasmapping).GetHashCode()] = datas58;
		}
		i=0;
		while(ResatlasmappingList != null && i < ResatlasmappingList.Count)
		{
			var data = ResatlasmappingList[i];
			var key = data.id.ToString();
			if(datas58.ContainsKey(key))
			{
				datas58[key] = data;
			}
			else
			{
				datas58.Add(key,data);
			}
			i++;
		}

		// Resourcefield, Resourceload, Resourcerefresh and Resourcestype are four types, each
		// filled into its own bucket in its own block, in that order.
		Dictionary<string,DataBase> datas59;
		if(dataDic.ContainsKey(typeof(Resourcefield).GetHashCode()))
		{
			datas59 = dataDic[typeof(Resourcefield).GetHashCode()];
		}
		else
		{
			datas59 = new Dictionary<string,DataBase>();
			dataDic[typeof(Resourcefield).GetHashCode()] = datas59;
		}
		i=0;
		while(ResourcefieldList != null && i < ResourcefieldList.Count)
		{
			var data = ResourcefieldList[i];
			var key = data.id.ToString();
			if(datas59.ContainsKey(key))
			{
				datas59[key] = data;
			}
			else
			{
				datas59.Add(key,data);
			}
			i++;
		}

		// Two Resourceload rows with equal id text keep only the one with the higher list index.
		Dictionary<string,DataBase> datas60;
		if(dataDic.ContainsKey(typeof(Resourceload).GetHashCode()))
		{
			datas60 = dataDic[typeof(Resourceload).GetHashCode()];
		}
		else
		{
			datas60 = new Dictionary<string,DataBase>();
			dataDic[typeof(Resourceload).GetHashCode()] = datas60;
		}
		i=0;
		while(ResourceloadList != null && i < ResourceloadList.Count)
		{
			var data = ResourceloadList[i];
			var key = data.id.ToString();
			if(datas60.ContainsKey(key))
			{
				datas60[key] = data;
			}
			else
			{
				datas60.Add(key,data);
			}
			i++;
		}

		// Repeated calls reuse the Resourcerefresh outer entry; they neither clear it nor add a
		// second one.
		Dictionary<string,DataBase> datas61;
		if(dataDic.ContainsKey(typeof(Resourcerefresh).GetHashCode()))
		{
			datas61 = dataDic[typeof(Resourcerefresh).GetHashCode()];
		}
		else
		{
			datas61 = new Dictionary<string,DataBase>();
			dataDic[typeof(Resourcerefresh).GetHashCode()] = datas61;
		}
		i=0;
		while(ResourcerefreshList != null && i < ResourcerefreshList.Count)
		{
			var data = ResourcerefreshList[i];
			var key = data.id.ToString();
			if(datas61.ContainsKey(key))
			{
				datas61[key] = data;
			}
			else
			{
				datas61.Add(key,data);
			}
			i++;
		}

		// Resourcestype example: an empty list for a type absent from dataDic adds one outer entry
		// holding zero rows.
		Dictionary<string,DataBase> datas62;
		if(dataDic.ContainsKey(typeof(Resourcestype).GetHashCode()))
		{
			datas62 = dataDic[typeof(Resourcestype).GetHashCode()];
		}
		else
		{
			datas62 = new Dictionary<string,DataBase>();
			dataDic[typeof(Resourcestype).GetHashCode()] = datas62;
		}
		i=0;
		while(ResourcestypeList != null && i < ResourcestypeList.Count)
		{
			var data = ResourcestypeList[i];
			var key = data.id.ToString();
			if(datas62.ContainsKey(key))
			{
				datas62[key] = data;
			}
			else
			{
				datas62.Add(key,data);
			}
			i++;
		}

		// Ruins and Ruinscheckpoin rows go under two different outer keys, so equal ids in both
		// tables do not conflict.
		Dictionary<string,DataBase> datas63;
		if(dataDic.ContainsKey(typeof(Ruins).GetHashCode()))
		{
			datas63 = dataDic[typeof(Ruins).GetHashCode()];
		}
		else
		{
			datas63 = new Dictionary<string,DataBase>();
			dataDic[typeof(Ruins).GetHashCode()] = datas63;
		}
		i=0;
		while(RuinsList != null && i < RuinsList.Count)
		{
			var data = RuinsList[i];
			var key = data.id.ToString();
			if(datas63.ContainsKey(key))
			{
				datas63[key] = data;
			}
			else
			{
				datas63.Add(key,data);
			}
			i++;
		}

		// The row a key returns depends only on the last write to that key, not on where the
		// Ruinscheckpoin row sat in the list.
		Dictionary<string,DataBase> datas64;
		if(dataDic.ContainsKey(typeof(Ruinscheckpoin).GetHashCode()))
		{
			datas64 = dataDic[typeof(Ruinscheckpoin).GetHashCode()];
		}
		else
		{
			datas64 = new Dictionary<string,DataBase>();
			dataDic[typeof(Ruinscheckpoin).GetHashCode()] = datas64;
		}
		i=0;
		while(RuinscheckpoinList != null && i < RuinscheckpoinList.Count)
		{
			var data = RuinscheckpoinList[i];
			var key = data.id.ToString();
			if(datas64.ContainsKey(key))
			{
				datas64[key] = data;
			}
			else
			{
				datas64.Add(key,data);
			}
			i++;
		}

		// The Shop bucket is separate from the Allianceshop, Blackshop, Troopsitemshop and
		// Viptimeshop buckets, since each is keyed by its own type.
		Dictionary<string,DataBase> datas65;
		if(dataDic.ContainsKey(typeof(Shop).GetHashCode()))
		{
			datas65 = dataDic[typeof(Shop).GetHashCode()];
		}
		else
		{
			datas65 = new Dictionary<string,DataBase>();
			dataDic[typeof(Shop).GetHashCode()] = datas65;
		}
		i=0;
		while(ShopList != null && i < ShopList.Count)
		{
			var data = ShopList[i];
			var key = data.id.ToString();
			if(datas65.ContainsKey(key))
			{
				datas65[key] = data;
			}
			else
			{
				datas65.Add(key,data);
			}
			i++;
		}

		// Skill and ArmySkill are distinct types, so a Skill id 1 and an ArmySkill id 1 sit in
		// different buckets.
		Dictionary<string,DataBase> datas66;
		if(dataDic.ContainsKey(typeof(Skill).GetHashCode()))
		{
			datas66 = dataDic[typeof(Skill).GetHashCode()];
		}
		else
		{
			datas66 = new Dictionary<string,DataBase>();
			dataDic[typeof(Skill).GetHashCode()] = datas66;
		}
		i=0;
		while(SkillList != null && i < SkillList.Count)
		{
			var data = SkillList[i];
			var key = data.id.ToString();
			if(datas66.ContainsKey(key))
			{
				datas66[key] = data;
			}
			else
			{
				datas66.Add(key,data);
			}
			i++;
		}

		// Soldierstt ids 1, 2, 2, 3 cause four writes but end with three keys.
		Dictionary<string,DataBase> datas67;
		if(dataDic.ContainsKey(typeof(Soldierstt).GetHashCode()))
		{
			datas67 = dataDic[typeof(Soldierstt).GetHashCode()];
		}
		else
		{
			datas67 = new Dictionary<string,DataBase>();
			dataDic[typeof(Soldierstt).GetHashCode()] = datas67;
		}
		i=0;
		while(SoldiersttList != null && i < SoldiersttList.Count)
		{
			var data = SoldiersttList[i];
			var key = data.id.ToString();
			if(datas67.ContainsKey(key))
			{
				datas67[key] = data;
			}
			else
			{
				datas67.Add(key,data);
			}
			i++;
		}

		// A later atlas merged into the same dataDic with a null SoundList leaves these Sound rows
		// in place. Its block only ensures the bucket exists.
		Dictionary<string,DataBase> datas68;
		if(dataDic.ContainsKey(typeof(Sound).GetHashCode()))
		{
			datas68 = dataDic[typeof(Sound).GetHashCode()];
		}
		else
		{
			datas68 = new Dictionary<string,DataBase>();
			dataDic[typeof(Sound).GetHashCode()] = datas68;
		}
		i=0;
		while(SoundList != null && i < SoundList.Count)
		{
			var data = SoundList[i];
			var key = data.id.ToString();
			if(datas68.ContainsKey(key))
			{
				datas68[key] = data;
			}
			else
			{
				datas68.Add(key,data);
			}
			i++;
		}

		// A Stringcontent row whose id prints as 1001 is found under "1001" inside the bucket for
		// typeof(Stringcontent).GetHashCode().
		Dictionary<string,DataBase> datas69;
		if(dataDic.ContainsKey(typeof(Stringcontent).GetHashCode()))
		{
			datas69 = dataDic[typeof(Stringcontent).GetHashCode()];
		}
		else
		{
			datas69 = new Dictionary<string,DataBase>();
			dataDic[typeof(Stringcontent).GetHashCode()] = datas69;
		}
		i=0;
		while(StringcontentList != null && i < StringcontentList.Count)
		{
			var data = StringcontentList[i];
			var key = data.id.ToString();
			if(datas69.ContainsKey(key))
			{
				datas69[key] = data;
			}
			else
			{
				datas69.Add(key,data);
			}
			i++;
		}

		// Task1 and Task2 are separate types with separate buckets, so the same id may appear in
		// both.
		Dictionary<string,DataBase> datas70;
		if(dataDic.ContainsKey(typeof(Task1).GetHashCode()))
		{
			datas70 = dataDic[typeof(Task1).GetHashCode()];
		}
		else
		{
			datas70 = new Dictionary<string,DataBase>();
			dataDic[typeof(Task1).GetHashCode()] = datas70;
		}
		i=0;
		while(Task1List != null && i < Task1List.Count)
		{
			var data = Task1List[i];
			var key = data.id.ToString();
			if(datas70.ContainsKey(key))
			{
				datas70[key] = data;
			}
			else
			{
				datas70.Add(key,data);
			}
			i++;
		}

		// Task2 example: rows with ids 5 and 6 into a bucket already holding "5" perform one
		// replace and one Add.
		Dictionary<string,DataBase> datas71;
		if(dataDic.ContainsKey(typeof(Task2).GetHashCode()))
		{
			datas71 = dataDic[typeof(Task2).GetHashCode()];
		}
		else
		{
			datas71 = new Dictionary<string,DataBase>();
			dataDic[typeof(Task2).GetHashCode()] = datas71;
		}
		i=0;
		while(Task2List != null && i < Task2List.Count)
		{
			var data = Task2List[i];
			var key = data.id.ToString();
			if(datas71.ContainsKey(key))
			{
				datas71[key] = data;
			}
			else
			{
				datas71.Add(key,data);
			}
			i++;
		}

		// Tech, Techtree and Techupgrade each have their own list and bucket, so filling Tech does
		// not touch the other two.
		Dictionary<string,DataBase> datas72;
		if(dataDic.ContainsKey(typeof(Tech).GetHashCode()))
		{
			datas72 = dataDic[typeof(Tech).GetHashCode()];
		}
		else
		{
			datas72 = new Dictionary<string,DataBase>();
			dataDic[typeof(Tech).GetHashCode()] = datas72;
		}
		i=0;
		while(TechList != null && i < TechList.Count)
		{
			var data = TechList[i];
			var key = data.id.ToString();
			if(datas72.ContainsKey(key))
			{
				datas72[key] = data;
			}
			else
			{
				datas72.Add(key,data);
			}
			i++;
		}

		// An exception in this loop leaves the Tech bucket complete and the Techupgrade block not
		// yet run in this call.
		Dictionary<string,DataBase> datas73;
		if(dataDic.ContainsKey(typeof(Techtree).GetHashCode()))
		{
			datas73 = dataDic[typeof(Techtree).GetHashCode()];
		}
		else
		{
			datas73 = new Dictionary<string,DataBase>();
			dataDic[typeof(Techtree).GetHashCode()] = datas73;
		}
		i=0;
		while(TechtreeList != null && i < TechtreeList.Count)
		{
			var data = TechtreeList[i];
			var key = data.id.ToString();
			if(datas73.ContainsKey(key))
			{
				datas73[key] = data;
			}
			else
			{
				datas73.Add(key,data);
			}
			i++;
		}

		// Techupgrade example: ids 1, 3, 5 into a bucket holding "2" and "4" give five keys in
		// total.
		Dictionary<string,DataBase> datas74;
		if(dataDic.ContainsKey(typeof(Techupgrade).GetHashCode()))
		{
			datas74 = dataDic[typeof(Techupgrade).GetHashCode()];
		}
		else
		{
			datas74 = new Dictionary<string,DataBase>();
			dataDic[typeof(Techupgrade).GetHashCode()] = datas74;
		}
		i=0;
		while(TechupgradeList != null && i < TechupgradeList.Count)
		{
			var data = TechupgradeList[i];
			var key = data.id.ToString();
			if(datas74.ContainsKey(key))
			{
				datas74[key] = data;
			}
			else
			{
				datas74.Add(key,data);
			}
			i++;
		}

		// Rows are only written, never removed, so the Tiledrandomrules bucket is at least as
		// large after the loop as before it.
		Dictionary<string,DataBase> datas75;
		if(dataDic.ContainsKey(typeof(Tiledrandomrules).GetHashCode()))
		{
			datas75 = dataDic[typeof(Tiledrandomrules).GetHashCode()];
		}
		else
		{
			datas75 = new Dictionary<string,DataBase>();
			dataDic[typeof(Tiledrandomrules).GetHashCode()] = datas75;
		}
		i=0;
		while(TiledrandomrulesList != null && i < TiledrandomrulesList.Count)
		{
			var data = TiledrandomrulesList[i];
			var key = data.id.ToString();
			if(datas75.ContainsKey(key))
			{
				datas75[key] = data;
			}
			else
			{
				datas75.Add(key,data);
			}
			i++;
		}

		// A newly created Troopsitemshop bucket is the same object stored in dataDic, so rows
		// added in the loop are visible through dataDic.
		Dictionary<string,DataBase> datas76;
		if(dataDic.ContainsKey(typeof(Troopsitemshop).GetHashCode()))
		{
			datas76 = dataDic[typeof(Troopsitemshop).GetHashCode()];
		}
		else
		{
			datas76 = new Dictionary<string,DataBase>();
			dataDic[typeof(Troopsitemshop).GetHashCode()] = datas76;
		}
		i=0;
		while(TroopsitemshopList != null && i < TroopsitemshopList.Count)
		{
			var data = TroopsitemshopList[i];
			var key = data.id.ToString();
			if(datas76.ContainsKey(key))
			{
				datas76[key] = data;
			}
			else
			{
				datas76.Add(key,data);
			}
			i++;
		}

		// Turntable example: an empty TurntableList and an existing bucket of 8 rows leave all 8
		// in place.
		Dictionary<string,DataBase> datas77;
		if(dataDic.ContainsKey(typeof(Turntable).GetHashCode()))
		{
			datas77 = dataDic[typeof(Turntable).GetHashCode()];
		}
		else
		{
			datas77 = new Dictionary<string,DataBase>();
			dataDic[typeof(Turntable).GetHashCode()] = datas77;
		}
		i=0;
		while(TurntableList != null && i < TurntableList.Count)
		{
			var data = TurntableList[i];
			var key = data.id.ToString();
			if(datas77.ContainsKey(key))
			{
				datas77[key] = data;
			}
			else
			{
				datas77.Add(key,data);
			}
			i++;
		}

		// Userlevel example: ids 1 through 60 with no duplicates, into a new bucket, mean 60 Add
		// calls and no replacements.
		Dictionary<string,DataBase> datas78;
		if(dataDic.ContainsKey(typeof(Userlevel).GetHashCode()))
		{
			datas78 = dataDic[typeof(Userlevel).GetHashCode()];
		}
		else
		{
			datas78 = new Dictionary<string,DataBase>();
			dataDic[typeof(Userlevel).GetHashCode()] = datas78;
		}
		i=0;
		while(UserlevelList != null && i < UserlevelList.Count)
		{
			var data = UserlevelList[i];
			var key = data.id.ToString();
			if(datas78.ContainsKey(key))
			{
				datas78[key] = data;
			}
			else
			{
				datas78.Add(key,data);
			}
			i++;
		}

		// The outer key is the hash of whichever type the name View binds to in this file, so a
		// reader must use that same type to find the bucket.
		Dictionary<string,DataBase> datas79;
		if(dataDic.ContainsKey(typeof(View).GetHashCode()))
		{
			datas79 = dataDic[typeof(View).GetHashCode()];
		}
		else
		{
			datas79 = new Dictionary<string,DataBase>();
			dataDic[typeof(View).GetHashCode()] = datas79;
		}
		i=0;
		while(ViewList != null && i < ViewList.Count)
		{
			var data = ViewList[i];
			var key = data.id.ToString();
			if(datas79.ContainsKey(key))
			{
				datas79[key] = data;
			}
			else
			{
				datas79.Add(key,data);
			}
			i++;
		}

		// Vipbufftype, Viplevel and Viptimeshop fill three independent buckets in that order.
		Dictionary<string,DataBase> datas80;
		if(dataDic.ContainsKey(typeof(Vipbufftype).GetHashCode()))
		{
			datas80 = dataDic[typeof(Vipbufftype).GetHashCode()];
		}
		else
		{
			datas80 = new Dictionary<string,DataBase>();
			dataDic[typeof(Vipbufftype).GetHashCode()] = datas80;
		}
		i=0;
		while(VipbufftypeList != null && i < VipbufftypeList.Count)
		{
			var data = VipbufftypeList[i];
			var key = data.id.ToString();
			if(datas80.ContainsKey(key))
			{
				datas80[key] = data;
			}
			else
			{
				datas80.Add(key,data);
			}
			i++;
		}

		// Two Viplevel rows whose ids both print as 3 leave only the later one reachable under
		// "3".
		Dictionary<string,DataBase> datas81;
		if(dataDic.ContainsKey(typeof(Viplevel).GetHashCode()))
		{
			datas81 = dataDic[typeof(Viplevel).GetHashCode()];
		}
		else
		{
			datas81 = new Dictionary<string,DataBase>();
			dataDic[typeof(Viplevel).GetHashCode()] = datas81;
		}
		i=0;
		while(ViplevelList != null && i < ViplevelList.Count)
		{
			var data = ViplevelList[i];
			var key = data.id.ToString();
			if(datas81.ContainsKey(key))
			{
				datas81[key] = data;
			}
			else
			{
				datas81.Add(key,data);
			}
			i++;
		}

		// Viptimeshop example: atlases merged with ids 1, 2 and then 2, 3 end with "1", "2", "3",
		// where "2" comes from the second atlas.
		Dictionary<string,DataBase> datas82;
		if(dataDic.ContainsKey(typeof(Viptimeshop).GetHashCode()))
		{
			datas82 = dataDic[typeof(Viptimeshop).GetHashCode()];
		}
		else
		{
			datas82 = new Dictionary<string,DataBase>();
			dataDic[typeof(Viptimeshop).GetHashCode()] = datas82;
		}
		i=0;
		while(ViptimeshopList != null && i < ViptimeshopList.Count)
		{
			var data = ViptimeshopList[i];
			var key = data.id.ToString();
			if(datas82.ContainsKey(key))
			{
				datas82[key] = data;
			}
			else
			{
				datas82.Add(key,data);
			}
			i++;
		}

		// A null WeixinsignrewardList adds no rows here but does not stop the Worldbuilding blocks
		// that follow from filling.
		Dictionary<string,DataBase> datas83;
		if(dataDic.ContainsKey(typeof(Weixinsignreward).GetHashCode()))
		{
			datas83 = dataDic[typeof(Weixinsignreward).GetHashCode()];
		}
		else
		{
			datas83 = new Dictionary<string,DataBase>();
			dataDic[typeof(Weixinsignreward).GetHashCode()] = datas83;
		}
		i=0;
		while(WeixinsignrewardList != null && i < WeixinsignrewardList.Count)
		{
			var data = WeixinsignrewardList[i];
			var key = data.id.ToString();
			if(datas83.ContainsKey(key))
			{
				datas83[key] = data;
			}
			else
			{
				datas83.Add(key,data);
			}
			i++;
		}

		// Worldbuilding and Worldbuildinglevel are separate types, so a Worldbuilding id 1 and a
		// Worldbuildinglevel id 1 coexist in different buckets.
		Dictionary<string,DataBase> datas84;
		if(dataDic.ContainsKey(typeof(Worldbuilding).GetHashCode()))
		{
			datas84 = dataDic[typeof(Worldbuilding).GetHashCode()];
		}
		else
		{
			datas84 = new Dictionary<string,DataBase>();
			dataDic[typeof(Worldbuilding).GetHashCode()] = datas84;
		}
		i=0;
		while(WorldbuildingList != null && i < WorldbuildingList.Count)
		{
			var data = WorldbuildingList[i];
			var key = data.id.ToString();
			if(datas84.ContainsKey(key))
			{
				datas84[key] = data;
			}
			else
			{
				datas84.Add(key,data);
			}
			i++;
		}

		// Worldbuildinglevel example: three rows with ids 10, 20, 10 cause two Adds and one
		// replace.
		Dictionary<string,DataBase> datas85;
		if(dataDic.ContainsKey(typeof(Worldbuildinglevel).GetHashCode()))
		{
			datas85 = dataDic[typeof(Worldbuildinglevel).GetHashCode()];
		}
		else
		{
			datas85 = new Dictionary<string,DataBase>();
			dataDic[typeof(Worldbuildinglevel).GetHashCode()] = datas85;
		}
		i=0;
		while(WorldbuildinglevelList != null && i < WorldbuildinglevelList.Count)
		{
			var data = WorldbuildinglevelList[i];
			var key = data.id.ToString();
			if(datas85.ContainsKey(key))
			{
				datas85[key] = data;
			}
			else
			{
				datas85.Add(key,data);
			}
			i++;
		}

		// After this last table's loop Initialize returns. dataDic then has a bucket for every
		// list field, each holding at least that list's distinct ids.
		Dictionary<string,DataBase> datas86;
		if(dataDic.ContainsKey(typeof(Worldexplain).GetHashCode()))
		{
			datas86 = dataDic[typeof(Worldexplain).GetHashCode()];
		}
		else
		{
			datas86 = new Dictionary<string,DataBase>();
			dataDic[typeof(Worldexplain).GetHashCode()] = datas86;
		}
		i=0;
		while(WorldexplainList != null && i < WorldexplainList.Count)
		{
			var data = WorldexplainList[i];
			var key = data.id.ToString();
			if(datas86.ContainsKey(key))
			{
				datas86[key] = data;
			}
			else
			{
				datas86.Add(key,data);
			}
			i++;
		}
	}
}
