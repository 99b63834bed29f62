/*
 * Base MonoBehaviour that collects every DataBind under a world object, keyed by DataBind.key, and
 * pushes content into them. Awake builds the map, then calls StartBegin, FillDataBind when
 * isNeedBind is set, and StartEnd, in that order. FillDataBind routes each entry by its flags:
 * string entries fill a TextMesh, module entries connect a WorldBuildingButton to DoModule, global
 * entries go to SetGlobal, and the rest go to the subclass's Bind.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Framework;
using UnityEngine.UI;

public abstract class WorldObjectDataBind : MonoBehaviour
{
    /// <summary>
    /// BindModule may set this for the current module entry. FillDataBind clears it before each
    /// BindModule call, and BindButtonExpr captures its value.
    /// </summary>
    public System.Action actionInModuleBegin;
    public bool isUseCoroutine = true;
    public bool isNeedBind = true;
    #region fields
    private Dictionary<string, DataBind> dataBindsDic = new Dictionary<string, DataBind>();
    #endregion
    #region methods
    public abstract void Bind(DataBind dataBind);//绑定
    public virtual void StartBegin()
    {

    }
    public virtual void StartEnd()
    {

    }
    public virtual void BindModule(DataBind dataBind, WorldBuildingButton button)//绑定按钮
    {

    }

    public virtual string FormatString(DataBind databind)
    {
        return databind.stringID;
    }
    public virtual void FillDataFromSouce(string[] sourceList)//绑定文本列
    {

    }

    public void Awake()
    {
        var dataBinds = GetComponentsInChildren<DataBind>(true);
        if (!isUseCoroutine)
        {
            // Sorted ascending by orderIndex only when coroutines are off. Otherwise the order
            // from GetComponentsInChildren, which includes inactive children, is kept.
            System.Array.Sort(dataBinds, delegate (DataBind db1, DataBind db2)
            {
                return db1.orderIndex - db2.orderIndex;
            });
        }

        foreach (var dataBind in dataBinds)
        {
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
            {
                // In the editor, a duplicate key logs both dotted hierarchy paths, each stopping
                // below AUIManager.uiCameraxFrom, and the break stops registering the remaining
                // DataBinds. Outside the editor, the duplicate reaches Dictionary.Add, which
                // throws.
                if (dataBindsDic.ContainsKey(dataBind.key))
                {
                    List<string> nameList = new List<string>();
                    Transform go = dataBindsDic[dataBind.key].transform;
                    while (go.parent != null && go.parent != AUIManager.uiCameraxFrom)
                    {
                        nameList.Add(go.name);
                        go = go.parent;
                    }
                    nameList.Add(go.name);

                    List<string> nameList2 = new List<string>();
                    go = dataBind.transform;
                    while (go.parent != null && go.parent != AUIManager.uiCameraxFrom)
                    {
                        nameList2.Add(go.name);
                        go = go.parent;
                    }
                    nameList2.Add(go.name);

                    string str = "";
                    for (int i = nameList.Count - 1; i >= 0; i--)
                    {
                        str = str + nameList[i] + ".";
                    }
                    str = str.Remove(str.Length - 1, 1);
                    string str2 = "";
                    for (int i = nameList2.Count - 1; i >= 0; i--)
                    {
                        str2 = str2 + nameList2[i] + ".";
                    }
                    str2 = str2.Remove(str2.Length - 1, 1);
                    ADebug.LogError("发现重复的KEY值: key = {0}，分别是：\n {1} 和 {2}", dataBind.key,str,str2);
                    break;
                }
            }
            if (dataBind.isString)
            {
                // String IDs are formatted once here, so FormatString and the TextMesh receive the
                // formatted stringID.
                dataBind.stringID = ZaldeVexTools.GetStringContentFormat(dataBind.stringID);
                
            }
            dataBindsDic.Add(dataBind.key, dataBind);
        }
        StartBegin();
        if (isNeedBind)
        {
            FillDataBind();
        }
        StartEnd();
    }

    //绑定数据，程序调用
    public void FillDataBind()
    {
        foreach (var pair in dataBindsDic)
        {
            var dataBind = pair.Value;
            // Flags are checked in the order isString, isModule, isGlobal, so an entry with
            // several flags set takes only the first matching branch.
            if (dataBind.isString)
            {
                var textUI = dataBind.GetComponent<TextMesh>();
                if(textUI == null)
                {
                    ADebug.LogError("物体：{0}上缺少 TextMesh", dataBind.gameObject);
                }
                textUI.text = FormatString(dataBind);
            }
            else if (dataBind.isModule)
            {
                var textUI = dataBind.GetComponent<WorldBuildingButton>();
                if (textUI == null)
                {
                    ADebug.LogError("物体：{0}上缺少 WorldBuildingButton", dataBind.gameObject);
                }
                // Cleared so an action left by an earlier module entry is not attached to this
                // button.
                actionInModuleBegin = null;
                BindModule(dataBind, textUI);
                BindButtonExpr(dataBind, textUI);
            }
            else if (dataBind.isGlobal)
            {
                SetGlobal(dataBind);
            }
            else
                Bind(dataBind);
        }
    }
    //刷新显示
    public void RefreshDataBind()
    {
        // Calls Bind on every entry regardless of its flags, unlike FillDataBind.
        foreach (var pair in dataBindsDic)
        {
            var dataBind = pair.Value;
            Bind(dataBind);
        }
    }
    //获取绑定物体个数
    public int GetDataBindsDicCount()
    {
        return dataBindsDic.Count;
    }
    //更新
    public void RefreshDataBind(string key)
    {
        // Unity's overloaded == makes a destroyed component compare equal to null, so a call after
        // destruction returns here.
        if (this == null)
        {
            OnDestroy();
            return;
        }

        DataBind value = null;
        if (!dataBindsDic.TryGetValue(key, out value))
        {
            return;
        }
        // Unknown keys are ignored, and string and module entries go to Bind like plain ones.
        if (value.isGlobal)
        {
            SetGlobal(value);
        }
        else
            Bind(value);
    }

    public DataBind GetDataBind(string key)
    {
        DataBind result = null;
        if (dataBindsDic.TryGetValue(key, out result))
        {
            return result;
        }
        return null;
    }



    #endregion


    public static void DoModule(string moduleId)
    {
        // UI events are switched off and switched back on by a DOTween sequence after 0.2 seconds.
        AUIManager.instance.eventSystem.enabled = false;
        DOTween.Sequence().AppendInterval(0.2f).AppendCallback(() =>
        {
            AUIManager.instance.eventSystem.enabled = true;
        });
        Module module = ADataAtlasManager.GetDataWithTypeById<Module>(moduleId);

        // A null or empty condition runs operationIf. Otherwise the condition's result, cast to
        // bool, picks operationIf or operationElse, and operationFinally runs in every case.
        if (module.conditions == "" || module.conditions == null)
        {
            for (int i = 0; i < module.operationIf.Count; ++i)
            {
                ProtoExpression.ExecuteExpression(module.operationIf[i]);
            }
        }
        else
        {
            if ((bool)ProtoExpression.ExecuteExpression((string)module.conditions))
            {
                for (int i = 0; i < module.operationIf.Count; ++i)
                {
                    ProtoExpression.ExecuteExpression(module.operationIf[i]);
                }
            }
            else
            {
                for (int i = 0; i < module.operationElse.Count; ++i)
                {
                    ProtoExpression.ExecuteExpression(module.operationElse[i]);
                }
            }
        }
        for (int i = 0; i < module.operationFinally.Count; ++i)
        {
            ProtoExpression.ExecuteExpression(module.operationFinally[i]);
        }

    }

    void BindButtonExpr(DataBind dataBind, WorldBuildingButton button)
    {
        // Copied to a local so the listener keeps this value after the field is reset for the next
        // entry. Each call adds another listener to the button.
        var action = actionInModuleBegin;
        button.AddListener(() =>
        {
            ASoundManager.AddAudioSource(AUIManager.instance.uiCamera.gameObject, dataBind.moduleID);

            if (action != null)
            {
                action();
            }
            DoModule(dataBind.moduleID);
        });
    }



    private void SetGlobal(DataBind dataBind)
    {

    }

    public void OnDestroy()
    {
    }
}
