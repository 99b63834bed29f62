/*
 * Holds inspector-assigned title and time texts, a use-count slider, and a private leftTime float
 * for one view.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;
using XLua;

[Hotfix]
public class AcceWithPropsViewManager : MonoBehaviour
{
    public Text title;
    public Text leftTimeText;
    public Text acceTime;
    public Slider useNum;
    private float leftTime;

    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
       
    }
}
