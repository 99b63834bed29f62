/*
 * Fills a fight report detail view from a battle report stored as JSON. Bind only accepts its
 * keys, and StartEnd starts a coroutine that parses the report, fills both hero panels, toggles
 * the win and fail pictures and sets the title.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;

public class ViewFightReportDetailLogic : UIViewDataBind
{
    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "title_fight":
                break;
            case "report_list":
                break;
            case "pic_win":
                break;
            case "pic_fail":
                break;
        }
        yield break;
    }

    public override void StartEnd()
    {
        ACoroutineManager.StartCoroutineTask(FillReport());
    }

    //  英雄格在本界面之后绑定：下一帧再填
    IEnumerator<float> FillReport()
    {
        yield return 0f;
        //  从怪物战报列表打开的是列表里的报告，否则是聊天里分享的报告
        ChatInfo.Chat chat;
        string json = AUIManager.IsDialogOpen("mailListView") && ViewMonsterListAdapter.reportsDict.TryGetValue(AChatManager.currentReportId, out chat)
            ? chat.msgText : ViewMailLogic.currentClickReportInChat;
        BattleReport report = LitJson.JsonMapper.ToObject<BattleReport>(json);
        BattleReport.PlayerInfo enemy = report.GetEnemy();
        ViewFightReportNewHeroCellMapper hero = GetComponentInChildren<ViewFightReportNewHeroCellMapper>();
        // Our side is whichever of attacker and defender is not the enemy, found by comparing
        // references.
        hero.FillMapper(hero.meMapper, enemy == report.defender ? report.attacker : report.defender);
        hero.FillMapper(hero.enemyMapper, enemy);
        // A result of 1 shows the win picture and 2 the fail picture; any other value hides both.
        GetDataBind("pic_win").gameObject.SetActive(report.getResult == 1);
        GetDataBind("pic_fail").gameObject.SetActive(report.getResult == 2);
        // This runs after FillMapper so the enemy name is already in place for the title.
        GetDataBind("title_fight").Text.text = string.Format(ZaldeVexTools.GetStringContentFormat("fightWith"), hero.enemyMapper.playerName.text);
    }
}
