/*
 * Toggles building names, sound effects and background music, and serializes the shared game
 * settings to the server. Each toggle flips the value in ANetModulesDataAtlas.gameSetting and its
 * local effect. Then, only while a spawned view instance exists, it refreshes the project_list
 * list view and sends the settings. The static instance is set in StartBegin and OnSpawn and
 * cleared in OnDeSpawn, so a toggle made with no view open changes local state without a send.
 */
using DG.Tweening;
using Framework;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ViewGameSettingLogic : UIViewDataBind
{
    public static ViewGameSettingLogic instance;

    public static bool isBgmOpen;

    public static SystemLanguage clickLanguage;
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        yield break;
    }

    public override void StartBegin()
    {
        ViewGameSettingLogic.instance = this;
    }

    public static void ChangeBuildingNameState()
    {
        if (ANetModulesDataAtlas.gameSetting.displayBuildName == 1)
        {
            ANetModulesDataAtlas.gameSetting.displayBuildName = 0;
        }
        else
        {
            ANetModulesDataAtlas.gameSetting.displayBuildName = 1;
        }
        ButtonBuilding.SetAllBuildingName(ANetModulesDataAtlas.gameSetting.displayBuildName == 1);
        if (ViewGameSettingLogic.instance != null)
        {
            ViewGameSettingLogic.instance.GetDataBind("project_list").GetComponentInChildren<ListView>().RefreshData(null);
            ViewGameSettingLogic.SendGameSettingToServer();
        }
    }

    public static void ChangeSoundEffectState()
    {
        // Keys off ASoundManager.isAudioEffectOn rather than the stored setting, so the flag,
        // gameSetting.soundeffect and PlayerPrefs stay in step only through this method.
        if (ASoundManager.isAudioEffectOn)
        {
            ASoundManager.isAudioEffectOn = false;
            ANetModulesDataAtlas.gameSetting.soundeffect = 0;
            PlayerPrefs.SetInt("SOUND_OFFON", 0);
        }
        else
        {
            ASoundManager.isAudioEffectOn = true;
            ANetModulesDataAtlas.gameSetting.soundeffect = 1;
            PlayerPrefs.SetInt("SOUND_OFFON", 1);
        }
        if (ViewGameSettingLogic.instance != null)
        {
            ViewGameSettingLogic.instance.GetDataBind("project_list").GetComponentInChildren<ListView>().RefreshData(null);
            ViewGameSettingLogic.SendGameSettingToServer();
        }
    }

    public static void ChangebgmState()
    {
        // A missing MUSIC_OFFON key defaults to 1, so the first call on a fresh install turns
        // music off. ViewHUDLogic.Instance is dereferenced without a check, so the HUD must exist
        // before this is called.
        if(PlayerPrefs.GetInt("MUSIC_OFFON",1)==1)
        {
            ViewHUDLogic.Instance.audioCity.enabled=false;
            ViewHUDLogic.Instance.audioWorld.enabled=false;
            ANetModulesDataAtlas.gameSetting.music=0;
            PlayerPrefs.SetInt("MUSIC_OFFON", 0);
        }
        else
        {
            ViewHUDLogic.Instance.audioCity.enabled = true;
            ViewHUDLogic.Instance.audioWorld.enabled = true;
            
            ANetModulesDataAtlas.gameSetting.music=1;
            PlayerPrefs.SetInt("MUSIC_OFFON", 1);
        }
        if (ViewGameSettingLogic.instance != null)
        {
            ViewGameSettingLogic.instance.GetDataBind("project_list").GetComponentInChildren<ListView>().RefreshData(null);
            ViewGameSettingLogic.SendGameSettingToServer();
        }
    }

    public static void SendGameSettingToServer()
    {
        ANetManager.SocketGameSend(delegate (NetStream writer)
        {
            // The field order after this leading value matches GameSetting.ReadFormNet, so both
            // sides must change together.
            writer.WriteInt32(128);
            writer.WriteInt32(ANetModulesDataAtlas.gameSetting.soundeffect);
            writer.WriteInt32(ANetModulesDataAtlas.gameSetting.music);
            writer.WriteString16(ANetModulesDataAtlas.gameSetting.language);
            writer.WriteInt32(ANetModulesDataAtlas.gameSetting.displayBuildName);
            // Notification states come from ANotificationManager.NotiDict, not from
            // gameSetting.notificationSwitches. Each entry is sent as the key, a pipe and 1 or 0,
            // so a key "mail" set to true goes as "mail|1".
            writer.WriteInt32(ANotificationManager.NotiDict.Count);
            foreach (KeyValuePair<string, bool> current in ANotificationManager.NotiDict)
            {
                writer.WriteString16(current.Key + "|" + (current.Value ? "1" : "0"));
            }
        }, delegate
        {
            ADebug.Log("Game setting request has benn send", new object[0]);
        });
        // Runs right after the send is queued, not in the completion callback.
        ViewGameSettingCellMapper.RefreshTag();
    }

    public override void OnSpawn()
    {
        ViewGameSettingLogic.instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        ViewGameSettingLogic.instance = null;
    }
}
