using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 集合界面匹配器
/// </summary>
public class AwaggregationMapper : ListViewCell
{
    #region UI字段

    #endregion

    #region 属性

    #endregion

    #region 变量

    #endregion

    #region 构造方法

    #endregion

    #region 事件监听器

    #endregion

    #region 功能函数
    #region 界面刷新

    #endregion
    #endregion

}
