/*
 * Reads one shop row from the network: its id, type, height, display condition, change delay and
 * banners.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

/// <summary>
/// 数据对象：玩家充值行为模型
/// </summary>
public class RowBlock
{
	//123...
	public string blockId;

	public RowBlockType blockType;

	//Block高度
	public float blockHeight;

	//显示条件
	public string blockCondition;

	//更新时间
	public float blockChangeDelay;

	//该Row中包含的bannie列表，和显示样式
	public List<Banner> bannerList = new List<Banner>();

	/// <summary>
	/// Field order on the wire is fixed: id, type, height, condition, delay, banner count, then
	/// each banner. Height and delay are read as ints and stored as floats.
	/// </summary>
	public virtual void ReadFromNet(NetStream reader)
	{
		blockId = reader.ReadString16();

		blockType = (RowBlockType)reader.ReadInt32();
		blockHeight = reader.ReadInt32();

		//时间条件限制
		blockCondition = reader.ReadString16();
		//如果为空则默认为恒真为真
		if ("" == blockCondition)
		{
			blockCondition = "true";
		}

		blockChangeDelay = reader.ReadInt32();

		int bannerLength = reader.ReadInt32();
		// Banners are appended to bannerList.
		for (int i = 0; i < bannerLength; i++)
		{
			Banner banner = new Banner();
			banner.ReadFromNet(reader);
			bannerList.Add(banner);
		}
	}
}
