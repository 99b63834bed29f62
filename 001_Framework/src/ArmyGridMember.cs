/*
 * Holds one attack slot of a union battle, read from the stream as either an arrived garrison
 * (type 1) or a marching expedition queue. Every getter sends its lookup to whichever of the two
 * objects was read.
 */
using UnityEngine;
using Framework;

public class ArmyGridMember
{
    public int type;

    public WorldTroop garrisonInfo = new WorldTroop();
    public WorldExpeditionTroop epeditionQueueInfo = new WorldExpeditionTroop();
    public UnionBattleInfo linkBattleInfo;


    public void ReadFromNet(NetStream reader)
    {
        type = reader.ReadInt32();

        // Only the branch that matches type is filled from the stream, and the other object keeps
        // its default contents.
        if (type == 1)
        {
            garrisonInfo.ReadFromNet(reader, null);
        }
        else
        {
            epeditionQueueInfo.ReadFromNet(reader);
        }
    }
	public PlayerInfo GetPlayerInfo()
    {
        if (type == 1)
        {
            return this.garrisonInfo.playerArmy.playerInfo;
        }
        else
        {
            return this.epeditionQueueInfo.getLeader().playerInfo;
        }
    }

    public PlayerTroop GetPlayerArmy()
    {
        if (type == 1)
        {
            return this.garrisonInfo.playerArmy;
        }
        else
        {
            return this.epeditionQueueInfo.getLeader();
        }
    }
    public BuildingTimer GetBuildTimer()
    {
        if (type == 1)
        {
            return this.garrisonInfo.countdownInfo;
        }
        else
        { 
            return this.epeditionQueueInfo.countdownInfo;
        }
    }

    //部队是否到达
    public bool isArrived()
    {
        // Arrival is decided by type 1 alone, the same test that selects garrisonInfo in the
        // getters.
        return type == 1;
    }
}
