/*
 * Marks a UI node for binding. It looks up its Text and MyImage components on first access and
 * caches them. ResetActive puts the node back into the activation state recorded at Awake.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 数据绑定点：挂在界面节点上，由所在界面的UIViewDataBind按key收集并绑定。
/// isString：Text填入stringID的本地化文本；isModule：Button点击执行Module表moduleID；isGlobal：金币/资源等全局数值
/// </summary>
public class DataBind : MonoBehaviour
{
    public string key;
    public bool isString = false;
    public string stringID;
    public bool isModule = false;
    public string moduleID;
    public bool isGlobal = false;
    /// <summary>
    /// 不使用协程绑定时的绑定顺序
    /// </summary>
    public int orderIndex = 0;

    /// <summary>
    /// Awake时的激活状态，回收时还原
    /// </summary>
    [HideInInspector]
    public bool isActiveOnAwake = true;

    private Text text;
    private MyImage myImage;

    public Text Text
    {
        get
        {
            // Unity's null check also treats a destroyed component as null, so the lookup runs
            // again in that case. A node without a Text gets null back and repeats GetComponent on
            // every call.
            if (text == null)
            {
                text = GetComponent<Text>();
            }
            return text;
        }
    }

    public MyImage MyImage
    {
        get
        {
            if (myImage == null)
            {
                myImage = GetComponent<MyImage>();
            }
            return myImage;
        }
    }

    public void ResetActive()
    {
        // SetActive is called only when the current state differs from the recorded one.
        if (gameObject.activeSelf != isActiveOnAwake)
        {
            gameObject.SetActive(isActiveOnAwake);
        }
    }
}
