using System;
using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The yes/no tips of the troop screens: cancelling a conscription, or unloading soldiers from a troop.
/// </summary>
public class ArmyTroopTips : UIViewDataBind
{
    public const string PREFAB_PATH = "default/Game/Prefabs/UIView/ArmyTroopTips";

    [UIBind("text_content")]
    public Text _Content;
    [UIBind("btn_sure")]
    public Button _SureBtn;
    [UIBind("btn_cancel")]
    public Button _CancelBtn;

    private Action sureAction;

    protected override bool IsBindOnAwake
    {
        get { return true; }
    }

    protected override bool IsBindOverrited
    {
        get { return false; }
    }

    /// <summary>
    /// Asks whether to cancel the conscription of count soldiers of armyId.
    /// </summary>
    public static ArmyTroopTips CreateCancelConscriptionView(string armyId, int count)
    {
        return Create("ArmyTroop_CancelConscription_tips", armyId, count);
    }

    /// <summary>
    /// Asks whether to unload count soldiers of armyId from the troop.
    /// </summary>
    public static ArmyTroopTips CreateUnLoadArmyView(string armyId, int count)
    {
        return Create("ArmyTroop_UnLoadArmy_tips", armyId, count);
    }

    private static ArmyTroopTips Create(string contentId, string armyId, int count)
    {
        Dialog dialog = AUIManager.OpenDialog(PREFAB_PATH);
        ArmyTroopTips view = dialog.GetComponent<ArmyTroopTips>();
        Army army = ADataAtlasManager.GetDataWithTypeById<Army>(armyId);
        string armyName = army == null ? armyId : ZaldeVexTools.GetStringContentFormat(army.armyName);
        if (view._Content != null)
        {
            view._Content.text = string.Format(ZaldeVexTools.GetStringContentFormat(contentId), armyName, count);
        }
        view._SureBtn.AddSingleListener(() =>
        {
            if (view.sureAction != null)
            {
                view.sureAction();
            }
            AUIManager.CloseDialog(dialog);
        });
        view._CancelBtn.AddSingleListener(() =>
        {
            AUIManager.CloseDialog(dialog);
        });
        return view;
    }

    public ArmyTroopTips SetSureAction(Action action)
    {
        sureAction = action;
        return this;
    }
}
