/*
 * Holds UI references for one level-up condition row and has no behaviour of its own.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewLevelUpConditionInfoMapper : MonoBehaviour
{
    public Image icon;

    public Text need;

    public Image canPay;

    public Button bt;

    public Text btDesc;
}
