/*
 * Lets the player redistribute a fixed weighted total among several item counts, with one slider
 * for each. Lowering a slider moves units into its pool, and the weighted sum of all pools
 * (sumPool) is the value still free to spend. SetSliderEnableCount turns that free value into how
 * far each slider may rise, and a drag past that limit is snapped back. The done button is enabled
 * only when less than 1 is left free, and raising a count above its start accrues tax.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class GearSliderGroup : MonoBehaviour {

    public GearSlider[] gearSliderArray;

    public Transform[] enableFillArray;

	public float[] ProportionArray;

	public GearSliderAdapter adapter;  //游戏适配器,这是与游戏数据绑定的适配器
    
    public Button sliderDoneBtn;

    private long[] initCountArray;  //初始化气泡
    private long[] poolArray;       //气泡池
    private long[] poolConstrainArray;  //气泡池约束
    private long[] oldValueArray;  //旧的滑块focus的头条位置
    private long[] oldPoolArray;    //旧的滑块focus时的气泡池数值

    
    private float sum;              //大槽数量
    private float sumPool;          //气泡池

    private float sumPoolConstrain; //气泡池约束
    private bool isSumPoolFull = false;         //气泡池是否满了

    public float taxRate = 0;       //交易所关税

    public long[] countArray;           //实时滑块的数值
    private long[] enableCountArray;   //可增长到的最大数量
    private long[] taxArray;            //关税

    public ShowGearSliderValueDelegate setEachGearSliderValue;
    public ShowGearSliderSumPoolDelegate setGearSliderSumPool;

    public void Start() {
        int length = gearSliderArray.Length;
        //初始赋值
        sum = 0;
        sumPool = 0;
        initCountArray = new long[length];
        countArray = new long[length];
        poolArray = new long[length];
        poolConstrainArray = new long[length];
        oldValueArray = new long[length];
        oldPoolArray = new long[length];
        enableCountArray = new long[length];
        taxArray = new long[length];
        isSumPoolFull = false;

        // This must run before the loop below, which reads adapter.initCountArray by slider index.
        adapter.Initialize(); // 与游戏数据建立绑定关系

        for (int i = 0; i < countArray.Length; i++) {
            initCountArray[i] = adapter.initCountArray[i];//Game要瓶子的初始化数量
            countArray[i] = initCountArray[i];
            enableCountArray[i] = initCountArray[i];
            poolArray[i] = 0;
            taxArray[i] = 0;
            ShowTax(i);
           
        }

        sumPoolConstrain = adapter.sumPoolConstrain;
        ShowSumPool();

        for (int i = 0; i < countArray.Length; i++) {
            // sum is the weighted total: proportions {1, 2} with counts {10, 5} give 10 + 10 = 20.
            sum += countArray[i] * ProportionArray[i];
        }      

        for (int i = 0; i < gearSliderArray.Length; i++) {
            GearSlider slider = gearSliderArray[i];

            slider.minValue = 0; 
            // The maximum is the count reached if all of sum went to this item, which is 20 and 10
            // in that example. maxValue is set before value so the count isn't clamped to the
            // default range, and value is set before the listener is added so no change event
            // fires.
            slider.maxValue = (long)(sum / ProportionArray[i]);
            slider.value = countArray[i];

            int temp = i;
            // Records the value and pool at press time, because the change listener measures the
            // whole drag from these.
            slider.pointerDownAction = () => {
                oldValueArray[temp] = (long)slider.value;
                oldPoolArray[temp] = poolArray[temp];
            };
            slider.onValueChanged.AddListener((value) => {
                if (isSumPoolFull) {
                    return;
                }
				
				countArray[temp] = (long)value;   // 获得valueChanged 后的滑块数值
				
				//确定const容器中的气泡数量
                poolArray[temp] = oldPoolArray[temp] + (oldValueArray[temp] - countArray[temp]);

                //更新气泡池数值
                GetSumPoolCount(temp);
                // Example: dragging slider 0 from 10 to 6 gives pool 4 and sumPool 4, so slider 1
                // may rise from 5 to 5 + 4/2 = 7.
                SetSliderEnableCount();

                //根据设置核算的收取关税
                SetTax(temp);

                // Overspending makes the limit fall below the value. Dragging slider 1 to 9 gives
                // sumPool 4 - 8 = -4 and a limit of 7, so the slider is set back to 7, which fires
                // this listener again and brings sumPool to 0.
                if (value >= (long)enableCountArray[temp]) {
                    gearSliderArray[temp].value = enableCountArray[temp];
                }
            });

            slider.pointerUpAction = () => {
                SetTradeButton();     //实现交易发生改变
            };
        }
        SetSliderEnableCount();
    }


    /**    //工具类方法**/
    public void Reset() {
        sum = 0;
        sumPool = 0;

        adapter.Initialize();

        for (int i = 0; i < countArray.Length; i++) {
            initCountArray[i] = adapter.initCountArray[i];
            countArray[i] = initCountArray[i];
            enableCountArray[i] = initCountArray[i];
            poolArray[i] = 0;
            taxArray[i] = 0;
            ShowTax(i);
        }
        ShowSumPool();

        for (int i = 0; i < countArray.Length; i++) {
            sum += countArray[i] * ProportionArray[i];
        }
        for (int i = 0; i < gearSliderArray.Length; i++) {
            // The old value and pool are set before the slider value, so any change event this
            // assignment fires computes a pool of zero.
            oldValueArray[i] = countArray[i];
            oldPoolArray[i] = poolArray[i];

            gearSliderArray[i].value = countArray[i];
        }

        SetSliderEnableCount();
        SetTradeButton();
    }


    private void GetSumPoolCount(int index) {
        sumPool = 0;
        for (int i = 0; i < poolArray.Length; i++) {
            sumPool += poolArray[i] * ProportionArray[i];
        }
        // A small negative total from overspending is treated as zero, so neither the displayed
        // pool nor the headroom goes below zero.
        if (sumPool < 0 && sumPool > -10) {
            sumPool = 0;
        }

        ShowSumPool();
    }

    private void SetSliderEnableCount() {
        for (int i = 0; i < poolArray.Length; i++) {
            // The headroom is truncated toward zero, so a pool worth less than one unit of a
            // heavier item allows that item no increase.
            enableCountArray[i] = countArray[i] + (long)(sumPool / ProportionArray[i]);

			// The fill width is the limit as a fraction of the slider maximum, sum / proportion.
			enableFillArray[i].localScale = new Vector3(enableCountArray[i]/((float)sum/ProportionArray[i]), 1, 1);
		

            if (setEachGearSliderValue != null) {
                setEachGearSliderValue(i, countArray[i], enableCountArray[i]);
            }
        }
    }

    private void SetTax(int index) {
        if (countArray[index] > initCountArray[index]) {
            // Tax applies only to growth above the starting count and is truncated: 4 extra at
            // taxRate 0.25 gives 1.
            taxArray[index] = ((long)((countArray[index] - initCountArray[index]) * taxRate));
        } else {
            taxArray[index] = 0;
        }
        ShowTax(index);
    }

    private void ShowTax(int index) {
    }

    private void ShowSumPool() {
        if (setGearSliderSumPool != null) {
            setGearSliderSumPool((long)(sumPool));
        }
    }

    private void SetTradeButton() {
        if (sliderDoneBtn != null) {
            if (IsGearDone()) {
                ZaldeVexTools.MakeButtonNormal(sliderDoneBtn);
                sliderDoneBtn.enabled = true;
            } else {
                ZaldeVexTools.MakeButtonGrey(sliderDoneBtn);
                sliderDoneBtn.enabled = false;
            }
        }
    }

    public long GetTaxWithIndex(int index) {
        return taxArray[index];
    }

    public bool IsGearDone() {
        if (sumPool < 1) {
            return true;
        } else {
            return false;
        }
    }
    /**    //工具类方法**/
}
