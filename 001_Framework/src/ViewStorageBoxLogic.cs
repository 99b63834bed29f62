#if !UNITY_WIN20
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Framework;

public class ViewStorageBoxLogic : UIViewDataBind
{
    public static ViewStorageBoxLogic instance;
    public static bool isShowMaterialOrEquip = true;


    public static float materialPrePositionY;
    public static float equipmentPrePositionY;

    public override void BindModule(DataBind dataBind, Button button)
    {
        if (dataBind.key == "btn_Forging")
        {
            button.onClick.AddListener(() =>
            {
                if (AUIManager.IsDialogOpen("forgingView"))
                {
                    AUIManager.CloseDialog("forgingView");
                }
            });
        }
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {  
        switch (dataBind.key)
        {
            case "material_list":
                DataBind btn_material = GetDataBind("btn_material");
                while (ViewStorageBoxLogic.instance != null && btn_material != null && !btn_material.GetComponent<Toggle>().isOn)
                {
                    yield return 0;

                    if (btn_material == null)
                    {
                        btn_material = GetDataBind("btn_material");
                    }
                }

                if (ViewStorageBoxLogic.instance != null && dataBind != null)
                {
                    ListView[] lvs = dataBind.GetComponentsInChildren<ListView>(true);
                    if(lvs[0].gameObject.GetComponent<ViewStorageBoxMaterialAdapter>() == null ) //如果没有赋值最好重新赋值
                    {
                        lvs[0].Adapter = lvs[0].gameObject.AddComponent<ViewStorageBoxMaterialAdapter>();
                    }



                    if(materialPrePositionY != 100000f){
                        Vector3 LocalPos = lvs[0].Adapter.transform.localPosition;
                        lvs[0].Adapter.transform.localPosition = new Vector3(LocalPos.x, materialPrePositionY, LocalPos.z);
                        }


                }
                break;
            case "equ_list":

				if (ViewStorageBoxLogic.instance != null && GetDataBind("btn_equ") != null)
				{
					while (ViewStorageBoxLogic.instance != null && GetDataBind("btn_equ").GetComponent<Toggle>().isOn == false)
					{
						yield return 0;
					}
				}

                if (ViewStorageBoxLogic.instance != null)
                {
                    ListView[] lvs = dataBind.GetComponentsInChildren<ListView>(true);
                    if (lvs[0].gameObject.GetComponent<ViewStorageBoxEquipAdapter>() == null)//如果没有赋值最好重新赋值
                    {
                        lvs[0].Adapter = lvs[0].gameObject.AddComponent<ViewStorageBoxEquipAdapter>();
                    }

                    if(equipmentPrePositionY != 100000f){
                        Vector3 LocalPos = lvs[0].Adapter.transform.localPosition;
                        lvs[0].Adapter.transform.localPosition = new Vector3(LocalPos.x, equipmentPrePositionY, LocalPos.z);
                        }

                }
                
                break;
            case "yinbi_num":
                dataBind.Text.text = ANetModulesDataAtlas.userInfo.silver.ToString();
                break;
            case "kejin_num":
                dataBind.Text.text = ANetModulesDataAtlas.userInfo.krypton.ToString();
                break;
        }
    }

    public override void StartBegin()
    {        
        instance = this;
        equipmentPrePositionY = 100000f;
        materialPrePositionY = 100000f;
        if (!isShowMaterialOrEquip)
        {
            GetDataBind("btn_material").GetComponent<Toggle>().isOn=false;
            GetDataBind("btn_equ").GetComponent<Toggle>().isOn=true;          
            GetDataBind("material_list").gameObject.SetActive(false);
            GetDataBind("equ_list").gameObject.SetActive(true);
            
        }
    }
       
    public override void StartEnd()
    {
        base.StartEnd();
    }

    public override void Destroy()
    {      
      
    }
         
    #region 仓库刷新功能
    public void StorageRefresh()
    {
        ViewStorageBoxMaterialAdapter forgingMaterialAdapter = instance.GetDataBind("material_list").GetComponentInChildren<ViewStorageBoxMaterialAdapter>(true);
        if (forgingMaterialAdapter != null)
        {
            materialPrePositionY = forgingMaterialAdapter.transform.localPosition.y;
            DestroyImmediate(forgingMaterialAdapter);
        }

        ViewStorageBoxEquipAdapter equipAdapter = instance.GetDataBind("equ_list").GetComponentInChildren<ViewStorageBoxEquipAdapter>();
        if (equipAdapter != null)
        {
            equipmentPrePositionY = equipAdapter.transform.localPosition.y;
            DestroyImmediate(equipAdapter);
        }
        instance.RefreshDataBind();
    }
    #endregion


    #region 网络事件


    static byte equipOnOrUnloadResult = 0;
    [NetAttribute(0, 0, 34)]
    public static void EquipOnOrUnloadHandler(NetStream reader)
    {
        ADebug.Log("EquipOnOrUnloadHandler");
        equipOnOrUnloadResult = (reader as HighPerformanceNetStream).ReadByte();
      
    }
    
    [NetAttribute(0, 1, 34)]
    public static void EquipOnOrUnloadHandlerDoEvent()
    {
        switch (equipOnOrUnloadResult)
        {
            case 0:                
                if (instance != null)
                {                   
                    instance.StorageRefresh();                   
                }
                  
                    
                 // 关闭装备操作弹出框

                if (AUIManager.IsDialogOpen("select_equipment"))
                {
                    AUIManager.CloseDialog("select_equipment");
                }

                if(AUIManager.openedDialogs.ContainsKey("EquDetailsView"))
                {
                AUIManager.CloseDialog("EquDetailsView");
                }

				if (ViewUserInfoLogic.instance != null)
                {
                    ViewUserInfoLogic.RefreashThis();
                    ViewSelectEquipmentLogic.RefreshDialog();
                }
                  

                if(AUIManager.IsDialogOpen("EquUpgradeOkView"))
                {
                     AUIManager.CloseDialog("EquUpgradeOkView");
                }

                if (AUIManager.IsDialogOpen("EquMakeOkView"))
                {
                    AUIManager.CloseDialog("EquMakeOkView");
                 }
         
				if(ViewEquUnloadLogic.instance != null){
                    ViewEquUnloadLogic.instance.RefreshEquip();
                    }
                break;
        }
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
        instance = null;
    }
    
}
 
public class ViewStorageBoxMaterialAdapter : Framework.ListDataAdapter
{
    private int row;
    public List<BackpackInnerItem> mineralList = new List<BackpackInnerItem>();

