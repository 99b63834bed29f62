/*
 * Holds references to a banner's two labels and three buttons; no logic.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ShopBannerMapper : MonoBehaviour
{
    public Text limitTime;
    public Text limitCount;
    public Button btn1;
    public Button btn2;
    public Button btn3;
}
