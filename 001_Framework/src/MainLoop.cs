/*
 * Keeps one persistent MainLoop that registers itself as Instance, survives scene loads and spawns
 * the RichTextManager prefab as its child; every frame it switches off ProtoExpression caching,
 * and every physics step it advances the shared WebHttpManager.
 */
using UnityEngine;
using Framework;
using System.Collections.Generic;
using LitJson;

public class MainLoop : MonoBehaviour
{
    public static MainLoop Instance;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this.gameObject);

        Initalize();
    }

    public void Update()
    {
        ProtoExpression.IsUseCache = false;
    }

    public void FixedUpdate()
    {
        // Passing the fixed timestep means the request manager advances once per physics step, not
        // once per rendered frame.
        Singleton<WebHttpManager>.Instance.tick(Time.fixedDeltaTime);
    }

    void Initalize()
    {
        GameObject g = AResource.Load<GameObject>("default/Framework/Prefabs/RichTextManager");
        GameObject go = (GameObject)Instantiate(g);
        go.transform.SetParent(this.transform);        
    }
}

public class NoticeText{
    public string version = "0";
    public List<NoticeContent> textNews = new List<NoticeContent>();
}


public class NoticeContent{
    public string tittle;
    public string content;
}
