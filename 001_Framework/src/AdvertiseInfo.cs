/*
 * Reads the banner delay, then an int32 count, then that many banners. Each banner has a
 * description, icon id, ad type and target id. Clearing the list before filling it lets one
 * AdvertiseInfo be reused across reads.
 */
using System.Collections.Generic;
using Framework;

public class AdvertiseInfo
{
    public List<AdvertiseBanner> advertiseBannerList= new List<AdvertiseBanner>();

    public int delay;
    public virtual void ReadFromNet(NetStream reader)
    { 
        delay = reader.ReadInt32();
        int arrySize = reader.ReadInt32();
        advertiseBannerList.Clear();
        for(int i=0; i < arrySize; i++)
        {
            AdvertiseBanner containValue = new AdvertiseBanner();
            containValue.ReadFromNet(reader);
            advertiseBannerList.Add(containValue);
        }
    }
}

public class AdvertiseBanner
{
    public string desc;
    public string iconId;
    public AdType adType;
    public string targetId;
    /// <summary>
    /// banner is not read from the stream, and neither constructor sets it.
    /// </summary>
    public Banner banner;

    public AdvertiseBanner()
    {
       
    }

    /// <summary>
    /// Sets the same four fields that ReadFromNet reads, without needing a stream.
    /// </summary>
    public AdvertiseBanner(string desc, string iconId, AdType adType, string targetId)
    {
        this.desc = desc;
        this.iconId = iconId;
        this.adType = adType;
        this.targetId = targetId;
    }
    
    public virtual void ReadFromNet(NetStream reader)
    { 
        desc = reader.ReadString16();
        iconId = reader.ReadString16();
        adType = (AdType)reader.ReadInt32();
        targetId = reader.ReadString16();
    }
}
