/*
 * Logic for a soldier skill tree cell: Start loads the Soldierstt and Army records whose id is the
 * parent TechTreeVertex's techID, and binding cell_btn registers a handler that stores that
 * Soldierstt as ViewSoldierSkillTreeLogic.currentSelectedSoldierstt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine.UI;

public class ViewSoldierSkillCellLogic : UIViewDataBind
{
	private string soldierttID = "";
	private Soldierstt soldierstt;
    private Army army;

    public static ViewSoldierSkillCellLogic instance;

	public override void Awake()
	{
        instance = this;
        base.Awake();
    }

	public void Start ()
	{
        soldierttID = transform.parent.GetComponent<TechTreeVertex>().techID;
        soldierstt = ADataAtlasManager.GetDataWithTypeById<Soldierstt>(soldierttID);
        army = ADataAtlasManager.GetDataWithTypeById<Army>(soldierttID);
	}

    public override void StartBegin()
    {
        
    }

	public override void BindModule(DataBind dataBind, Button button)
	{
        switch (dataBind.key)
        {
            case "cell_btn":
                {
                    // The handler is added to the static instance, which is the cell last awakened
                    // or spawned and not necessarily this one. It reads this cell's soldierstt
                    // when it runs, so the value is null if Start has not run.
                    instance.actionInModuleBegin += () =>
                    {
                        ViewSoldierSkillTreeLogic.currentSelectedSoldierstt = soldierstt;
                    };
                    break;
                }
        }
	}

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        yield break;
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
