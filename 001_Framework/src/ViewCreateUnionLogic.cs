/*
 * Runs the create-alliance form. When editing ends, the name and short-name fields each ask the
 * server to check their value, and the create button sends both. Replies arrive through
 * UnionInfo.OnCreateUnionAction, subscribed only while the form is enabled, with type 0 for name,
 * 1 for short name and 2 for create. They recolor the requirement text, toggle the yes/no marks,
 * and enable the chosen confirm button once both checks have passed. If the player owns an
 * allianceLicence item, the item button and item count show. Otherwise the gold button shows with
 * the cost parsed from the Alliance table, and gold changes rebind it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Framework;
using System.Text.RegularExpressions;

public class ViewCreateUnionLogic : UIViewDataBind
{
    #region 外部接口
    static public ViewCreateUnionLogic Instance { get { return instance; } }

    #endregion

    #region 内部数据
    static private ViewCreateUnionLogic instance = null;

    // 联盟名称InputField
    private InputField unionName;
    // 联盟缩写InputField
    private InputField unionShortName;
    // 联盟名称是否有效（从文本中判断）
    private bool unionNameOK = false;
    // 联盟缩写是否有效（从文本中判断）
    private bool shortNameOK = false;
    /// <summary>
    /// Requirement labels turn green or red from server replies through SetTextOK and SetTextNotOK.
    /// </summary>
    private Text nameRequirement;
    private Text shortNameRequirement;
    /// <summary>
    /// The yes/no marks beside the name field; only one of each pair is shown after a reply.
    /// </summary>
    private GameObject nameYES;
    private GameObject nameNO;
    private GameObject shortNameYES;
    private GameObject shortNameNO;

    // 创建联盟按钮
    private Button confirmButton;
    /// <summary>
    /// Gold-paid and item-paid confirm buttons. Both start grey, and StartEnd picks one as
    /// confirmButton.
    /// </summary>
    private Button confirmButton1;
    private Button confirmButton2;

    private Text goldRequirement;
    #endregion

    /// <summary>
    /// The player's allianceLicence item, or null when they have none. It decides which button and
    /// which cost text are shown.
    /// </summary>
    private GameItem gameItem;

    /// <summary>
    /// Set only when panel_getbtn_props is bound. StartEnd reads it to choose the confirm button.
    /// </summary>
    private bool isUseItem = false;

    private ViewCreateUnionLogic()
    {
    }

    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable means a hidden form ignores server replies
    /// and gold changes. It also keeps re-enabling from adding the handlers twice.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        UnionInfo.OnCreateUnionAction += OnResultReceived;
        ANotifications.onGoldChange += OnGoldChange;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        UnionInfo.OnCreateUnionAction -= OnResultReceived;
        ANotifications.onGoldChange -= OnGoldChange;
    }

    public override void StartBegin()
    {
        nameRequirement = ZaldeVexTools.FindDeepChild(transform, "allianceNameRequire").GetComponent<Text>();
        shortNameRequirement = ZaldeVexTools.FindDeepChild(transform, "allianceShortNameRequire").GetComponent<Text>();
        // The unsuffixed yes/no objects belong to the name field, and the (1) copies to the
        // short-name field.
        nameYES = ZaldeVexTools.FindDeepChild(transform, "yes").gameObject;
        nameNO = ZaldeVexTools.FindDeepChild(transform, "no").gameObject;
        shortNameYES = ZaldeVexTools.FindDeepChild(transform, "yes (1)").gameObject;
        shortNameNO = ZaldeVexTools.FindDeepChild(transform, "no (1)").gameObject;
        
        ANetModulesDataAtlas.userInfo.TryGetItemWithItemId("allianceLicence", out gameItem);
    }
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch(dataBind.key)
        {
            case "panel_getbtn_gold":
                // The gold button shows only when no licence item is owned; panel_getbtn_props
                // below is the mirror case.
                if(gameItem != null)
                {
                    dataBind.gameObject.SetActive(false);
                }
                else
                {
                    dataBind.gameObject.SetActive(true);
                }
                break;
            case "panel_getbtn_props":
                if (gameItem != null)
                {
                    isUseItem = true;
                    dataBind.gameObject.SetActive(true);
                }
                else
                {
                    isUseItem = false;
                    dataBind.gameObject.SetActive(false);
                }
                break;
            case "name_input":
                unionName = dataBind.GetComponent<InputField>();
                unionName.onEndEdit.AddListener(this.OnNameEndEdit);
                break;
            case "declaration_input":
                unionShortName = dataBind.GetComponent<InputField>();
                unionShortName.onValidateInput += this.OnValidateInput;
                unionShortName.onEndEdit.AddListener(this.OnShortNameEndEdit);
                break;
            case "gold_num":
                goldRequirement = dataBind.GetComponent<Text>();
                if(gameItem != null)
                {
                    // With a licence item, the text shows how many the player owns instead of a
                    // gold cost.
                    goldRequirement.text = gameItem.count.ToString();
                }
                else
                {
                    Alliance alliance = ADataAtlasManager.GetDataWithTypeById<Alliance>("1");
                    // Keeps the text after the first '(' and then drops its last character; for
                    // example, x(500) becomes 500.
                    goldRequirement.text = alliance.clientneed.Substring(alliance.clientneed.IndexOf('(') + 1);
                    goldRequirement.text = goldRequirement.text.Remove(goldRequirement.text.Length - 1);
                    // When the parsed cost exceeds the player's gold, the text gets the poor
                    // state; otherwise it gets the normal color RGB 255, 185, 49.
                    if (!ZaldeVexTools.IsGoldSufficient(int.Parse(goldRequirement.text)))
                    {
                        ZaldeVexTools.SetPoorState(goldRequirement);
                    }
                    else
                    {
                        ZaldeVexTools.SetNormalState(goldRequirement, new Color(1.0f, 185 / 255.0f, 49 / 255.0f));
                    }
                }
                break;
        }
        yield break;
    }

    public override void BindModule(DataBind dataBind, Button button)
    {
        switch(dataBind.key)
        {
            case "btn_declaration":
                confirmButton1 = dataBind.GetComponent<Button>();
                // Both buttons start grey, and OnResultReceived enables one only after the name
                // and short name both pass.
                ZaldeVexTools.MakeButtonGrey(confirmButton1);
                break;
            case "btn_declaration2":
                confirmButton2 = dataBind.GetComponent<Button>();
                ZaldeVexTools.MakeButtonGrey(confirmButton2);
                break;
        }
    }

    public override void StartEnd()
    {
        // Picks the item button when a licence item was found during binding, otherwise the gold
        // button.
        if(isUseItem)
        {
            confirmButton = confirmButton2;
        }
        else
        {
            confirmButton = confirmButton1;
        }
    }

    /// <summary>
    /// 联盟名称输入框 输入完毕 监听
    /// </summary>
    /// <param name="value"></param>
    public void OnNameEndEdit(string value)
    {
        // Type 0 asks the server to check only the name, so the short name is sent empty. Inner
        // spaces are removed too, so "My Union" is checked as "MyUnion".
        byte type = 0;
        int min = GameConfig.unionNameMin;
        int max = GameConfig.unionNameMax;
        // 去除首尾空格
        value = value.Trim();
        // 替换中间空格
        value = value.Replace(" ", "");
        // 设置Text值
        unionName.text = value;
        // 输入长度不限制 最后服驶器提示字符长度非法
        int length = ZaldeVexTools.GetStringLength(value);
        // The reply comes back later through OnResultReceived with type 0.
        UnionInfo.SendCreateUnionMessage(type, value, string.Empty);
    }

    /// <summary>
    /// 联盟缩写输入框 输入时监听
    /// </summary>
    /// <param name="text"></param>
    /// <param name="charIndex"></param>
    /// <param name="addedChar"></param>
    /// <returns></returns>
    private char OnValidateInput(string text, int charIndex, char addedChar)
    {
        // The pattern tests the whole text with the new character added at the end. A single
        // non-alphanumeric character makes the test fail; for example, AB plus - is rejected.
        Regex reg = new Regex("^[A-Za-z0-9]+$");
        // 只能输入字母或数字
        if (!reg.IsMatch(text + addedChar))
        {
            // For Unity's InputField, returning '\0' means the typed character is not inserted.
            return '\0';
        }
        // 不能超过最大长度
        else if ((text + addedChar).Length > GameConfig.unionShortNameLimit)
        {
            // The length is counted with the new character; for example, with a limit of 4, a
            // fifth character is refused.
            return '\0';
        }

        // Letters are stored uppercase; for example, typing a gives A.
        return Char.ToUpper(addedChar);
    }

    /// <summary>
    /// 联盟缩写输入框 切换到其他组件时监听
    /// </summary>
    /// <param name="value"></param>
    public void OnShortNameEndEdit(string value)
    {
        // Type 1 asks the server to check only the short name, so the name is sent empty.
        byte type = 1;
        int max = GameConfig.unionShortNameLimit;
        // 去除首尾空格
        value = value.Trim();
        // 替换中间空格
        value = value.Replace(" ", "");
        // 转换到大写格式
        value = value.ToUpper();
        // 截取输入长度
        if (value.Length > max)
        {
            // Repeats the validator's rules on the final text; for example, with a limit of 4, "ab
            // cde" becomes ABCD.
            value = value.Substring(0, max);
        }
        // 设置Text值
        unionShortName.text = value;
        // 向服务器发送请求
        UnionInfo.SendCreateUnionMessage(type, string.Empty, value);
    }

    /// <summary>
    /// 创建联盟按钮 监听
    /// </summary>
    public void OnClickCreateUnion()
    {
        // Type 2 asks the server to create the alliance from both fields' current text. The result
        // returns with type 2.
        byte type = 2;

        string name = unionName.text;
        string shortName = unionShortName.text;
        // 发送创建联盟消息
        UnionInfo.SendCreateUnionMessage(type, name, shortName);
    }

    private void OnGoldChange()
    {
        // Rebinding gold_num reruns its Bind case, which reparses the cost and updates the poor or
        // normal color.
        RefreshDataBind("gold_num");
    }

    public void OnResultReceived(int type, bool result)
    {
        // 1、联盟名称
        if (type == 0)
        {
            // The name-check flag and marks follow the latest reply, so a later failure clears an
            // earlier pass.
            if (result)
            {
                SetTextOK(nameRequirement);
                nameYES.SetActive(true);
                nameNO.SetActive(false);
                unionNameOK = true;
            }
            else
            {
                SetTextNotOK(nameRequirement);
                nameYES.SetActive(false);
                nameNO.SetActive(true);
                unionNameOK = false;
            }
        }
        // 2、联盟缩写
        else if (type == 1)
        {
            // Same handling as for the name, applied to the short-name label, marks and flag.
            if (result)
            {
                SetTextOK(shortNameRequirement);
                shortNameYES.SetActive(true);
                shortNameNO.SetActive(false);
                shortNameOK = true;
            }
            else
            {
                SetTextNotOK(shortNameRequirement);
                shortNameYES.SetActive(false);
                shortNameNO.SetActive(true);
                shortNameOK = false;
            }
        }
        // 3、创建联盟
        else if (type == 2)
        {
            if (result)
            {
                // The tip reads the new alliance name from generalTip. Its callback closes the
                // found and list dialogs and opens allianceView.
                ANetModulesDataAtlas.generalTip = new string[]{ UnionInfo.UserUnion.unionName };
                ACommonDialogUtils.Instance.ShowInternationalTip("alliance_found_success", (Dialog d) =>
                {
                    AUIManager.CloseDialog("allianceFoundView");
                    AUIManager.CloseDialog("allianceListView");
                    ACustomExpression.ShowView("allianceView", "defalut");
                }, null, "");
                UnionInfo.AddBuildingHelperIcon();
            }
            else
            {
            }
        }
        else
            return;
        // Types 0 to 2 all reach this point. For example, a valid name with a rejected short name
        // keeps the button grey.
        if (unionNameOK && shortNameOK)
        {
            ZaldeVexTools.MakeButtonNormal(confirmButton);
        }
        else
        {
            ZaldeVexTools.MakeButtonGrey(confirmButton);
        }
    }

    // 文本内满足条件变绿
    private void SetTextOK(Text textComponent)
    {
        // Green means the server accepted the value.
        textComponent.color = new Color(0, 1, 0);
    }

    // 文本内不满足条件变红
    private void SetTextNotOK(Text textComponent)
    {
        // Red means the server rejected the value.
        textComponent.color = new Color(1, 0, 0);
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
