/*
 * Builds a union battle summary from a record whose parameter string holds seven colon-separated
 * fields. Any other field count leaves every field at its previous value.
 */
using UnityEngine;

public class UnionBattleReport
{
    //战报类型
    public int battleType;//0为据点 1为基街

    //战斗结果
    public int result;//0为胜 1位败

    //联盟简称
    public string attackUnionAbb;
    public string defenseUnionAbb;

    //玩家名
    public string attackUserName;
    public string defenseUserName;

    //战斗时间
    public long battleTime;

    public void LoadFromReport(UnionRecord record)
    {
        string[] st = record.paramsList.Split(":".ToCharArray());

        if (st.Length == 7)
        {
            this.battleType = int.Parse(st[0]);
            // The second field is parsed as a boolean: true maps to result 0 and false to 1.
            this.result = (bool.Parse(st[1]) == true) ? 0 : 1;

          
            this.attackUnionAbb = st[2];
            this.attackUserName = st[3];
        
		    this.defenseUnionAbb = st[5];
		    this.defenseUserName = st[6];
            this.battleTime = record.time;
        }
    }
}
