/*
 * Reads one shop banner from a network stream: its text fields and purchase limits, then an Int32
 * count followed by that many ShopChargeInfo records. Each record is read from the same stream and
 * is stored both in a list and in a map keyed by chargePoint.
 */
using System.Collections.Generic;
using Framework;

public class Banner {
	public string bannerId;
    public string bannerPrefabName;
    public string bannerImage;
    public string adsImage;
	public string bannerCondition;
    public int limitNum;
    public string limitTime;

	public Dictionary<string,ShopChargeInfo> pointChargeInfoMapper = new Dictionary<string, ShopChargeInfo>();
	public List<ShopChargeInfo> shopChargeInfos = new List<ShopChargeInfo>();

	/// <summary>
	/// Values are taken from the stream one after another, so this read order must match the
	/// sender. The reader must be a HighPerformanceNetStream, or the cast throws. The collections
	/// are not cleared first, so a second call appends to them.
	/// </summary>
	public virtual void ReadFromNet(NetStream reader){
		bannerId = ((HighPerformanceNetStream)reader).ReadString16 ();
        bannerPrefabName = ((HighPerformanceNetStream)reader).ReadString16();
        bannerImage = ((HighPerformanceNetStream)reader).ReadString16();
        adsImage = ((HighPerformanceNetStream)reader).ReadString16();
        bannerCondition = ((HighPerformanceNetStream)reader).ReadString16();
		if (bannerCondition == "") {
			bannerCondition = "true";
		}
        limitNum =((HighPerformanceNetStream)reader).ReadInt32(); 
        limitTime=((HighPerformanceNetStream)reader).ReadString16();

		int shopSize = ((HighPerformanceNetStream)reader).ReadInt32 ();
		for (int i = 0; i < shopSize; i++) {
			ShopChargeInfo chargeInfo = new ShopChargeInfo ();
			chargeInfo.ReadFromNet (reader);
			shopChargeInfos.Add (chargeInfo);

			// If two records share a chargePoint, the later one replaces the earlier in the map,
			// while shopChargeInfos keeps both in stream order.
			if(pointChargeInfoMapper.ContainsKey(chargeInfo.chargePoint)){
				pointChargeInfoMapper [chargeInfo.chargePoint] = chargeInfo;
			}else{
				pointChargeInfoMapper.Add (chargeInfo.chargePoint, chargeInfo);
			}
		}
	}
}
