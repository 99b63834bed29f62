/*
 * Guides the player to build a new structure, and also holds a dialogue guide. GuideOpenBuilding
 * goes from branch01 to step03: it picks a default slot, opens the build list with the wanted
 * building selected, then points at the build button and waits for the player. Callbacks passed to
 * each action advance the shared guideStep. GuideFindSlotAndBuild does the slot and list work and
 * writes the chosen slot into CityMapManager's static fields. GuideDialogue shows one dialogue at
 * step01 and otherwise only yields.
 */
using UnityEngine;
using System.Collections;
using Framework;
using System;
using System.Collections.Generic;

public partial class TaskGuide : MonoBehaviour {
    // 打开建筑列表，建筑未建造、升级、生成，选择新建筑建造
    private IEnumerator GuideOpenBuilding(string buildingID) {
        while (true) {
            switch (guideStep) {
                case GuideStep.branch01:
                    if (IsBuildingBuilding(buildingID)) {
                        GuideAccBuilding(buildingID, 1);
                    } else {
                        SetGuideStep(GuideStep.step01);
                    }
                    break;

                case GuideStep.step01:
                    SetPlayerInput(false);
                    // GuideFindSlotAndBuild calls its callback before returning, so guideStep is
                    // already step02 when HangupGuideStep runs.
                    GuideFindSlotAndBuild(buildingID, () => {
                        SetGuideStep(GuideStep.step02);
                    });
                    HangupGuideStep();
                    break;

                case GuideStep.step02:
                    if (HasPreBuilding(buildingID, 1)) {
                        yield return new WaitForSeconds(guideStepInterval);
                        ClickButton("buildView(Clone)", "btn_building2", 0, 200, () => {
                            SetGuideStep(GuideStep.step03);
                        }, BtnShapeType.rect);
                        WaitPlayerInput();
                    } else {
                        BreakTaskGuide();
                    }
                    break;
                case GuideStep.step03:
                    StopTaskGuide();
                    break;
            }
            yield return null;

            // 如果处于等待玩家操作的步骤，且没有指定界面：
            // 结束引导
            if (IsGuideStepWaitPlayerInput(GuideStep.step02) &&
                !IsCurrentDialogValid("buildView")) {
                // This check runs a frame after the step's action. If the guide is waiting on
                // step02 and IsCurrentDialogValid no longer reports buildView, the guide is broken
                // off.
                BreakTaskGuide();
            }
            yield return null;
        }
    }

    private void GuideFindSlotAndBuild(string buildingID, System.Action onStepComplete) {
        Basebuildingslot basebuildingslot;
        GameObject slotGameObject;
        BaseMapManager.CheckDefaultPosition(buildingID, out basebuildingslot,
            out slotGameObject);

        // The slot found by CheckDefaultPosition goes into CityMapManager's static fields before
        // buildView is opened.
        CityMapManager.currentSlotLimitation = basebuildingslot.buildLimitation;
        CityMapManager.currentSlotGameObject = slotGameObject;
        CityMapManager.currentSlotID = basebuildingslot.id;

        Dialog d = AUIManager.OpenDialog("default/Game/Prefabs/UIView/buildView",
            AUIManager.instance.uiCamera.gameObject);
        ListView listView = d.GetComponentInChildren<ListView>();
        TickScrollRect scrollRect = d.GetComponentInChildren<TickScrollRect>();
        scrollRect.velocity = new Vector2(0.0f, 0.5f);
        ListViewAdapter adapter = listView.Adapter;

        // This stays 0 when buildingID is not in buildingList, so the first item is selected. A
        // match at index 3 selects item 3 and scrolls the list to it, while index 0 needs no
        // scroll.
        int buildingIndex = 0;
        for (int i = 0; i < ViewBuildingItemsAdapter.buildingList.Count; i++) {
            if (ViewBuildingItemsAdapter.buildingList[i].id == buildingID) {
                buildingIndex = i;
                break;
            }
        }
        adapter.SelectItemWithIndex(buildingIndex);
        if (buildingIndex != 0) {
            listView.GotoIndex(buildingIndex);
        }

        if (onStepComplete != null)
            onStepComplete();
    }

    private IEnumerator GuideDialogue(string prefabName, string name, string content, string headIcon) {
        while (true) {
            switch (guideStep) {
                case GuideStep.step01:
                    SetPlayerInput(false);
                    Dialogue(prefabName, name, content, headIcon, null, false, "", "");
                    WaitPlayerInput();
                    break;
            }
            yield return null;
            yield return null;
        }
    }
}
