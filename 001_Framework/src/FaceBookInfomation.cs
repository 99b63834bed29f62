using System.Collections.Generic;

/// <summary>
/// HttpPlayerAccounts 的回复：一个 Facebook/账号下的全部角色
/// </summary>
public class FaceBookInfomation
{
    public List<AcconutInfo> roleInfos = new List<AcconutInfo>();
    public int canCreate;
}
