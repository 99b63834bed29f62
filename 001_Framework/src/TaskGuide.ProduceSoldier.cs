/*
 * Guides the player to train a chosen soldier type in a building. If soldiers are ready to
 * collect, the branch steps first move the camera to the building and click its bubble; otherwise,
 * unless the building is busy, the guide jumps to step01. From step01 the camera moves to the
 * building and the module list opens. The training entry is then clicked, with armyId stored in
 * ViewSoldierProductItemsAdapter.ForcepreferenceArmy, and the training button's callback ends the
 * guide through StopTaskGuide. Each action's callback advances the shared guideStep.
 */
using UnityEngine;
using System.Collections;
using Framework;
using System.Collections.Generic;

public partial class TaskGuide : MonoBehaviour {
    private IEnumerator GuideProduceSoldier(BuildingInfo buildingInfo, string armyId) {
        while (true) {
            switch (guideStep) {
                case GuideStep.branch01:
                    if (HasSoldiersCollect(buildingInfo)) {
                        MoveToBuilding(buildingInfo, () => {
                            SetGuideStep(GuideStep.branch03);
                        });
                        HangupGuideStep();
                    } else {
                        SetGuideStep(GuideStep.branch02);
                    }
                    break;
                case GuideStep.branch02:
                    // A building that IsBuildingBuilding or IsBuildingTraining reports busy goes
                    // to GuideAccBuilding. Any other building goes straight to step01 without the
                    // bubble click.
                    if (IsBuildingBuilding(buildingInfo.buildingID) ||
                        IsBuildingTraining(buildingInfo)) {
                        GuideAccBuilding(buildingInfo.buildingID, 1);
                    } else {
                        SetGuideStep(GuideStep.step01);
                    }
                    break;
                case GuideStep.branch03:
                    ClickBuildingBubble(buildingInfo, 0, 200, () => {
                        SetGuideStep(GuideStep.step01);
                    });
                    HangupGuideStep();
                    break;

                case GuideStep.step01:
                    MoveToBuilding(buildingInfo, () => {
                        SetGuideStep(GuideStep.step02);
                    });
                    HangupGuideStep();
                    break;

                case GuideStep.step02:
                    //点击训练列表
                    ShowModuleList(buildingInfo, () => {
                        SetGuideStep(GuideStep.step03);
                    }, 0f);
                    HangupGuideStep();
                    break;

                case GuideStep.step03:
                    // While modulesDialog is not valid, nothing here changes guideStep. This case
                    // then runs again on the next pass, waiting guideStepInterval each time.
                    yield return new WaitForSeconds(guideStepInterval);
                    //点击对应的训练士兵
                    if (IsCurrentDialogValid("modulesDialog")) {
                        ClickButton("modulesDialog(Clone)", "modules_02", 0, 200, () => {
                            SetGuideStep(GuideStep.step04);
                        }, BtnShapeType.rect);
                        ViewSoldierProductItemsAdapter.ForcepreferenceArmy = armyId;
                        WaitPlayerInput();
                    }
                    break;

                case GuideStep.step04:
                    yield return new WaitForSeconds(guideStepInterval);
                    //点击教兵训练按钮
                    if (ViewSoldierProductItemsAdapter.instance != null) {
                        ClickButton("soldierProduct(Clone)", "btn_training", 0, 200, () => {
                            StopTaskGuide();
                        }, BtnShapeType.rect);
                        WaitPlayerInput();
                    } else {
                        BreakTaskGuide();
                    }
                    break;
            }
            yield return null;

            // 如果处于等待玩家操作的步骤，且没有指定界面：
            // 结束引导
            if (IsGuideStepWaitPlayerInput(GuideStep.step03) &&
               !IsCurrentDialogValid("modulesDialog")) {
                BreakTaskGuide();
            }

            // The same check is made for step04 against the soldierProduct dialog. Both checks run
            // a frame after the step's action.
            if (IsGuideStepWaitPlayerInput(GuideStep.step04) &&
               !IsCurrentDialogValid("soldierProduct")) {
                BreakTaskGuide();
            }
            yield return null;
        }
    }
}
