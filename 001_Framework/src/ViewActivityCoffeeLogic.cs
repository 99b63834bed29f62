/*
 * Runs the coffee-house activity panel. StartBegin fetches the CoffeeHouseBuffInfo, and Bind
 * caches widgets and fills price, title and help text from it. StartEnd hooks the gallery, so each
 * change of index shows that coffee's description and rewires the drink button for it. A
 * PlayerPrefs flag, read in Awake and set in StartBegin, plays the guide animation only on the
 * first open on the device.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine.Events;
using UnityEngine.UI;

public class ViewActivityCoffeeLogic : UIViewDataBind
{
    private const string opendCoffee = "opendCoffee";

    public static ViewActivityCoffeeLogic instance;

    private CoffeeHouseBuffInfo coffeeHouseBuffInfo;

    private GalleryScrollRect galleryScrollRect;
    private ListViewGallery galleryListview;
    private Animator drinkAnimator;
    private Animator guideAnimator;
    private Text coffeeName;
    private Text price;
    private Button drinkBtn;

    private bool isOpendCoffee;

    public override void Awake()
    {
        instance = this;
        // Read here, before StartBegin writes 1, so isOpendCoffee records whether an earlier open
        // happened.
        int temp = PlayerPrefs.GetInt(opendCoffee, 0);
        isOpendCoffee = temp == 0 ? false : true;
        base.Awake();
    }


    public override void StartBegin()
    {
        PlayerPrefs.SetInt(opendCoffee, 1);
        PlayerPrefs.Save();

        ActivityDetailInfo activityDetailInfo;
        // Without a CoffeeHouseBuff entry the info stays null, and the binds below leave their
        // texts unchanged.
        if (ANetModulesDataAtlas.activityInfo.activityDetailInfoMapper.TryGetValue("CoffeeHouseBuff", out activityDetailInfo))
        {
            coffeeHouseBuffInfo = (CoffeeHouseBuffInfo)activityDetailInfo;
        }
        else
        {
            coffeeHouseBuffInfo = null;
        }
    }

    public override void StartEnd()
    {
        if (!isOpendCoffee)
        {
            guideAnimator.enabled = true;
            guideAnimator.Play("zhaiyuekafeiwuzhiying", 0, 0.0f);
        }

        // Removed again in Destroy, so the gallery stops calling into the view once it is
        // destroyed.
        galleryScrollRect.onCurrentIndexChanged += CurrentIndexChanged;
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "btn_DrinkCoffee":
                drinkBtn = dataBind.GetComponent<UnityEngine.UI.Button>();
                break;
            case "button_helpme":
                UnityEngine.UI.Button button_helpme = dataBind.GetComponent<UnityEngine.UI.Button>();

                // The help text is captured at bind time; RemoveAllListeners keeps a rebind from
                // stacking click handlers.
                string temp = string.Empty;
                if (coffeeHouseBuffInfo != null)
                {
                    temp = coffeeHouseBuffInfo.helpDesc;
                }
                button_helpme.onClick.RemoveAllListeners();
                button_helpme.onClick.AddListener(() =>
                {
                    AUIManager.ShowHelpTip("generalTips_detail", temp);
                });
                break;
            case "coffee_name":
                break;
            case "coffee_tips":
                // The Text under coffee_tips is stored as coffeeName and receives each coffee's
                // description.
                coffeeName = dataBind.GetComponent<UnityEngine.UI.Text>();
                break;
            case "drink_animator":
                drinkAnimator = dataBind.GetComponent<Animator>();
                break;
            case "guide_animator":
                guideAnimator = dataBind.GetComponent<Animator>();
                break;
            case "price_DrinkCoffee":
                price = dataBind.GetComponent<UnityEngine.UI.Text>();
                if (coffeeHouseBuffInfo != null)
                {
                    price.text = coffeeHouseBuffInfo.price.ToString();
                }
                break;
            case "title":
                if (coffeeHouseBuffInfo != null)
                {
                    dataBind.Text.text = coffeeHouseBuffInfo.name;
                }
                break;
            case "gallery_scroll_rect":
                galleryScrollRect = dataBind.GetComponent<Framework.GalleryScrollRect>();
                galleryScrollRect.isTickScrollRect = true;
                galleryScrollRect.offsetRatio = 0.1f;
                break;
            case "gallery_listview":
                galleryListview = dataBind.GetComponent<ListViewGallery>();
                break;
            default:
                break;
        }
        yield break;
    }

    private void DrinkOnClick(int index)
    {
        CoffeeBuffTimerInfo coffeee = coffeeHouseBuffInfo.buffs[index];
        // State 1 asks for confirmation and drinks only on yes; any other state drinks at once.
        if (coffeee.state == 1)
        {
            ACommonDialogUtils.Instance.ShowYesDialog("actvt.ceffee.confirm", (
                ) =>
                {
                    DrinkCoffee(index);
                }, true);
        }
        else
        {
            DrinkCoffee(index);
        }
    }

    private void DrinkCoffee(int index)
    {
        // Requests the reward for the buff at this gallery index, then restarts the pour animation
        // from its start.
        ViewActivityCenterLogic.GetActivityReward(ViewActivityCenterAdapter.activityId, index);
        drinkAnimator.enabled = true;
        drinkAnimator.Play("zhaoyuedaokafei", 0, 0.0f);
    }

    public override void Destroy()
    {
        galleryScrollRect.onCurrentIndexChanged -= CurrentIndexChanged;
        base.Destroy();
    }

    public void RefreshDialog()
    {
        // Re-fetches the buff info, then rebinds the price and refreshes the gallery so both
        // follow the new data.
        StartBegin();
        RefreshDataBind("price_DrinkCoffee");
        galleryListview.Refresh();
    }

    public void CurrentIndexChanged(int index)
    {
        if (coffeeHouseBuffInfo != null)
        {
            CoffeeBuffTimerInfo coffeee = coffeeHouseBuffInfo.buffs[index];
            coffeeName.text = coffeee.desc;

            // The listeners are replaced, so the button drinks the coffee last selected in the
            // gallery; index 0 uses buffs[0].
            drinkBtn.onClick.RemoveAllListeners();
            drinkBtn.onClick.AddListener(() =>
            {
                DrinkOnClick(index);
            });
        }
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
