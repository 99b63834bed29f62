using System.Collections.Generic;

/// <summary>
/// The buffs that work on the player's city (buff id -> value), and the slow-down that lack of power gives.
/// </summary>
public class BuffAtlas
{
    // A factor of a time or a rate is 1 while no buff changes it; any other buff adds to a value and is 0.
    public Dictionary<string, float> buffDic = new Dictionary<string, float>
    {
        { "C_ImpResSpeed", 1f },
        { "A_ReduProdTime", 1f },
        { "C_ReduUpLevelTime", 1f },
        { "A_ReduDeathRate", 1f },
    };

    public float GetBuffWithBuffId(string buffId)
    {
        float value;
        if (buffDic.TryGetValue(buffId, out value))
        {
            return value;
        }
        return 0f;
    }

    /// <summary>
    /// The speed factor (0..1] of building (isBuilding) or research work in the current city:
    /// 1 while the power plants give all the power that the buildings use, else the part of it they give.
    /// Times are divided by it.
    /// </summary>
    public static float GetPowerLoadBuff(bool isBuilding)
    {
        CityInfo cityInfo;
        if (ANetModulesDataAtlas.cityDic == null || !ANetModulesDataAtlas.cityDic.TryGetValue(ANetModulesDataAtlas.currentCityId, out cityInfo))
        {
            return 1f;
        }
        // CityInfo.freePower holds the power in use (the free power is allPower - freePower, see ViewPowerConsoleLogic)
        int usedPower = cityInfo.freePower;
        if (usedPower <= cityInfo.allPower || usedPower <= 0)
        {
            return 1f;
        }
        return (float)cityInfo.allPower / usedPower;
    }
}
