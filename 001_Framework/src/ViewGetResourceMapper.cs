/// <summary>
/// A list cell exposing four resource count texts, bound by the keys getRes_num_1 to getRes_num_4.
/// IsBindOverrited returns false.
/// </summary>
public class ViewGetResourceMapper : Framework.ListViewCell
{
    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

    [UIBind("getRes_num_1")]
    public UnityEngine.UI.Text foodNum;
    [UIBind("getRes_num_2")]
    public UnityEngine.UI.Text oilNum;
    [UIBind("getRes_num_3")]
    public UnityEngine.UI.Text metalNum;
    [UIBind("getRes_num_4")]
    public UnityEngine.UI.Text alloyNum;

    /// <summary>
    /// 设置可获得的资源数量
    /// </summary>
    /// <param name="earning"></param>
    public void SetResourceNum(System.Collections.Generic.List<string> earning)
    {
    }
}
