/*
 * Represents one union battle: the defending target, a fixed-size list of attack slots and an
 * optional timer, all read in one pass from the stream. Each filled slot is an ArmyGridMember
 * linked back to this battle, while empty slots stay null, so the loops over attackList skip
 * nulls. Slot 0 is treated as the attack leader by the ID, player and count helpers, which read it
 * directly. Side detection compares the target's union with the local user's union. The troop
 * totals add up the expedition and garrison troops of every filled slot.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;

public class UnionBattleInfo
{
    public enum UnionBattleType
    {
        PVP = 0,
        JI_JIE = 1,
    }

    public int type;
    public int state;

    public UnionTargetMember targetMember = new UnionTargetMember();

    public ArmyGridMember[] attackList;
    public int maxArmyCount;
    public BuildingTimer timer = new BuildingTimer();

    public void ReadFromNet(NetStream reader)
    { 
        type = reader.ReadByte();
        state = reader.ReadByte();
        maxArmyCount = reader.ReadInt32();

        int timerValue = reader.ReadInt32();
        // The timer is read only when the int flag is 1; otherwise the timer object keeps whatever
        // state it already had.
        if(timerValue == 1)
        {
            timer.ReadFromNet(reader);
        }

        targetMember.ReadFromNet(reader);
        //攻击方
        int armySize = reader.ReadInt32();
        attackList = new ArmyGridMember[armySize];
        for (int i = 0; i < armySize; i++)
        {
            // Each slot is preceded by a fill flag, and any value other than 1 stores null, so
            // slot indexes match positions in the stream.
            int fillvalue = reader.ReadInt32();
            if (fillvalue == 1)
            {
                ArmyGridMember member = new ArmyGridMember();
                member.ReadFromNet(reader);
                member.linkBattleInfo = this;

                attackList[i] = member;
            }
            else
            {
                attackList[i] = null;
            }
        }
    }

    public bool ContainsMe()
    {
        foreach (ArmyGridMember member in attackList)
        {
            if (member != null && member.GetPlayerInfo().joyId == ANetModulesDataAtlas.userInfo.joyId)
            {
                return true;
            }
        }

        return false;
    }

    //规定了战斗ID编号就是战报字段
    public string GetBattleID()
    {
        // For PVP the battle id is the leader's troop database id; for other types it is the
        // leader's player id. The leader is always slot 0.
        if (this.type == (int)UnionBattleType.PVP)
        {
            ArmyGridMember aleader = GetAttackLeader();
            if (aleader.epeditionQueueInfo != null)
            {
                return aleader.epeditionQueueInfo.troopDataBaseId.ToString();
            }
            else
            {
                return aleader.garrisonInfo.dataBaseId.ToString();
            } 
        }
        else
        {
            return GetAttackLeader().GetPlayerInfo().joyId.ToString();
        }
    }

    //获得本方（主动攻击方）玩家信息
    public PlayerInfo GetSelfTeamPlayerInfo() 
    {
        // When the local union defends, its player is the target; otherwise it is the attack
        // leader. GetEmenyPlayerInfo mirrors this choice.
        if (IsSelfTeamDefense())
        {
            return this.targetMember.playerInfo;
        }
        else
        {
            ArmyGridMember member = attackList[0];
            return member.GetPlayerInfo();
        }
    }


    //获得敌方（主动防守方）玩家信息
    public PlayerInfo GetEmenyPlayerInfo() 
    { 
        if(IsSelfTeamDefense())
        {
            ArmyGridMember member = attackList[0];
            return member.GetPlayerInfo();
            
        }
        else
        {
            return targetMember.playerInfo;
        }
    }


    public ArmyGridMember GetAttackLeader()
    {
        return this.attackList[0];
    }

    //获得该战斗的总攻击人口
    public long GetTotalTroopsSpace()
    {
        // Space is each troop's count times its Army table rank, so 10 troops of rank 3 add 30.
        // Both the expedition and garrison lists of every filled slot are summed, whichever one
        // was actually read.
        long total = 0;
        for (int i = 0; i < attackList.Length; i++)
        {
            if (attackList[i] != null)
            {
                List<PlayerTroop> playerTroops = attackList[i].epeditionQueueInfo.playerTroopList;

                foreach (PlayerTroop pTroop in playerTroops)
                {
                    foreach (Troop troop in pTroop.troopList)
                    {
                        Army arm = ADataAtlasManager.GetDataWithTypeById<Army>(troop.armyFixedId);
                        total += troop.count * arm.rank;
                    }
                }

                List<Troop> garrisonTroops = attackList[i].garrisonInfo.playerArmy.troopList;

                foreach (Troop troop in garrisonTroops)
                {
                    Army arm = ADataAtlasManager.GetDataWithTypeById<Army>(troop.armyFixedId);
                    total += troop.count * arm.rank;
                }
            }
        }

        return total;
    }

    //获得该战斗的总兵力数量
    public long GetTotalTroopsNum()
    {
        // Uses the same traversal as GetTotalTroopsSpace but adds raw troop counts.
        long total = 0;
        for (int i = 0; i < attackList.Length; i++)
        {
            if (attackList[i] != null)
            {
                List<PlayerTroop> playerTroops = attackList[i].epeditionQueueInfo.playerTroopList;

                foreach (PlayerTroop pTroop in playerTroops)
                {
                    foreach (Troop troop in pTroop.troopList)
                    {
                        total += troop.count;
                    }
                }

                List<Troop> garrisonTroops = attackList[i].garrisonInfo.playerArmy.troopList;

                foreach (Troop troop in garrisonTroops)
                {
                    total += troop.count;
                }
            }
        }

        return total;
    }

    public int GetAttackerCount()
    {
        int count = 0;
        // In state 1 the count is the number of filled slots; otherwise it is the number of player
        // troops in the leader's expedition queue.
        if (this.state == 1) //战斗状态
        {
            for (int i = 0; i < this.attackList.Length; i++)
            {
                if (attackList[i] != null)
                {
                    count++;
                }
            }
        }
        else
        {
            List<PlayerTroop> playerTroops = this.attackList[0].epeditionQueueInfo.playerTroopList;
            count = playerTroops.Count;
        }
        return count;
    }

   
    //获得剩余空间
    public int GetRemainingSpace()
    {
        // The long total is cast to int and the result is clamped at zero, so maxArmyCount 500
        // with 620 troops gives 0.
        int totalarmynum = (int)GetTotalTroopsNum();
        return Mathf.Max(maxArmyCount - totalarmynum, 0);
    }

    //判断本方是否为防守方
    public bool IsSelfTeamDefense()
    {
        // Defense is decided by union membership alone, so the local user counts as defender
        // whenever the target belongs to the same union.
        if (targetMember.playerInfo.unionId == ANetModulesDataAtlas.userInfo.unionId)
            return true;
        return false;
    }
}
