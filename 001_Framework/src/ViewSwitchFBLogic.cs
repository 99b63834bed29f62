#if !UNITY_WIN20
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Framework;

public class ViewSwitchFBLogic : UIViewDataBind
{

    public class OldAccount
    {
        public string serverName;
        public string userName;
        public int usreLevel;
        public int castleLevel;
        public int fight;
        
        public void ReadFromNet(NetStream reader)
        {
            serverName = ((HighPerformanceNetStream)reader).ReadString16();
            userName = ((HighPerformanceNetStream)reader).ReadString16();
            usreLevel = ((HighPerformanceNetStream)reader).ReadInt32();
            castleLevel = ((HighPerformanceNetStream)reader).ReadInt32();
            fight = ((HighPerformanceNetStream)reader).ReadInt32();
        }

    }
    
    static ViewSwitchFBLogic instance;

    Button oldButton;
    Button cancelButton;
    Text serverName;
    Text commanderName;
    Text commanderLevel;
    Text castleLevel;
    Text fight;

    bool pressedBtn = false;  

    public static OldAccount oldAccount = new OldAccount();

    public static string fbUserName;
    public static string fbUserID;

    private ViewSwitchFBLogic()
    {
    }

    public static ViewSwitchFBLogic Instance
    {
        get
        {
            return instance;
        }
    }

    public override void Awake()
    {
        instance = this;

        base.Awake();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "btn_1":
                cancelButton = dataBind.GetComponent<Button>();
                break;
            case "btn_2":
                oldButton = dataBind.GetComponent<Button>();
                break;
            case "server":
                serverName = dataBind.GetComponent<Text>();
                break;
            case "commander_name":
                commanderName = dataBind.GetComponent<Text>();
                break;
            case "commander_level":
                commanderLevel = dataBind.GetComponent<Text>();
                break;
            case "castle_level":
                castleLevel = dataBind.GetComponent<Text>();
                break;
            case "fight":
                fight = dataBind.GetComponent<Text>();
                break;
        }
        yield break;
    }

    public override void StartEnd()
    {
        SetInformation();
        SetButton();
    }

    void SetButton()
    {
        cancelButton.onClick.RemoveAllListeners();
        cancelButton.onClick.AddListener(()=> {
            pressedBtn = true;
            FacebookHelper.Instance.LogOut();
            AUIManager.CloseDialog("AccountSchedule");
        });

        oldButton.onClick.RemoveAllListeners();
        oldButton.onClick.AddListener(()=> {
            pressedBtn = true;
            AUIManager.SetDialogActive("SpinnerSun", true);
            RetreiveFaceBookAccount(0);
        });
    }

    public override void OnDisable()
    {
        base.OnDisable();
        if (!pressedBtn)
        {
            FacebookHelper.Instance.LogOut();
        }
    }

    void RetreiveFaceBookAccount(int type)
    {
        string name = PlayerPrefs.GetString("name");
        string password = PlayerPrefs.GetString("password");
        FriendBase.RequestSwitchAccount(ANetManager.GameServerInstanceID, "FACEBOOK", fbUserName, fbUserID, name, password, type);
    }

    void SetInformation()
    {

        SoldierHelper.SetName(this.serverName,oldAccount.serverName);
        SoldierHelper.SetName(this.commanderName,oldAccount.userName);
        SoldierHelper.SetName(this.commanderLevel,oldAccount.usreLevel.ToString());
        SoldierHelper.SetName(this.castleLevel,oldAccount.castleLevel.ToString());
        SoldierHelper.SetName(this.fight,oldAccount.fight.ToString());
    }

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        instance = null;
    }

}
#endif
