using System.Collections.Generic;

/// <summary>
/// The saved troop formations (ANetModulesDataAtlas.formationInfo): formation number (1..3) to the soldiers in it, by soldier id.
/// </summary>
public class FormationInfo
{
    public Dictionary<int, Dictionary<string, ExpeditionSoldier>> formationInfoMapper = new Dictionary<int, Dictionary<string, ExpeditionSoldier>>();
}
