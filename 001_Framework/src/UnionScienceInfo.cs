/*
 * Reads one union technology's id, level and experience and fills its display text from the Tech
 * table. It then scans the tech-level table for the next level's experience, star count and
 * research time.
 */
using Framework;

public class UnionScienceInfo
{
    public string id;
    public string name;
    public string icon;
    public string des;
    public int level;

    //研究时间
    public int researchTime;

    public long curExp;
    public long nextLevelExp;
    public int starCount;
    public BuildingTimer timer;

    public bool isLevelUp = false;

    public void ReadFromNet(NetStream reader)
    {
        id = reader.ReadString16();

        Tech tech = ADataAtlasManager.GetDataWithTypeById<Tech>(id);
        if (tech != null)
        {
            name = tech.name;
            icon = tech.iconId;
            des = tech.description;
        }

        level = reader.ReadInt32();
        curExp = reader.ReadInt32();

        //获取研究时间和下级经验

        System.Collections.Generic.Dictionary<string, Alliancetechlevel> map = ADataAtlasManager.GetDataWithType<Alliancetechlevel>();

        System.Collections.Generic.Dictionary<string, Alliancetechlevel>.Enumerator it = map.GetEnumerator();
        // The whole table is walked until the row with this id and level + 1 is found, so at level
        // 4 the level 5 row is used. If no row matches, the previous values stay.
        while (it.MoveNext())
        {
            Alliancetechlevel tt = it.Current.Value;
            if (tt.techid == id && tt.techLevel == level + 1)
            {
                this.nextLevelExp = tt.techExp;
                this.starCount = tt.starnumber;
                this.researchTime = tt.restime;
                break;
            }
        }
    }
}
