/*
 * Holds the union's tech buffs in a static list that message 10080 rebuilds, with lookups by buff
 * ID or by building ID. Each entry reads two string IDs, a percentage flag byte and a numeric
 * value sent as a string.
 */
using Framework;
using System.Collections.Generic;
using System.Globalization;

public class UnionTech
{
    public static List<UnionTech> UnionTechs = new List<UnionTech>();

    #region instance property

    public string unionBuildingFixedID;

    public string buffFixedID;

    public bool isPercentage;

    public float value;

    #endregion

    #region instance method

    public void ReadFromNet(NetStream reader)
    {
        this.unionBuildingFixedID = reader.ReadString16();
        this.buffFixedID = reader.ReadString16();
        // Only byte 1 counts as a percentage; any other byte gives false.
        this.isPercentage = reader.ReadByte() == 1 ? true : false;
        // Parsed with the invariant culture so a decimal point reads the same under any device
        // locale, e.g. "1.5" gives 1.5f.
        this.value = float.Parse(reader.ReadString16(), CultureInfo.InvariantCulture);
    }

    #endregion

    #region callback


    [Net(1, 0, 10080)]
    public static void ReadUnionTechs(NetStream reader)
    {
        // The whole list is replaced on each message rather than merged.
        UnionTechs.Clear();

        int unionTechCount = reader.ReadInt32();

        for (int i = 0; i < unionTechCount; i++)
        {
            UnionTech unionTech = new UnionTech();
            unionTech.ReadFromNet(reader);
            UnionTechs.Add(unionTech);
        }
    }

    [Net(1, 1, 10080)]
    public static void ReadUnionTechs()
    {
    }

    /// <summary>
    /// Linear search that returns the first match or null. GetUnionTechByBuildingID works the same
    /// way on the building ID.
    /// </summary>
    public static UnionTech GetUnionTechByBuffID(string buffFixedID)
    {
        for (int i = 0; i < UnionTechs.Count; i++)
        {
            UnionTech unionTech = UnionTechs[i];

            if (unionTech.buffFixedID == buffFixedID)
            {
                return unionTech;
            }
        }

        return null;
    }

    public static UnionTech GetUnionTechByBuildingID(string unionBuildingFixedID)
    {
        for (int i = 0; i < UnionTechs.Count; i++)
        {
            UnionTech unionTech = UnionTechs[i];

            if (unionTech.unionBuildingFixedID == unionBuildingFixedID)
            {
                return unionTech;
            }
        }

        return null;
    }

    #endregion
}
