/*
 * Drives the player rename panel: it prices the rename, checks the typed name and tracks whether
 * the name was accepted. A name passing IsOnlyMadeOfNEA with length 4 to 12 is sent as message 57
 * with a 0 and the name; a failing one greys the button at once. AfterGetTrueName sets the ok and
 * wrong marks, the info colour and the button from its isOk flag. The button click and the
 * prize_num binding share the cost rules, and both write AUILogic.cost. The static instance
 * follows spawn and despawn, and Update reports input focus to the guide during the first rename.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewHeroRenameLogic : UIViewDataBind
{
    public static ViewHeroRenameLogic instance;
    public static string rename = "";
    GameObject ok, wrong;
    MyInputField input;
    /// <summary>
    /// Cost is 0 for a free first rename and 1 when the player holds a modify_userName item;
    /// otherwise it is the normalPrice of the Shop entry named by that item's goldPrice.
    /// </summary>
    int cost = 100;
    bool isNameReady = false;
    public static bool isFirstRename = false;
    public static bool isCurrentGuideRename = false;

    public override void BindModule(DataBind dataBind, Button button)
    {
        switch (dataBind.key)
        {
            case "btn_rename":
                // Recomputed on each click, so AUILogic.cost reflects the items held at that
                // moment rather than when the panel was bound.
                button.onClick.AddListener(delegate
                {
                    if (ANetModulesDataAtlas.freeTime.isFirstRename == 1)
                    {
                        cost = 0;
                    }
                    else
                    {
                        if (ANetModulesDataAtlas.userInfo.TryGetItemWithItemId("modify_userName", out GameItem modifyItem))
                        {//先考虑道具物品
                            cost = 1;
                        }
                        else
                        {
                            cost = "modify_userName".GetDataWithTypeById<Item>().goldPrice.GetDataWithTypeById<Shop>().normalPrice;//否则就去改名物品对应的商店中寻找价格
                        }
                    }
                    AUILogic.cost = cost;
                });
                break;
            default:
                break;
        }
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "name_input":
                input = dataBind.GetComponent<MyInputField>();
                input.onEndEdit.AddListener(delegate (string str)
                    {
                        rename = str;
                        if (str.IsOnlyMadeOfNEA() && str.GetStringLength() >= 4 && str.GetStringLength() <= 12)
                        {
                            ANetManager.SocketGameSend((writer) =>
                            {
                                writer.WriteInt32(57); //包的序列
                                writer.WriteInt32(0);
                                writer.WriteString16(rename);
                            },
                            () =>
                            {
                                ADebug.Log("Rename string has been sent");
                            });
                        }
                        else
                        {
                            isNameReady = false;
                            wrong.SetActive(true);
                            ok.SetActive(false);
                            GetDataBind("rename_info").GetComponent<Text>().color = Color.red;
                            GetDataBind("btn_rename").GetComponent<Button>().MakeButtonGrey();
                        }
                    }
                );
                break;
            case "prize_icon":
                break;
            case "prize_num":
                if (ANetModulesDataAtlas.freeTime.isFirstRename == 1)
                {
                    cost = 0;
                }
                else
                {
                    if (ANetModulesDataAtlas.userInfo.TryGetItemWithItemId("modify_userName", out GameItem modifyItem))
                    {//先考虑道具物品
                        cost = 1;
                        // Holding the item swaps the gold icon for the card icon, and the price
                        // reads 1.
                        GetDataBind("prize_icon_card").gameObject.SetActive(true);
                        GetDataBind("prize_icon_gold").gameObject.SetActive(false);
                    }
                    else
                    {
                        cost = "modify_userName".GetDataWithTypeById<Item>().goldPrice.GetDataWithTypeById<Shop>().normalPrice;//否则就去改名物品对应的商店中寻找价格
                    }
                }
                AUILogic.cost = cost;
                Text priceText = dataBind.GetComponent<Text>();
                priceText.text = cost.ToString();
                // When money falls short, the price turns dark red and its Shadow is destroyed;
                // e.g. money 50 against cost 100 takes this branch.
                if (ANetModulesDataAtlas.userInfo.money < cost)
                {
                    priceText.color = new Color(0.654902f, 0.2627451f, 0.2627451f);
                    UnityEngine.Object.Destroy(priceText.GetComponent<Shadow>());
                }
                // A free rename shows the localized free text instead of 0 and hides the gold
                // icon.
                if (cost == 0)
                {
                    priceText.text = "free".GetStringContentFormat();
                    GetDataBind("prize_icon_gold").gameObject.SetActive(false);
                }
                break;
        }
        yield break;
    }
    public override void StartBegin()
    {
        instance = this;
        Transform transform = GetDataBind("panel_judge").transform;
        ok = transform.Find("right").gameObject;
        wrong = transform.Find("wrong").gameObject;
        GetDataBind("btn_rename").GetComponent<Button>().MakeButtonGrey();
        ok.SetActive(false);
        wrong.SetActive(false);
    }

    /// <summary>
    /// isNameReady follows isOk, and a true value is the only path in this class to a normal rename
    /// button.
    /// </summary>
    public void AfterGetTrueName(bool isOk = true)
    {
        wrong.SetActive(!isOk);
        ok.SetActive(isOk);
        isNameReady = isOk;
        if (isOk)
        {
            GetDataBind("rename_info").GetComponent<Text>().color = Color.green;
            GetDataBind("btn_rename").GetComponent<Button>().MakeButtonNormal();
        }
        else
        {
            GetDataBind("rename_info").GetComponent<Text>().color = Color.red;
            GetDataBind("btn_rename").GetComponent<Button>().MakeButtonGrey();
        }
    }
    private void Update()
    {
        // During the first rename, focusing the field completes the clickbutton_name_input guide
        // test and turns off test triggering until Destroy turns it back on.
        if (isFirstRename)
        {
            if (input.isFocused)
            {
                AGuide.isTestTrigger = false;
                AGuide.GuideTestComplete("clickbutton_name_input");
            }
        }
    }
    /// <summary>
    /// Resets the guide flags so later panels are not treated as a first rename.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();
        AGuide.isTestTrigger = true;
        isFirstRename = false;
    }
    /// <summary>
    /// instance is set before the base spawn and cleared after the base despawn, so static callers
    /// see it only while the panel is live.
    /// </summary>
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
