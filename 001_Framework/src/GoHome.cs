/*
 * Sends the camera home to the player's main castle. It first jumps the camera to a point left of
 * the castle, then tweens it onto the castle. Map UI and the HUD distance label are hidden for the
 * move; the completion callback refreshes the maps, sets the current world object to the castle,
 * updates the HUD camera position and shows the UI again. The static intance is set in Start.
 */
using UnityEngine;
using Framework;
using DG.Tweening;

public class GoHome : MonoBehaviour
{
    public static GoHome intance;
    void Start()
    {
        intance = this;
    }

    /// <summary>
    /// Used only to compute the start offset of the jump.
    /// </summary>
    public int FirstMoveDistance = 20;
    public float FirstMoveTime = 0.5f;
    public Ease FirstTransition = Ease.Linear;

    [Space(20)]
    public int SecondMoveDistance = 40;
    public float SecondMoveTime = 1.0f;
    public Ease SecondTransition = Ease.Linear;

    [Space(20)]
    public int Factor = 10;

    public void OnGoHome()
    {
        ViewHUDLogic.Instance.SetDistanceLabelVisibility(false);
        AWorldMapLogic.instance.SetAllUIVisible(false);
        ANetModulesDataAtlas.currentWorldObject = AWorldMapLogic.instance.myMainCastle.worldObject;

        //获取主城大地图的位置
        Vector2 worldPosition = MapTool.Tile2World(AWorldMapLogic.instance.myMainCastle.tilePos);

        //主城对应摄像机位置的为第一次运动的目标
        Vector2 castlePosition2D = worldPosition;

        //获取第一次的目标坐标
        Vector2 firstJumpPosition2D = new Vector2(castlePosition2D.x - FirstMoveDistance, castlePosition2D.y);

        //第二次目标 第一次的基础反方向移动 移动特定的系数 再移动第二次的距离
        Vector2 secondJumpPosition2D = new Vector2(firstJumpPosition2D.x - (FirstMoveDistance - SecondMoveDistance) / Factor - SecondMoveDistance, castlePosition2D.y);

        // With defaults 20, 40 and 10: the first point is castle.x − 20, (20 − 40) / 10 = −2, and
        // the start is castle.x − 20 + 2 − 40 = castle.x − 58 at the castle's y, keeping the
        // camera's z.
        Camera.main.transform.position = new Vector3(secondJumpPosition2D.x, secondJumpPosition2D.y, Camera.main.transform.position.z);
        // Marks the maps dirty right after the jump so the area around the start point is
        // refreshed before the tween.
        ATiledMap.Instance.SetMapDirty();
        AWorldMapLogic.instance.SetMapDirty(false);
        // Tweens the camera to the castle over SecondMoveTime using SecondTransition, and restores
        // the HUD only when it arrives.
        ATiledMap.Instance.FocusOn(new Vector3(castlePosition2D.x, castlePosition2D.y, Camera.main.transform.position.z), SecondMoveTime, SecondTransition, false, false, () =>
        {
            ATiledMap.Instance.SetMapDirty();
            AWorldMapLogic.instance.SetMapDirty(false);
            ANetModulesDataAtlas.currentWorldObject = AWorldMapLogic.instance.myMainCastle.worldObject;
            ViewHUDLogic.Instance.UpdateCameraPosition((Vector2)AWorldMapLogic.instance.GetCameraCenterPos());
            ViewHUDLogic.Instance.SetDistanceLabelVisibility(true);
            AWorldMapLogic.instance.SetAllUIVisible(true);
        });
    }
}
