/*
 * Holds a troop's resource gathering state as read from the server, and estimates the amount
 * gathered so far from the time elapsed since the troop's countdown started.
 */
using UnityEngine;
using Framework;
using System;

public class ResourceCollection {
    public long troopId;
    public float collectSpeed;
    public float collectBuffEffect;
    public long collectedTime;
    public float collectedCount;
    public void ReadFromNet(NetStream reader) {
        troopId = reader.ReadInt64();
        // The invariant culture reads "1.5" with a dot as the decimal separator whatever the
        // device locale.
        collectSpeed = float.Parse(reader.ReadString16(), System.Globalization.CultureInfo.InvariantCulture);
        collectBuffEffect = float.Parse(reader.ReadString16(), System.Globalization.CultureInfo.InvariantCulture);
        collectedTime = reader.ReadInt64();
        collectedCount = float.Parse(reader.ReadString16(), System.Globalization.CultureInfo.InvariantCulture);
    }

    public float GetEffect(int resLevel,WorldTroop worldTroop) {
        //number = 1+(resLevel^1.65-1.45*level)/100
        int level = worldTroop.playerArmy.playerInfo.playerLevel;
        // For resLevel 2 and player level 1: 2^1.65 ≈ 3.138, minus 1.45 gives 1.688, and dividing
        // by 100 then adding 1 gives about 1.017.
        float number = (float)(1 + (Math.Pow(resLevel, 1.65f) - 1.45f * level) / 100);
        return number;
    }
    public float GetCollectCount(int resLevel,int rate, int delta, WorldTroop worldTroop) {
        if (worldTroop == null) {
            return 0;
        }
        BuildingTimer timer = worldTroop.countdownInfo;
        DateTime time = timer.start.ServerTime2ClientTime();
        int level = worldTroop.playerArmy.playerInfo.playerLevel;
        float number = (float)(1 + (Math.Pow(resLevel, 1.65f) - 1.45f * level) / 100);
        // Elapsed seconds since the countdown start, less delta. collectedTime is subtracted, and
        // the result clamped at zero, only when collectedTime is positive.
        long period = (long)(DateTime.Now - time).TotalSeconds - delta;
        if(collectedTime > 0) {
            period = Math.Max(0,period - collectedTime);
        }
        // With speed 2, buff 0.5, a 100-second period, multiplier 1 and rate 10, this adds 30 to
        // collectedCount.
        float count = (collectSpeed * (1 + collectBuffEffect) * period * number / rate);
        return count + collectedCount;
    }


    /// <summary>
    /// Same estimate, but without the level-based multiplier.
    /// </summary>
    public float GetCollectCount(int rate, int delta, WorldTroop worldTroop) {
        if (worldTroop == null) {
            return 0;
        }
        BuildingTimer timer = worldTroop.countdownInfo;
        DateTime time = timer.start.ServerTime2ClientTime();
        long period = (long)(DateTime.Now - time).TotalSeconds - delta;
        if (collectedTime > 0) {
            period = Math.Max(0,period - collectedTime);
        }
        float count = (collectSpeed * (1 + collectBuffEffect) * period / rate);
        return count + collectedCount;
    }
}
