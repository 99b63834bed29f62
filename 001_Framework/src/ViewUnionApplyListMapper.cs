/*
 * Represents one row in the union application list. Three display fields are bound through UIBind
 * attributes, and the adapter sets applierIndex when it fills the row. BindModule adds click
 * handlers for the cell and for the agree and refuse buttons. Each handler stores the applicant at
 * applierIndex into ANetModulesDataAtlas.selectedApplier.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewUnionApplyListMapper : ListViewCell
{
    /// <summary>
    /// Every cell's Awake and OnSpawn overwrite this, so with several rows it holds whichever cell
    /// ran last, and any despawn sets it to null.
    /// </summary>
    private static ViewUnionApplyListMapper instance;
    public static ViewUnionApplyListMapper Instance
    {
        get
        {
            return instance;
        }
    }
    [UIBind("player_head")]
    public MyImage applierIcon;
    [UIBind("player_name")]
    public Text applierName;
    [UIBind("player_fight")]
    public Text applierFight;
    /// <summary>
    /// Read when a button is clicked, so a reused cell acts on the row it was most recently filled
    /// with.
    /// </summary>
    public int applierIndex;

    private ViewUnionApplyListMapper()
    {
    }

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Called per DataBind key along with that object's Button; keys not listed here get no
    /// handler.
    /// </summary>
    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_cell":    //点击详细申请信息
                button.onClick.AddListener(()=>
				           {
						   // The entry is looked up when clicked, not when bound, so it follows
						   // the current applyInfoList.
						   ANetModulesDataAtlas.selectedApplier = UnionInfo.UserUnion.applyInfoList[applierIndex];
				           });
                break;
            case "Btn_agree":    //点击同意
                button.onClick.AddListener(()=>
				           {
						   ANetModulesDataAtlas.selectedApplier = UnionInfo.UserUnion.applyInfoList[applierIndex];
						   
				           });
                break;
            case "Btn_refuse":    //点击拒绝
				button.onClick.AddListener(()=>
				           {
						   ANetModulesDataAtlas.selectedApplier = UnionInfo.UserUnion.applyInfoList[applierIndex];
						   
				           });
                break;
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
