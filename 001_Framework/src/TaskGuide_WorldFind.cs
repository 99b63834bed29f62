/*
 * Guides the player to the nearest world-map object of a given type, level and owner, then to one
 * button (btnKey) of its info panel. WorldFind polls the shared guideStep each pass. branch01
 * optionally shows a tips view, and branch02 and branch03 take a player in the city out to the
 * world through the HUD button. step01 centres the nearest match and stores its tile, and step03
 * highlights the button. step02 instead opens an arrow dialog that follows the stored tile's
 * object and then ends the guide.
 */
using UnityEngine;
using System.Collections;
using Framework;

/// <summary>
/// 指定物体查找
/// </summary>
partial class TaskGuide : MonoBehaviour
{
    /// <summary>
    /// 前往-沙盘-地图对象-最近的专属对象
    /// </summary>
    IEnumerator WorldFind(string worldObjType, int targetLevel, WorldBaseObject.WorldObjectBelong belong,
        string btnKey, string tipsName)
    {
        // Declared outside the loop so step01's result survives later passes. It stays null until
        // step01 has run, and step02 does nothing while it is null.
        TileInfo tile = null;
        while (true)
        {
            switch (guideStep)
            {
                case GuideStep.branch01:
                    // The string none skips the tips view; any other value is passed to ShowView
                    // as the view name.
                    if (tipsName.Equals("none"))
                    {
                        //判断玩家当前是否在城市中，如果是则将分支跳转到备选方案
                        SetGuideStep(GuideStep.branch02);
                    }
                    else
                    {
                        //弹框提示对白
                        SetPlayerInput(false);
                        // Here the callback is in ShowView's third position and moves on to
                        // branch02; the second position is null.
                        ShowView(tipsName, null, () =>
                        {
                            SetGuideStep(GuideStep.branch02);
                            HangupGuideStep();
                        });                   
                        WaitPlayerInput();                                            
                    }
                    break;
                case GuideStep.branch02:
                    if (ASceneManager.Instance.isInCity)
                    {
                        //判断玩家当前是否在城市中，如果是则将分支跳转到备选方案
                        SetGuideStep(GuideStep.branch03);
                    }
                    else
                    {
                        //如果不在城市中则将分支跳转到正常流程
                        SetGuideStep(GuideStep.step01);
                    }
                    break;
                case GuideStep.branch03:
                    if (ASceneManager.Instance.isInCity)
                    {
                        if (!ViewHUDLogic.Instance.isOut)
                        {
                            SetPlayerInput(false);
                            ASceneManager.onCutscenesCloseComplete = new System.Action(() => 
                            {
                                SetGuideStep(GuideStep.step01);
                                HangupGuideStep();
                            });
                            ClickButton("HUD(Clone)", "btn_world", 0, 200, () =>
                            {
                            });
                            WaitPlayerInput();
                        }
                    }
                    break;
                case GuideStep.step01:
                    {
                        if(ASceneManager.Instance.isInWorld && !ViewHUDLogic.Instance.isOut)
                        {
                            SetPlayerInput(false);
                            yield return new WaitForSeconds(guideStepInterval + 0.5f);
                            //选出最近目标
                            tile = GuideWorldMoveToNear(worldObjType, targetLevel, belong, () => {
                                SetGuideStep(GuideStep.step03);
                                ViewWorldObjectLogic.isInView = true;
                            }, () => { BreakTaskGuide(); });
                            HangupGuideStep();
                        }
                        yield return null;
                    }
                    break;
                case GuideStep.step02:
                    {
                        if (ASceneManager.Instance.isInWorld && !ViewHUDLogic.Instance.isOut)
                        {
                            if (tile != null)
                            {
                                // The arrow dialog is opened by path. Once it reports opened, it
                                // follows the tile's world object and ends the guide, while
                                // HangupGuideStep runs right after the open call.
                                Framework.Dialog d = AUIManager.OpenDialog("default/Game/Prefabs/ArrowDialog");
                                d.AddOpened((dialog)
                                    =>
                                {
                                    dialog.SetFollow(tile.worldObject.linkedTransform);
                                    BreakTaskGuide();
                                });
                                HangupGuideStep();
                            }
                        }
                    }
                    break;
                case GuideStep.step03:
                    if (IsCurrentDialogValid("modulesDialogWorld") && IsCurrentDialogOpend())
                    {
                        yield return new WaitForSeconds(guideStepInterval);
                        // The button name comes from btnKey, whereas WorldFindAndTapTarget always
                        // uses btn0_1.
                        ClickButton("modulesDialogWorld12(Clone)", btnKey, 0, 200, () => {
                            WaitPlayerInput();
                        });
                        WaitPlayerInput();
                    }
                    break;
            }
            //选择引导结束的方式(不能把这一步去掉)
            yield return null;
            //如果玩家点击沙盘按钮步骤需要等待玩家输入，并且此时点击沙盘按钮打开的区域对象面板已经被关闭说明玩家输入有误，引导必须终止
            if (IsGuideStepWaitPlayerInput(GuideStep.step03) && !IsCurrentDialogValid("modulesDialogWorld"))
            {
                BreakTaskGuide();
            }
            yield return null;
        }
    }
}