    public static GameItem selectedMaterial = null;

    public override void Initialize()
    {
        mineralList.Clear();
        foreach (var item in ANetModulesDataAtlas.userInfo.itemDic)
        {
            if (item.Value.itemType == ZaldeVexConst.ItemType.material)
            {
                Item t = ADataAtlasManager.GetDataWithTypeById<Item>(item.Value.id);
                mineralList.Add(new BackpackInnerItem(t, item.Value));
            }
        }
        mineralList.Sort((BackpackInnerItem a, BackpackInnerItem b) =>
        {
            return (a.item.materialType * 100 + a.item.itemLevel) - (b.item.materialType * 100 + b.item.itemLevel);
        });
    }

    public override int GetCount()
    {
        row = Mathf.CeilToInt(mineralList.Count / 4f);
         return row;
    }     

    public override void FillItemData(GameObject item, int cellindex)
    {
        ViewStorageBoxCellMapper tempMapper = item.GetComponent<ViewStorageBoxCellMapper>();
        int i = 0;
        for (; cellindex * 4 + i < mineralList.Count && i < 4; i++)
        {
            BackpackInnerItem inner = mineralList[cellindex * 4 + i];
            Itemquality quality = ADataAtlasManager.GetDataWithTypeById<Itemquality>(inner.item.itemLevel.ToString());
            ZaldeVexTools.SetImageSprite(tempMapper.cellBG[i], ADataAtlasManager.GetDataWithTypeById<Iconlist>(quality.bottom));
            ZaldeVexTools.SetImageSprite(tempMapper.cellIcon[i], ADataAtlasManager.GetDataWithTypeById<Iconlist>(inner.item.iconId));
            ZaldeVexTools.SetImageSprite(tempMapper.cellNumBG[i], ADataAtlasManager.GetDataWithTypeById<Iconlist>(quality.corner));
            tempMapper.cellNum[i].text = inner.gameItem.count.ToString();
            tempMapper.panelCell[i].SetActive(true);
            tempMapper.panelComposed[i].SetActive(true);
            tempMapper.panelEquiped[i].SetActive(false);
            GameItem gameItem = inner.gameItem;
            tempMapper.materialClickCell[i] = delegate
            {
                selectedMaterial = gameItem;
            };
        }
        for (; i < 4; i++)
        {
            tempMapper.panelCell[i].SetActive(false);
        }
    }
}
#endif
