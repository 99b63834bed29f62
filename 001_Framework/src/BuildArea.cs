/*
 * Binds a slot's host Transform to that host's Button, MyImage and Collider2D, and wires the
 * button's click. Setting HostTR calls Initalize, which fetches the components again and replaces
 * the click listener. On click, MoveEvent runs if it is set; otherwise the slot becomes
 * CityMapManager's current slot and the build dialog opens.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class BuildArea
{
    public string SlotName;                                        //东西摆放的插槽名
    private Transform _host;                            //实体宿主   
    /// <summary>
    /// When set, a click runs only this delegate and skips the build-dialog path.
    /// </summary>
    public Action MoveEvent;                                        //委托                              
    public Button Btn;
    public MyImage Img;
    public Collider2D Col;

    public Transform HostTR
    {
        get { return _host; }
        set { _host = value; Initalize(); }
    }
    public void Initalize()
    {
        // Clears every listener on the old button first, so setting the host twice does not leave
        // two click handlers attached.
        if (Btn != null) Btn.onClick.RemoveAllListeners();
        Btn = this.HostTR.GetComponent<Button>();
        Img = this.HostTR.GetComponent<MyImage>();
        Col = this.HostTR.GetComponent<Collider2D>();
        if (Btn != null) Btn.onClick.AddListener(() =>
        {
            if (MoveEvent != null)
                MoveEvent();
            else
            {
                CityMapManager.currentSlotGameObject = this.HostTR.gameObject;
                CityMapManager.currentSlotID = this.SlotName;
                // The build limitation comes from the Basebuildingslot record whose id is this
                // slot's name.
                CityMapManager.currentSlotLimitation = SlotName.GetDataWithTypeById<Basebuildingslot>().buildLimitation;
                ANetModulesDataAtlas.currentBuilding = null;
                AUIManager.OpenDialog ("default/Game/Prefabs/UIView/buildView",AUIManager.instance.uiCamera.gameObject);
                AGuide.GuideTestComplete (new string[]{ "clickbutton_BuildView"});
            }
        });
    }
}
