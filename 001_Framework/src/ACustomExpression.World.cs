/*
 * Handlers for the HUD's world and city buttons and for the territory screen. GotoWorld and
 * GotoCity act only when the scene manager reports the opposite scene. Each swaps the HUD buttons
 * and then starts a full cutscene switch. GotoWorld also passes a callback that centres the world
 * camera on the home city once the switch completes.
 */
using Framework;
using UnityEngine;

public static partial class ACustomExpression
{
    #region World map <-> city
    /// <summary>
    /// HUD的世界按钮：切到世界地图，镜头移到主城（隐藏worldButton，显示cityButton）：GotoWorld()
    /// </summary>
    public static object GotoWorld(object[] args)
    {
        ProtoExpression.CheckArgCount("GotoWorld", args);
        if (ASceneManager.Instance.isInCity)
        {
            HideUINode(new string[2] { "HUD", "worldButton" });
            ShowUINode(new string[2] { "HUD", "cityButton" });
            // The city's stored position becomes a tile coordinate and then a 2D world point. The
            // camera's current z is kept, so only x and y move.
            Vector2 tile = MapTool.Position2Coordinate(ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].position);
            Vector2 pos2D = MapTool.Tile2World(tile);
            // Because isFull is true, the callback is queued on onCutscenesCloseComplete, so it
            // runs only after SetWorld has activated the world map.
            ASceneManager.Instance.Switch2World(delegate ()
            {
                Vector3 pos3D = new Vector3(pos2D.x, pos2D.y, ASceneManager.Instance.MainWorldCamera.transform.position.z);
                ViewHUDLogic.Instance.LetsGoHome(pos3D, tile, true);
            }, true);
        }
        return 0;
    }

    /// <summary>
    /// HUD的城市按钮：回到城内（隐藏cityButton与坐标栏，显示worldButton）：GotoCity()
    /// </summary>
    public static object GotoCity(object[] args)
    {
        ProtoExpression.CheckArgCount("GotoCity", args);
        // Calling this while already in the city does nothing and still returns 0.
        if (ASceneManager.Instance.isInWorld)
        {
            HideUINode(new string[2] { "HUD", "cityButton" });
            ShowUINode(new string[2] { "HUD", "worldButton" });
            ViewHUDLogic.Instance.SetDistanceLabelVisibility(false);
            ASceneManager.Instance.Switch2CityFull(null);
        }
        return 0;
    }
    #endregion

    #region Territory
    /// <summary>
    /// 领土界面：请求自己的城市与领地(230)及产出(229)，两个回包都到后 LTManorProto 打开 PowerView：OpenManor()
    /// </summary>
    public static object OpenManor(object[] args)
    {
        ProtoExpression.CheckArgCount("OpenManor", args);
        ManorGroupView.SendOpenRequest();
        return 0;
    }
    #endregion
}
