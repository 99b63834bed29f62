/*
 * Holds references to the four reward slots of one list cell, each with a background, icon, count
 * text and face value text. BindOnAwake fills the arrays from keyed children, where the slot is
 * the number at the end of the key minus one.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewRuinsRewardMapper : ListViewCell
{
    public Text[] faceValues = new Text[4];
    public MyImage[] itemIcons = new MyImage[4]; //图片
    public Text[] itemNums = new Text[4]; //次数
    public MyImage[] itemBgs = new MyImage[4]; //图片背景

    /// <summary>
    /// No key in BindOnAwake fills itemNames, so its slots keep whatever is assigned in the
    /// Inspector.
    /// </summary>
    public Text[] itemNames = new Text[4];

    /// <summary>
    /// Returns true; this cell does its binding in the BindOnAwake override below.
    /// </summary>
    protected override bool IsBindOnAwake
    {
        get
        {
            return true;
        }
    }

    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Maps each key to its slot, for example cell_icon3 to itemIcons[2] and face_value1 to
    /// faceValues[0]. The component comes from GetComponent, so a child without a MyImage or Text
    /// leaves that slot null.
    /// </summary>
    public override void BindOnAwake(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "cell_bg1":
                itemBgs[0] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg2":
                itemBgs[1] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg3":
                itemBgs[2] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_bg4":
                itemBgs[3] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_icon1":
                itemIcons[0] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_icon2":
                itemIcons[1] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_icon3":
                itemIcons[2] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_icon4":
                itemIcons[3] = dataBind.GetComponent<MyImage>();
                break;
            case "cell_num1":
                itemNums[0] = dataBind.GetComponent<Text>();
                break;
            case "cell_num2":
                itemNums[1] = dataBind.GetComponent<Text>();
                break;
            case "cell_num3":
                itemNums[2] = dataBind.GetComponent<Text>();
                break;
            case "cell_num4":
                itemNums[3] = dataBind.GetComponent<Text>();
                break;
            // The numBg and valuable keys are matched but stored nowhere, and any other key is
            // ignored.
            case "cell_numBg1":
                break;
            case "cell_numBg2":
                break;
            case "cell_numBg3":
                break;
            case "cell_numBg4":
                break;
            case "cell_valuable1":
                break;
            case "cell_valuable2":
                break;
            case "cell_valuable3":
                break;
            case "cell_valuable4":
                break;
            case "face_value1":
                faceValues[0] = dataBind.GetComponent<Text>();
                break;
            case "face_value2":
                faceValues[1] = dataBind.GetComponent<Text>();
                break;
            case "face_value3":
                faceValues[2] = dataBind.GetComponent<Text>();
                break;
            case "face_value4":
                faceValues[3] = dataBind.GetComponent<Text>();
                break;
        }
    }
}
