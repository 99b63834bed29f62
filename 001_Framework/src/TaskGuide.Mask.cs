using Framework;
using UnityEngine;

/// <summary>
/// TaskGuide.3（另一版本的引导）用的遮罩、箭头、火花与跳转写法，落在本版本的 GuideMask / SetArrow / SetHighLightSpark 上
/// </summary>
public partial class TaskGuide : MonoBehaviour
{
    #region 遮罩

    /// <summary>
    /// 界面根节点下的坐标（localPosition）换成世界坐标
    /// </summary>
    static Vector3 UILocalToWorld(Vector3 localPosition)
    {
        if (AUIManager.instance != null && AUIManager.instance.uiRoot != null)
        {
            return AUIManager.instance.uiRoot.transform.TransformPoint(localPosition);
        }
        return localPosition;
    }

    /// <summary>
    /// 在界面根节点下 localPosition 处留出 size 大小的可点区域（圆形遮罩按 radius 取正方形区域）
    /// </summary>
    void SetGuideMask(Vector3 localPosition, Vector2 size, MaskType maskType = MaskType.RecTrans, float radius = 0f)
    {
        ClearGuideMask();
        Vector2 areaSize = maskType == MaskType.Circle && radius > 0f ? new Vector2(radius * 2f, radius * 2f) : size;
        Vector3 center = UILocalToWorld(localPosition);
        guideMask = GuideMask.SetRectCenter(new Vector2(center.x, center.y), areaSize, () => { }, false);
    }

    /// <summary>
    /// 留出一个界面元素
    /// </summary>
    void SetGuideMask(RectTransform target)
    {
        ClearGuideMask();
        guideMask = GuideMask.SetRectCenter(new Vector2(target.position.x, target.position.y), target.sizeDelta, () => { }, false);
    }

    /// <summary>
    /// 留出一个元素（世界画布上的也按它的位置）
    /// </summary>
    void SetGuideMask(RectTransform target, CanvasType canvasType)
    {
        SetGuideMask(target);
    }

    /// <summary>
    /// 留出世界坐标处一块默认大小的区域
    /// </summary>
    void SetGuideMask(Vector3 position)
    {
        ClearGuideMask();
        guideMask = GuideMask.SetRectCenter(new Vector2(position.x, position.y), new Vector2(200f, 200f), () => { }, false);
    }

    #endregion

    #region 箭头

    /// <summary>
    /// 在界面根节点下 localPosition 处放箭头，转 angle 度，沿箭头方向退后 offset
    /// </summary>
    GameObject SetArrow(Vector3 localPosition, float angle, float offset = 0f)
    {
        ClearArrow();
        GameObject arrow = CreateArrow();
        arrow.transform.localPosition = localPosition + Quaternion.Euler(0f, 0f, angle) * new Vector3(0f, offset, 0f);
        arrow.transform.localEulerAngles = new Vector3(0f, 0f, angle);
        arrowGo = arrow;
        return arrow;
    }

    /// <summary>
    /// 在世界坐标 position 处放箭头，朝向 eulerAngles，退后 offset，缩放 scale
    /// </summary>
    GameObject SetArrow(Vector3 position, Vector3 eulerAngles, float offset, float scale)
    {
        ClearArrow();
        GameObject arrow = CreateArrow();
        arrow.transform.position = position + Quaternion.Euler(eulerAngles) * new Vector3(0f, offset, 0f);
        arrow.transform.localEulerAngles = eulerAngles;
        arrow.transform.localScale = new Vector3(scale, scale, scale);
        arrowGo = arrow;
        return arrow;
    }

    static GameObject CreateArrow()
    {
        GameObject arrow = GameObject.Instantiate(AResource.Load<GameObject>("default/Game/Prefabs/UIView/arrow")) as GameObject;
        CanvasGroup canvasGroup = arrow.AddComponent<CanvasGroup>();
        canvasGroup.blocksRaycasts = false;
        canvasGroup.interactable = false;
        if (AUIManager.instance != null && AUIManager.instance.uiRoot != null)
        {
            arrow.transform.SetParent(AUIManager.instance.uiRoot.transform, false);
        }
        return arrow;
    }

    #endregion

    #region 火花

    /// <summary>
    /// 火花绕着 content（没有时 target）转
    /// </summary>
    void GuideSparkWith(RectTransform target, RectTransform content)
    {
        ClearSpark();
        sparkGo = SetHighLightSpark((content != null ? content : target).gameObject);
    }

    /// <summary>
    /// 火花绕着当前遮罩留出的区域转
    /// </summary>
    void GuideSparkCommon()
    {
        if (guideMask != null)
        {
            ClearSpark();
            sparkGo = SetHighLightSpark(guideMask.eventArea.gameObject);
        }
    }

    void GuideSparkBuilding()
    {
        GuideSparkCommon();
    }

    /// <summary>
    /// 火花绕着第 troopID 个兵营按钮转
    /// </summary>
    void GuideSparkCamp(byte troopID)
    {
        if (ViewPanelArmies.instance != null && troopID < ViewPanelArmies.instance.btnCamps.Length)
        {
            ClearSpark();
            sparkGo = SetHighLightSpark(ViewPanelArmies.instance.btnCamps[troopID].gameObject);
        }
    }

    /// <summary>
    /// 火花绕着城里的一座建筑（BuildingInfo.uniqueId）转，一圈 loopTime 秒
    /// </summary>
    void GuideSparkWithBuilding(long buildingUniqueId, int shapeIndex, float loopTime)
    {
        sparkLoopTime = loopTime;
        foreach (BuildingInfo building in Singleton<AHostDataBuffer>.Instance.BuildingDataDic.Values)
        {
            if (building.uniqueId == buildingUniqueId)
            {
                Transform target = Singleton<AHostDataBuffer>.Instance.GetBuilding(building.dataBaseId);
                if (target != null)
                {
                    ClearSpark();
                    sparkGo = SetHighLightSpark(target.gameObject, "guideSpark", shapeIndex == 0 ? BtnShapeType.rect : BtnShapeType.hexagon);
                }
                return;
            }
        }
    }

    /// <summary>
    /// 室内场景里一处的循环火花：本版本没有室内场景，没有要循环的动画
    /// </summary>
    LTDescr GuideSparkLoopWith(string sceneObjectName, int x, int y, float loopTime)
    {
        sparkLoopTime = loopTime;
        return null;
    }

    #endregion

    /// <summary>
    /// 界面元素是否在屏幕内
    /// </summary>
    bool IsVisibleInScreen(RectTransform rectTrans)
    {
        Vector3 p = rectTrans.position;
        return p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
    }

    /// <summary>
    /// 每月签到是否开着（有每月签到的数据）
    /// </summary>
    bool IsMonthSignActive()
    {
        return ANetModulesDataAtlas.signInRewardMapper.ContainsKey(1);
    }

    /// <summary>
    /// 引导去某处（另一版本的地图跳转）：关掉界面回到主界面，由后面的步骤接着指引
    /// </summary>
    void GuideVisitMap(MapHandlerType handlerType, byte troopID = 0)
    {
        GuideCloseAllDialogs();
        ADebug.Log("GuideVisitMap {0} {1}", handlerType, troopID);
    }
}
