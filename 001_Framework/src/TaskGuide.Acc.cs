/*
 * Walks the player through speeding up a building as a coroutine state machine. Each pass switches
 * on the shared guideStep and starts one UI action, and that action's callback moves guideStep to
 * the next acc step. First input is turned off and the camera moves to the building. Then the
 * building's bubble or its module list is opened, and the acceleration button is clicked.
 */
using UnityEngine;
using System.Collections;
using Framework;
using System.Collections.Generic;

public partial class TaskGuide : MonoBehaviour {
    // accBtnIndex：生产类建筑菜单列表序数
    private IEnumerator GuideAccBuilding(BuildingInfo buildingInfo, int accBtnIndex) {
        while (true) {
            switch (guideStep) {
                case GuideStep.acc01:
                    SetPlayerInput(false);
                    MoveToBuilding(buildingInfo, () => {
                        SetGuideStep(GuideStep.acc02);
                    });
                    HangupGuideStep();
                    break;

                case GuideStep.acc02:
                    // Free acceleration or alliance help goes through the building's bubble.
                    // Otherwise the module list opens after guideStepInterval. Both paths lead to
                    // acc03.
                    if (CanFreeAcc(buildingInfo) || CanAllianceHelp(buildingInfo)) {
                        ClickBuildingBubble(buildingInfo, 0, 200, () => {
                            SetGuideStep(GuideStep.acc03);
                        });
                        HangupGuideStep();
                    } else {
                        yield return new WaitForSeconds(guideStepInterval);
                        ShowModuleList(buildingInfo, () => {
                            SetGuideStep(GuideStep.acc03);
                        }, 0f);
                        HangupGuideStep();
                        break;
                    }
                    break;

                case GuideStep.acc03:
                    if (HaveAccProp(buildingInfo)) {
                        // accBtnIndex picks the button: 1 gives "modules_01". The zero is part of
                        // the prefix, so 12 would give "modules_012".
                        string btnNo = "modules_0" + accBtnIndex;
                        ClickButton("modulesDialog(Clone)", btnNo, 0, 200, () => {
                            SetGuideStep(GuideStep.acc04);
                        }, BtnShapeType.rect);
                        HangupGuideStep();
                    } else {
                        BreakTaskGuide();
                    }
                    break;

                case GuideStep.acc04:
                    BreakTaskGuide();
                    // acc04 is the only case that ends the coroutine itself.
                    yield break;
            }
            yield return null;

            // 如果处于等待玩家操作的步骤，且没有指定界面：
            // 结束引导
            if (IsGuideStepWaitPlayerInput(GuideStep.acc03) &&
               !IsCurrentDialogValid("modulesDialog")) {
                BreakTaskGuide();
            }
            yield return null;
        }
    }
}
