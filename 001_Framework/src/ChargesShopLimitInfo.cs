/*
 * Reads per-banner purchase limits from the network into a map keyed by banner id.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;

/// <summary>
/// 限定时间礼包信息
/// </summary>
public class ChargesShopLimitInfo
{
    /// <summary>
    /// 礼包Id与限购数量
    /// </summary>
    public Dictionary<string, int> BannerLimitMapper = new Dictionary<string, int>();

    public long registTime;
    public long lastChargeTime;

    /// <summary>
    /// The map is cleared, then count pairs of id and limit are read. A repeated id keeps the later
    /// limit.
    /// </summary>
    public virtual void ReadFromNet(NetStream reader)
	{
		BannerLimitMapper.Clear();
		int blockLength = reader.ReadInt32();
		for (int i = 0; i < blockLength; i++)
		{
			string bannerId = reader.ReadString16();
			int limitNum = reader.ReadInt32();
			if (BannerLimitMapper.ContainsKey(bannerId))
			{
				BannerLimitMapper[bannerId] = limitNum;
			}
			else
			{
				BannerLimitMapper.Add(bannerId, limitNum);
			}
		}
    }
}
