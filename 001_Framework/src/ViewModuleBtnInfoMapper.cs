/*
 * A module button view that binds the gold, time and item panels and their numbers by key, and
 * switches a grey, non-clickable look through SetGray. Awake stores the first child Text, this
 * object's own MyImage and the text's starting colour, which SetGray restores when the grey look
 * is removed.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewModuleBtnInfoMapper : UIViewDataBind
{
    public Text text;
    public MyImage image;

    public Button moduleBtn;
    public MyImage myImage;
    [UIBindAttribute("panel_goldgroup")]
    public GameObject goldPanel;
    [UIBindAttribute("goldnumber1")]
    public Text goldNumber;

    [UIBindAttribute("panel_timegroup")]
    public GameObject timePanel;
    [UIBindAttribute("timenumber1")]
    public Text timeNumber;

    [UIBindAttribute("panel_toolgroup")]
    public GameObject itemPanel;
    [UIBindAttribute("toolnumber1")]
    public Text itemNumber;

    [System.NonSerialized]
    public Text btnText;
    MyImage btnImage;
    Color btnTextColor;

    bool isGray = false;
    protected override bool IsBindOverrited
    {
        get
        {
            return false;
        }
    }

    public override void Awake()
    {
        base.Awake();
        btnText = GetComponentInChildren<Text>();
        btnImage = GetComponent<MyImage>();
        btnTextColor = btnText.color;
    }

    public void SetGray(bool gray)
    {
        // A repeated call with the same value returns early. Because isGray starts false, a first
        // call with false does nothing.
        if (isGray == gray)
            return;
        isGray = gray;
        // image and moduleBtn are not bound by key in this class, so they must be assigned before
        // SetGray runs.
        image.SetGray(gray);
        btnImage.SetGray(gray);

        if (gray)
        {
            btnText.color = Color.grey;
            moduleBtn.interactable = false;
        }
        else
        {
            btnText.color = btnTextColor;
            moduleBtn.interactable = true;
        }
    }
}
