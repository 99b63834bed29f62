/*
 * Fills fields of a UIViewDataBind object from a key-to-DataBind map by reflection. InitType finds
 * the marked fields once per runtime type and caches them. SetValue then reads each field's
 * attribute name, turns the field's type into a short component name, and fetches the matching
 * object through GetValueInternal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Reflection;

public class UIBindAttributeHelper : Framework.Singleton<UIBindAttributeHelper>
{
    /// <summary>
    /// Cache keyed by runtime type. A type with no marked fields is stored as null, so it is not
    /// scanned again and callers get null.
    /// </summary>
    public Dictionary<Type, Dictionary<FieldInfo, UIBindAttribute>> UIBindAttrDict = new Dictionary<Type, Dictionary<FieldInfo, UIBindAttribute>>();
    private Dictionary<FieldInfo, UIBindAttribute> InitType(Type t)
    {
        if (!UIBindAttrDict.ContainsKey(t))
        {
            Dictionary<FieldInfo, UIBindAttribute> bindMenberDic = null;
            // Scans public and non-public instance fields, and keeps only the first
            // UIBindAttribute on each field.
            FieldInfo[] fileds = t.GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            for (int i = 0; i < fileds.Length; ++i)
            {
                object[] attObjs = fileds[i].GetCustomAttributes(typeof(UIBindAttribute), false);
                if (attObjs.Length > 0)
                {
                    bindMenberDic = bindMenberDic ?? new Dictionary<FieldInfo, UIBindAttribute>();
                    bindMenberDic[fileds[i]] = attObjs[0] as UIBindAttribute;
                }
            }
            UIBindAttrDict[t] = bindMenberDic;
        }
        return UIBindAttrDict[t];
    }

    public void SetValue(UIViewDataBind obj, Dictionary<string, DataBind> dataBindsDic)
    {
        var objType = obj.GetType();
        var dic = InitType(objType);
        if (null == dic)
            return;
        foreach (var item in dic)
        {
            // When the map is null, every field is skipped and the object stays unchanged.
            if (dataBindsDic == null)
            {
                continue;
            }
            if (item.Key.FieldType.IsArray)
            {
                var arryType = item.Key.FieldType.GetElementType();
                var coponentName = GetComponentName(arryType);
                // An array field lists several keys separated by ';'. Keys missing from the map
                // are dropped, so "a;b;c" with only a and c present gives a two-element array.
                var names = item.Value.name.Split(';');
                ArrayList result = new ArrayList();
                for (int iField = 0; iField < names.Length; ++iField)
                {
                    if (!dataBindsDic.ContainsKey(names[iField]))
                    {
                        continue;
                    }
                    result.Add(GetValueInternal(coponentName, dataBindsDic[names[iField]]));
                }
                item.Key.SetValue(obj, result.ToArray(arryType));
            }
            else
            {
                var coponentName = GetComponentName(item.Key.FieldType);
                // If the key is missing, a non-array field keeps its current value.
                if (dataBindsDic.ContainsKey(item.Value.name))
                    item.Key.SetValue(obj, GetValueInternal(coponentName, dataBindsDic[item.Value.name]));
            }
        }
    }

    private string GetComponentName(Type type)
    {
        // Type.ToString gives the full name, so UnityEngine.UI.Text becomes Text and
        // Framework.MyImage becomes MyImage.
        var componentName = type.ToString();
        int index = componentName.LastIndexOf('.');
        if (index >= 0)
            componentName = componentName.Substring(index + 1);
        return componentName;
    }

    private UnityEngine.Object GetValueInternal(string componentName, DataBind bind)
    {
        // GameObject and Transform are returned directly. Text and MyImage come from DataBind's
        // own properties, and any other name falls back to GetComponent with the short name.
        if (componentName == "GameObject")
            return bind.gameObject;
        else if (componentName == "Transform")
            return bind.transform;
        Component result = null;
        switch (componentName)
        {
            case "Text":
                result = bind.Text;
                break;
            case "MyImage":
                result = bind.MyImage;
                break;
            default:
                result = bind.GetComponent(componentName);
                break;
        }
        return result;
    }
}
