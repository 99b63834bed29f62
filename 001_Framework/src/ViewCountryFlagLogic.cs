/*
 * Runs the flag-change dialog. It caches the change button and scrollbar, shows the price or the
 * localized free text, and links list scrolling to the scrollbar. ChangeFlag sends message 188
 * with the current city and the adapter's selectId. Two Net handlers for 188 share a static result
 * byte: one reads it, the other acts on it. On zero, it notifies listeners, closes CountryFlagView
 * and repaints the banner. ProcessFlagName and GetFlag turn any id into a Flag key, falling back
 * to tercel, and load its sprite. The adapter and UpdateFlag both use them.
 */
using Framework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ViewCountryFlagLogic : UIViewDataBind
{

    public static ViewCountryFlagLogic instance;

    public Button changeBtn;

    public Scrollbar bar;

    public override void StartBegin()
    {
        instance = this;
        changeBtn = GetDataBind("btn_replace").GetComponent<Button>();
        bar = GetDataBind("scrollbar").GetComponent<Scrollbar>();
    }

    public override void StartEnd()
    {
        // The button stays grey until a cell click enables it.
        ZaldeVexTools.MakeButtonGrey(instance.changeBtn);
    }
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "price_replaceflag":
                // A price of 0 shows the localized free string instead of a number, and the price
                // icon below is hidden in that case.
                dataBind.Text.text = GameConfig.FlagPrice != 0? GameConfig.FlagPrice.ToString(): ZaldeVexTools.GetStringContentFormat("free");
                break;
            case "flagPrice_icon":
                if (GameConfig.FlagPrice != 0)
                    dataBind.gameObject.SetActive(true);
                else
                    dataBind.gameObject.SetActive(false);
                break;
            case "project_list":
                RectTransform rt = dataBind.GetComponent<RectTransform>();
                RectTransform rtGrid = rt.FindChild("Grid").GetComponent<RectTransform>();
                ScrollRect scroll = dataBind.GetComponent<ScrollRect>();
                // Divides the gap between the grid's top edge and the viewport's top edge by how
                // far the grid can move. For example, with a grid 1000 tall, a viewport 400 tall
                // and a 300 gap, the value is 300 / (1000 - 400) = 0.5.
                scroll.onValueChanged.AddListener((ve2) => { bar.value = (rtGrid.position.y + rtGrid.sizeDelta.y / 2 - (rt.position.y + rt.sizeDelta.y / 2)) / (rtGrid.sizeDelta.y - rt.sizeDelta.y); });
                break;
        }
        yield break;
    }

    public static void ChangeFlag()
    {
        ANetManager.SocketGameSend((writer) =>
        {
            writer.WriteInt32(188);
            writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
            writer.WriteString16(ViewCountryFlagAdapter.selectId);
        }, () =>
        {
            ADebug.Log("change Flag!");
        });
    }

    /// <summary>
    /// Shared by the two 188 handlers. The parameterless one only sees the byte that the reading
    /// one stored last.
    /// </summary>
    static byte result;

    [Net(0, 0, 188)]
    public static void OnMigrationResultReceived(NetStream reader)
    {
        result = reader.ReadByte();
    }

    [Net(0, 1, 188)]
    public static void OnMigrationResultReceived()
    {
        // Zero means success. Any other value leaves the dialog open and the banner unchanged.
        if (result == 0)
        {
            ANotifications.OnChangeFlagReceived();
            AUIManager.CloseDialog("CountryFlagView");
            UpdateFlag();
        }
    }

    /// <summary>
    /// China is renamed to CN. Then any id without a Flag record becomes tercel, so callers get
    /// either a table key or tercel.
    /// </summary>
    public static string ProcessFlagName(string id)
    {
        string flagName = id;
        switch (flagName)
        {
            case "China":
                flagName = "CN";
                break;
        }
        var data = ADataAtlasManager.GetDataWithType<Flag>();
        if (!data.ContainsKey(flagName))
        {
            flagName = "tercel";
        }
        return flagName;
    }

    public static void UpdateFlag()
    {
        // Banner repainting runs only when the current language nick is ara. Otherwise it returns
        // at once.
        if (Singleton<ALocalizeManager>.Instance.CurrentLanguageNick != "ara")
            return;
        Transform transform = null;
        // If several buildings have buildingID Banner, the last one enumerated is repainted.
        foreach (var v in Singleton<AHostDataBuffer>.Instance.BuildingDataDic.Values)
        {
            if (v.buildingID == "Banner")
            {
                transform = Singleton<AHostDataBuffer>.Instance.GetBuilding(v.dataBaseId);
            }
        }
        if (transform != null)
        {
            var data = ADataAtlasManager.GetDataWithType<Flag>();
            Transform t = ZaldeVexTools.FindDeepChild(transform, "Plane");
            MeshRenderer mesh = t.GetComponent<MeshRenderer>();
            Sprite sprite = GetFlag(ANetModulesDataAtlas.nationalFlag.ToString());
            if (sprite != null)
            {
                // In Unity, reading materials gives this renderer its own material instances, so
                // only this banner's first material changes.
                mesh.materials[0].mainTexture = sprite.texture;
            }
        }
    }

    public static Sprite GetFlag(string flagId)
    {
        flagId = ProcessFlagName(flagId);
        var data = ADataAtlasManager.GetDataWithType<Flag>();
        Iconlist icon;
        // After ProcessFlagName, this branch is reached only when tercel itself has no record.
        if (!data.ContainsKey(flagId))
        {
            icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(data["tercel"].icon);
        }
        else
        {
            icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(data[flagId].icon);
        }
        // A missing Iconlist row logs an error and returns null. Callers then keep the sprite they
        // already had.
        if (icon == null)
        {
            ADebug.LogError("Flag: {0} Not Find!", flagId);
            return null;
        }
        // Builds the path from the icon's uID; for example, a uID of 7 loads
        // default/image/middle/Flag/7.
        return AResource.WeakLoad<Sprite>(string.Format("{0}{1}/Flag/{2}", "default/image/", "middle", icon.uID));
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
