/*
 * Builds a pop-up menu of up to five chat operations and places it next to the point clicked in
 * the chat view. StartBegin checks each candidate module's condition expression and keeps the ids
 * that pass. It also sets the vertical limits and caches viewRect. StartEnd fills the first slots
 * with the kept modules' names and click handlers and hides the remaining slots. It then writes
 * open offsets to the dialog and shifts both arrows toward the click. StartEnd relies on Bind
 * having assigned the slot arrays and arrows, and on StartBegin having filled diplayModulesList
 * and viewRect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Framework;

public class ViewChatOperationLogic : UIViewDataBind
{
    /// <summary>
    /// Assigned by Bind. StartEnd moves them vertically so they point at
    /// ViewChatLogic.clickPosition.
    /// </summary>
    private Transform arrowLeft, arrowRight;
    /// <summary>
    /// Slot i of panels, contents and btns is bound from the keys ending in i+1, so the three
    /// arrays stay index-aligned.
    /// </summary>
    public Transform[] panels = new Transform[5];
    public Text[] contents = new Text[5];
    public Button[] btns = new Button[5];

    /// <summary>
    /// Vertical bounds for the dialog's open offset, measured from viewRect's position. StartBegin
    /// raises maxYOffset to 800 when a chat group id is set.
    /// </summary>
    private float minYOffset = -800, maxYOffset = 650;
    private RectTransform viewRect;

    /// <summary>
    /// Entries have the form "moduleId:condition". Only ids whose condition evaluates to true go
    /// into diplayModulesList, in the same order.
    /// </summary>
    private List<string> allModules = new List<string>();
    private List<string> diplayModulesList = new List<string>();

    #region Databind method
    /// <summary>
    /// Maps each bound key to its field or slot. "bgm", "bgm2" and "building_list" are accepted but
    /// store nothing, and unknown keys are ignored.
    /// </summary>
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "arrowLeft":
                arrowLeft = dataBind.transform;
                break;
            case "arrowRight":
                arrowRight = dataBind.transform;
                break;

            case "panel_1":
                panels[0] = dataBind.transform;
                break;
            case "text_1":
                contents[0] = dataBind.GetComponent<Text>();
                break;
            case "Btn_1":
                btns[0] = dataBind.GetComponent<Button>();
                break;

            case "panel_2":
                panels[1] = dataBind.transform;
                break;
            case "text_2":
                contents[1] = dataBind.GetComponent<Text>();
                break;
            case "Btn_2":
                btns[1] = dataBind.GetComponent<Button>();
                break;

            case "panel_3":
                panels[2] = dataBind.transform;
                break;
            case "text_3":
                contents[2] = dataBind.GetComponent<Text>();
                break;
            case "Btn_3":
                btns[2] = dataBind.GetComponent<Button>();
                break;

            case "panel_4":
                panels[3] = dataBind.transform;
                break;
            case "text_4":
                contents[3] = dataBind.GetComponent<Text>();
                break;
            case "Btn_4":
                btns[3] = dataBind.GetComponent<Button>();
                break;

            case "panel_5":
                panels[4] = dataBind.transform;
                break;
            case "text_5":
                contents[4] = dataBind.GetComponent<Text>();
                break;
            case "Btn_5":
                btns[4] = dataBind.GetComponent<Button>();
                break;

            case "bgm":
                break;
            case "bgm2":
                break;
            case "building_list":
                break;
        }
        yield break;
    }
    #endregion

    public override void StartBegin()
    {
        // The order of these entries decides slot order. A module whose condition passes after
        // five others have passed gets no slot.
        allModules.Add("p_chatTranslate:ChatType(9)&&ChatIsNeedTrans()");
        allModules.Add("p_chatShield:ChatType(1)");
        allModules.Add("p_chatInvitation:ChatType(1)&&DontHaveAlliance()&&AuthorityLevel(1)");
        allModules.Add("p_openInvestigationReportInChat:ChatType(0)&&HaveZCReport()");
        allModules.Add("p_openFightReportInChat:ChatType(0)&&HaveFightReport()");
        allModules.Add("p_chatViewAggregation:ChatType(0)&&HaveJJReport()");

        for (int i = 0; i < allModules.Count; i++)
        {
            var temp = allModules[i].Split(':');
            // Quote characters are stripped from both the condition and the id before use.
            var temp2 = temp[1].Replace("\"", "");
            if (Framework.ProtoExpression.ExecuteExpression<bool>(temp2))
            {
                diplayModulesList.Add(temp[0].Replace("\"", ""));
            }
        }

        // A non-zero group id lifts the upper bound from 650 to 800.
        if (AChatManager.currentGroupId != 0)
        {
            maxYOffset = 800;
        }

        viewRect = gameObject.GetComponent<RectTransform>();
    }

    public override void StartEnd()
    {
        int i = 0;
        // Always runs five times, so every slot is either filled or hidden.
        while (i < 5)
        {
            if (i < diplayModulesList.Count)
            {
                var module = ADataAtlasManager.GetDataWithTypeById<Module>(diplayModulesList[i]);
                contents[i].text = Framework.ZaldeVexTools.GetStringContentFormat(module.moduleName);
                // The lambda captures the module declared inside this iteration, so each button
                // opens its own module.
                btns[i].onClick.AddListener(() =>
                {
                    ViewModulesLogic.Domodule(module, gameObject.GetComponent<Dialog>(), true);
                });
            }
            else
            {
                panels[i].gameObject.SetActive(false);
            }
            i++;
        }

        // The dialog loaded for "chat_operationView" is the one whose open offsets are written
        // below.
        View view = ADataAtlasManager.GetDataWithTypeById<View>("chat_operationView");
        Dialog dialog = AResource.Load<Dialog>(view.path + view.uID);

        // The clamp range shrinks by half the height of the visible slots, taken as sizeDelta.y/5
        // per slot. For example, with a height of 500 and 3 modules, that half-height is 150, the
        // range is [-650, 500], and a relative click at 600 opens at 500.
        float openPosY = Mathf.Clamp(ViewChatLogic.clickPosition.y - viewRect.position.y, minYOffset + viewRect.sizeDelta.y / 5 * diplayModulesList.Count / 2, maxYOffset - viewRect.sizeDelta.y / 5 * diplayModulesList.Count / 2);
        dialog.openPosOffsetY = (int)openPosY;

        // Clicks within 175 horizontally open centred. Beyond that, the offset is pulled 175
        // toward the centre and then moved another 80. For example, a difference of 300 gives 125
        // and then an offset of 45.
        if (Mathf.Abs(ViewChatLogic.clickPosition.x - viewRect.position.x) > 175)
        {
            var openPosX = ViewChatLogic.clickPosition.x - viewRect.position.x > 0 ? ViewChatLogic.clickPosition.x - viewRect.position.x - 175 : ViewChatLogic.clickPosition.x - viewRect.position.x + 175;

            dialog.openPosOffsetX = (int)(openPosX > 0 ? openPosX - 80 : openPosX + 80);
        }
        else
        {
            dialog.openPosOffsetX = 0;
        }

        // Arrows may move at most half the visible slot height minus 50. With the example above
        // (150), that is 100 either way.
        float maxLimitDistance = viewRect.sizeDelta.y / 5 * diplayModulesList.Count / 2 - 50;

        // Each arrow moves by its own gap to the click, less the dialog's vertical offset, clamped
        // to that limit.
        float limit_L = Mathf.Clamp(ViewChatLogic.clickPosition.y - arrowLeft.position.y - openPosY, -maxLimitDistance, maxLimitDistance);
        float limit_R = Mathf.Clamp(ViewChatLogic.clickPosition.y - arrowRight.position.y - openPosY, -maxLimitDistance, maxLimitDistance);

        arrowLeft.position += new Vector3(0, limit_L, 0);
        arrowRight.position += new Vector3(0, limit_R, 0);
    }
}
