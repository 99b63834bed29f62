/*
 * Colors every Text under a Toggle by the toggle's state, using RGB values given on a 0–255 scale
 * and divided by 255 for Unity's Color. Start caches the toggle and the texts, including inactive
 * ones, and applies the color once. Later state changes need another SetColor call, and turning
 * the toggle on also reports a guide step.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetToggleWordColor : MonoBehaviour {
    private Toggle toggle;
    public Vector3 colorIsOn = new Vector3(255f, 255f, 255f);
    public Vector3 colorNotOn = new Vector3(109f, 136f, 154f);
    Text[] textList = null;
    public void SetColor()
    {
        // Does nothing until Start has cached the toggle and the texts.
        if (toggle == null || textList==null)
        {
            return;
        }
        Color color;
        if (toggle.isOn)
        {
            color = new Color(colorIsOn.x / 255.0f, colorIsOn.y / 255.0f, colorIsOn.z / 255.0f);
            for (int i = 0; i < textList.Length;i++)
            {
                textList[i].color = color;
            }

            //update guide
            AGuide.GuideTestComplete("clickbutton _ReportBtn");
        }
        else
        {
            color = new Color(colorNotOn.x / 255.0f, colorNotOn.y / 255.0f, colorNotOn.z / 255.0f);
            for (int i = 0; i < textList.Length; i++)
            {
                textList[i].color = color;
            }
        }
    }
    void Start()
    {
        toggle = GetComponent<Toggle>();
        textList = transform.GetComponentsInChildren<Text>(true);
        SetColor();
    }
}
