/// <summary>
/// Serializable DataBase record: integer material type and quality, plus name, description, texture
/// and upgrade-material strings.
/// </summary>
[System.Serializable]
public class Materials : DataBase
{
       public int materialType;
       public int materialQuality;
       public string materialName;
       public string materialDesc;
       public string textureId;
       public string upgradeMaterialID;
}
