/*
 * A UI view that keeps a static reference to its live instance and wires buttons by data-bind key.
 * "button_helpme" clears the current building on click, while "image_icon_btn" stores the arm
 * equipment type for the unload view and opens that dialog. The instance is set on start and spawn
 * and cleared on despawn.
 */
using DG.Tweening;
using Framework;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;

public class ViewEquSelectLogic : UIViewDataBind
{
    public static ViewEquSelectLogic instance;
    public override void StartBegin()
    {
        instance = this;
    }

    public override void StartEnd()
    {
    }

    #region 模块绑定
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "button_helpme":
                button.onClick.AddListener(() =>
                {
                    ANetModulesDataAtlas.currentBuilding = null;
                });
                break;
        }
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "image_icon_btn":
                {
                    Button button = dataBind.GetComponent<Button>();
                    // Old listeners are removed first, so binding the same button again leaves one
                    // handler instead of stacking several.
                    button.onClick.RemoveAllListeners();
                    button.onClick.AddListener(() =>
                    {
                        // The type is stored before ShowDialog runs, so it is already set when
                        // EquUnloadView opens.
                        ViewEquUnloadLogic.selectedEquType = ZaldeVexConst.EquipmentType.arm;
                        ZaldeVexTools.ShowDialog("EquUnloadView");
                    });
                }
                break;
        }
        // The enumerator yields no values, so binding finishes at once.
        yield break;
    }
    #endregion

    public override void OnSpawn()
    {
        instance = this;
        base.OnSpawn();
    }

    public override void OnDeSpawn()
    {
        base.OnDeSpawn();
        // Cleared after the base despawn, so the static reference no longer points at a despawned
        // view.
        instance = null;
    }
}
