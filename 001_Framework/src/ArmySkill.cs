/*
 * Serializable record derived from DataBase that groups a skill's name, description, integer type,
 * level and range limits with many effect, cost and product lists. Every list holds raw strings,
 * so numbers or ids inside them must be parsed by whatever reads the record.
 */
using System.Collections.Generic;
[System.Serializable]
public class ArmySkill : DataBase
{
       public string remarks;
       public string skillName;
       public string skillDescription;
       public int skillType;
       public List<string> armsTypeLimit;
       public int assemblyUpperLimit;
       public int levelUpperLimit;
       public int range;
       /// <summary>
       /// The effect lists are separate fields with no shared length check here, so nothing in this
       /// class ties entry i of one list to entry i of another.
       /// </summary>
       public List<string> effectData;
       public List<string> effectBuff;
       public List<string> effectTarget;
       public List<string> effectTargetCount;
       public List<string> effectArmy;
       public List<string> effectPos;
       public List<string> effectTrigger;
       public List<string> effectRound;
       public List<string> effectProbability;
       public List<string> levelupCost;
       public List<string> css;
       public List<string> breakDownProduct;
       public List<string> ex;
}
