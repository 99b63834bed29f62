/*
 * Decodes a garrison-style map object from the network and answers the shared queries about it.
 * ReadFromNet reads the owner, name, level and an optional build timer, then lets the base class
 * read the troop list, then reads grid members that either point back into those troops by id or
 * carry their own troop data. After that it classifies troops again, makes sure a leader troop
 * exists and fills it with the owner, and recomputes the building state. The static send and
 * receive pair asks the server to level up or discard the building on a tile, and marks the world
 * map dirty when the result byte is 0.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

public abstract class WorldBaseGarrison : WorldBaseObject
{
    /// <summary>
    /// Fields must be read in exactly the order the server wrote them: owner, name, level, build
    /// flag and timer, the base troop block, then grid members. Reading out of order shifts every
    /// later field.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        ownerInfo.ReadFromNet(reader);
        name = reader.ReadString16();
        level = reader.ReadByte();
        // The flag arrives as a 32-bit int, and only exactly 1 counts as building, so a value of 2
        // reads as not building.
        isInBuilding = reader.ReadInt32() == 1;
        if (isInBuilding)
        {
            // An existing timer object is reused. When the object is not building, the timer is
            // set to null, and GetBuildingState reports a null timer as Completed.
            if (buildTimer == null)
            {
                buildTimer = new BuildingTimer();
            }
            buildTimer.ReadFromNet(reader);
        }
        else
        {
            buildTimer = null;
        }

        // This must come before the member loop because it refills troopList, which state 0
        // entries search by database id.
        base.ReadFromNet(reader);

        armyGridMemberList.Clear();

        int troopCount = troopList.Count;
        int memberCount = reader.ReadInt32();
        for (int i = 0; i < memberCount; i++)
        {
            ArmyGridMember gridMember = new ArmyGridMember();
            int state = reader.ReadInt32();
            // State 0 refers to a troop the base class already read. If no troop id matches, the
            // member is still added with no garrisonInfo and no type set. Any state other than 0,
            // 1 or 2 adds an empty member and reads no further bytes.
            if (state == 0)
            {
                long dataBaseId = reader.ReadInt64();
                for (int j = 0; j < troopCount; j++)
                {
                    WorldTroop troop = this.troopList[j];
                    if (dataBaseId == troop.dataBaseId)
                    {
                        gridMember.garrisonInfo = troop;
                        gridMember.type = 1;
                        break;
                    }
                }
            }
            else if (state == 1)
            {
                WorldTroop troop = new WorldTroop();
                // Passes null as the owner, unlike the base-class troops, which receive this
                // object.
                troop.ReadFromNet(reader, null);
                gridMember.garrisonInfo = troop;
                gridMember.type = 1;
            }
            else if (state == 2)
            {
                WorldExpeditionTroop troop = new WorldExpeditionTroop();
                troop.ReadFromNet(reader);
                gridMember.epeditionQueueInfo = troop;
                gridMember.type = 2;
            }

            armyGridMemberList.Add(gridMember);
        }
        ClassifyTroops();
        // When no troop qualified as leader, ClassifyTroops leaves leaderTroop null. A blank troop
        // is then created only so that it can carry the owner's player info.
        if (leaderTroop == null)
        {
            leaderTroop = new WorldTroop();
        }
        leaderTroop.playerArmy.FillData(ownerInfo);

        // UpdateState reads the leader's countdown. A CREATE countdown replaces the buildTimer
        // read above.
        UpdateState();
    }

    public List<ArmyGridMember> armyGridMemberList = new List<ArmyGridMember>();

    public string name;
    public int level;

    public PlayerInfo ownerInfo = new PlayerInfo();

	public bool isInBuilding;

    public override string GetName()
    {
        // The name is first tried as a key in the string table. If the lookup fails, the raw name
        // is shown as it is.
        Stringcontent sc = ADataAtlasManager.GetDataWithTypeById<Stringcontent>(name);
        if (sc == null)
        {
            return name;
        }
        return sc.content;
    }
    public override int GetLevel()
    {
        return level;
    }
    public override long GetUnionId()
    {
        return ownerInfo.unionId;
    }
    public override string GetUnionName()
    {
        return ownerInfo.unionName;
    }
	public override string GetUnionShortName()
	{
		return ownerInfo.shortName;
	}
    public override WorldObjectBelong GetBelong()
    {
        // Example: an owner joyId of 0 gives natural, and the local user's joyId gives mine. The
        // same nonzero union gives allys. Any other owner, including one with union 0, gives
        // emeny.
        UserInfo uinfo = ANetModulesDataAtlas.userInfo;
        long uid = ownerInfo.joyId;
        long unionId = ownerInfo.unionId;
        if (uid == 0)
        {
            return WorldObjectBelong.natural;
        }
        else
        {
            if (uid == uinfo.joyId)
            {
                return WorldObjectBelong.mine;
            }
            if (unionId != 0)
            {
                if (unionId == uinfo.unionId)
                {
                     return WorldObjectBelong.allys;
                }
                else
                {
                   return WorldObjectBelong.emeny;
                }
            }
            else
            {
                return WorldObjectBelong.emeny;
            }
        }

    }

	/// <summary>
	/// Maps the timer's type string to a state. A null timer or any unrecognised type counts as
	/// Completed.
	/// </summary>
	public override WorldBuildingState GetBuildingState() {
		if (buildTimer == null)
		{
			return WorldBuildingState.Completed;
		}
        else if(buildTimer.type == "LEVEL")
        {
            return WorldBuildingState.LevelUp;
        }
        else if(buildTimer.type == "CREATE")
        {
            return WorldBuildingState.Construction;
        }
        else if(buildTimer.type == "REMOVE")
        {
            return WorldBuildingState.Discard;
        }
		else {
			return WorldBuildingState.Completed;
		}
	}

    #region sendLevelupordiscardMessage

    /// <summary>
    /// 发送建筑升级或者销毁的信息
    /// </summary>
    public static void SendLevelUpOrDiscardMessage(int type, Vector2 tiledpos)
    {
        // The first delegate writes the request payload and the second runs after sending. The
        // world dialog closes at once and does not wait for the reply.
        ANetManager.SocketGameSend((writer) =>
        {
            writer.WriteInt32(64);
            writer.WriteByte((byte)type);
            // MapTool packs the tile coordinates into the single int position id the request
            // carries.
            int id = MapTool.Coordinate2Position(tiledpos);
            writer.WriteInt32(id);
        }, () =>
        {
            ADebug.Log("SendLevelUpOrDiscardMessage message has been send");
        });

        AUIManager.CloseDialog("modulesDialogWorld");
    }

    /// <summary>
    /// Two handlers share this message id on different routes. The GameLogic one only stores the
    /// result byte, and the DisplayHanlder one below acts on that stored value.
    /// </summary>
    [NetAttribute(NetRouter.GatePort, (int)OtherMessageID.GameLogic, (int)WorldMessageID.SC_WORLD_CITY_ResetBlock)]
    public static void ReadLevelUpOrDiscardMessage(NetStream reader)
    {
        int read_byte = reader.ReadByte();
        WorldMapParams.ReadLevelUpOrDiscardMessageResult = read_byte;
    }
    [NetAttribute(NetRouter.GatePort, (int)OtherMessageID.DisplayHanlder, (int)WorldMessageID.SC_WORLD_CITY_ResetBlock)]
    public static void ReadLevelUpOrDiscardMessage()
    {
        // Only a result of 0 marks the map dirty. Any other byte leaves the map as it is.
        if (WorldMapParams.ReadLevelUpOrDiscardMessageResult == 0)
        {
            AWorldMapLogic.instance.SetMapDirty(true);
        }
    }
    #endregion
}
