/*
 * Reads one charge product from a network stream in a fixed field order. A packed parameter string
 * is split into paramMapper, and a final string flag sets isFirstDouble.
 */
using Framework;
using System.Collections.Generic;

public class ShopChargeInfo {
    public const string state = "state";
    public const string oldPrice = "oldPrice";
    public const string multiplying = "multiplying";
    public const string slogan = "slogan";

    public string chargeProductId;
    public string chargeName;
    public string chargeData;
    public string chargePrice;
    public string currency;
    public string chargePoint;
    public bool isFirstDouble;
    public Dictionary<string,string> paramMapper = new Dictionary<string,string>();

	public virtual void ReadFromNet(NetStream reader){
        chargeProductId = ((HighPerformanceNetStream)reader).ReadString16();
        chargeName = ((HighPerformanceNetStream)reader).ReadString16();
        chargeData = ((HighPerformanceNetStream)reader).ReadString16();
        chargePrice = ((HighPerformanceNetStream)reader).ReadString16();
        currency = ((HighPerformanceNetStream)reader).ReadString16();
        chargePoint = ((HighPerformanceNetStream)reader).ReadString16();
        // The parameter string holds key:value pairs separated by '#'. For example, "a:1#b:2"
        // yields a→1 and b→2, and an empty string leaves the map empty.
        string param = ((HighPerformanceNetStream)reader).ReadString16();
        if (param != string.Empty)
        {
            string[] paramSet = param.Split('#');
            for (int i = 0; i < paramSet.Length; i++)
            {
                string[] pp = paramSet[i].Split(':');
                // A repeated key makes Add throw. A piece with no ':' gives pp a single element,
                // so pp[1] throws. Any text after a second ':' is dropped.
                paramMapper.Add(pp[0], pp[1]);
            }
        }
        string isFD = ((HighPerformanceNetStream)reader).ReadString16();
        // Only the exact string "1" sets the flag; any other value, including "true", leaves it
        // false.
        isFirstDouble = isFD == "1";
	}
}
