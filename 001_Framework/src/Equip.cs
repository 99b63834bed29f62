/// <summary>
/// Config row of an equipment item: name, type, quality, icon and use limit.
/// </summary>
[System.Serializable]
public class Equip : DataBase
{
       public string equipName;
       public int equipType;
       public int equipQuality;
       public string iconId;
       public int useLimitation;
}
