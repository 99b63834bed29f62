using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine.UI;
using Framework;
#if UNITY_WP8
#endif

public class ViewConfirmBuildFortressLogic : UIViewDataBind
{
    private static ViewConfirmBuildFortressLogic instance = null;
    public InputField inputField;
    public Text placeholder;
    public string defaultFortressName;
    public string fortressName;

    private ViewConfirmBuildFortressLogic() { }

    public static ViewConfirmBuildFortressLogic Instance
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
    
    public override void OnEnable()
    {
        base.OnEnable();
        ANotifications.OnNameValidatedHandler += OnNameValidated;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        ANotifications.OnNameValidatedHandler -= OnNameValidated;
    }

    public override void StartBegin()
    {
        Stringcontent content = ADataAtlasManager.GetDataWithTypeById<Stringcontent>("fortress");
        defaultFortressName = content.content + WorldFortress.fortressNameIndex;
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "input_name":
                inputField = dataBind.GetComponent<InputField>();
                placeholder = dataBind.transform.FindChild("Placeholder").GetComponent<Text>();
                break;
            case "Btn_sure":
                dataBind.GetComponent<Button>().onClick.AddListener(ValidateName);
                break;
        }
        yield break;
    }

    public override void StartEnd()
    {
        placeholder.text = defaultFortressName;
    }

    void ValidateName()
    {
        byte requestType = 1;
        fortressName = inputField.text;
        if (fortressName == "")
        {
            fortressName = defaultFortressName;
        }
        ANetManager.SocketGameSend(delegate(NetStream writer)
        {
            writer.WriteInt32(143);
            writer.WriteByte(requestType);
            writer.WriteString16(fortressName);
        }, delegate { });
    }

    void OnNameValidated(byte result)
    {
        if (result == 0)
        {
            ViewConfirmExpeditionLogic.Expedition();
        }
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
