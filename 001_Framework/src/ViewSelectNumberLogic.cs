/*
 * Lets the player pick how many units of one army type to act on, then sends that number to the
 * game server. StartBegin copies the army and its available count from the treatment view if that
 * dialog is open, and from the soldier operation view otherwise. Bind uses those fields to fill
 * the title, the slider range, the number field and the minus and plus buttons. fireCount is the
 * chosen number: the slider listener and the field's end-edit listener both keep it in step, and
 * ArmyFire sends it. The static instance must be set before Bind's "select_num" and button cases
 * run, and before ArmyFire.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Framework;

/// <summary>
/// X 选择兵力资源等
/// </summary>
public class ViewSelectNumberLogic : UIViewDataBind
{
    /// <summary>
    /// Set in StartBegin and OnSpawn and cleared in OnDeSpawn; Bind and ArmyFire reach the live
    /// view only through it.
    /// </summary>
    public static ViewSelectNumberLogic instance;
    public Army armyId;
    public int armyNum;
    /// <summary>
    /// The count ArmyFire sends; the slider listener and the number field's end-edit handler keep
    /// it in step with the UI.
    /// </summary>
    public int fireCount;

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "title":
                dataBind.Text.text = RedAlertTools.GetStringContentSafe(armyId.armyName);
                break;
            case "selectNum_slider":
                // The range runs from 1 to armyNum and starts at the maximum, so the default
                // choice is every available unit.
                dataBind.GetComponent<Slider>().minValue = 1;
                dataBind.GetComponent<Slider>().maxValue = armyNum;
                dataBind.GetComponent<Slider>().value = armyNum;
                break;
            case "select_num":
                Slider slider = instance.GetDataBind("selectNum_slider").GetComponent<Slider>();
                InputField numInputField = dataBind.GetComponent<InputField>();
                //拖动slider时改变文本框的值
                slider.GetComponent<Slider>().onValueChanged.AddListener((value) =>
                {
                    numInputField.text = ((int)value).ToString();
                    fireCount = (int)value;
                });

                // A slider raises onValueChanged only when its value actually changes, so the next
                // two lines also set the text and fireCount directly for the case where the value
                // was already armyNum.
                slider.value=armyNum;
                numInputField.text = ((int)slider.GetComponent<Slider>().value).ToString();
                fireCount = (int)slider.GetComponent<Slider>().value;

                //当输入玩文本时改变slider的值
                numInputField.onEndEdit.AddListener(delegate (string str)
                {
                    int num = 0;

                    // Input that does not parse, or is negative, puts back the last fireCount.
                    // Input above armyNum is clamped: with armyNum 50, typing 80 shows 50. Typing
                    // 0 falls through to the last branch; the slider clamps the value to its
                    // minimum of 1, and its listener then sets the text and fireCount to 1.
                    if (int.TryParse(str, out num))
                    {
                        if (num < 0)
                        {
                            numInputField.text = fireCount.ToString();
                        }
                        else if (num > armyNum)
                        {
                            numInputField.text = armyNum.ToString();
                            fireCount = armyNum;
                            slider.value = armyNum;
                        }
                        else
                        {
                            fireCount = num;
                            slider.value=num;
                        }
                    }
                    else
                    {
                        numInputField.text = fireCount.ToString();
                    }
                });
                

                break;
            case "btn_reduce":
                DataBind sliderOne = instance.GetDataBind("selectNum_slider");
                // Clearing the listeners first leaves one handler however often this binds. The
                // slider clamps the step to its range, and its onValueChanged listener then
                // updates the text and fireCount.
                dataBind.GetComponent<Button>().onClick.RemoveAllListeners();
                dataBind.GetComponent<Button>().onClick.AddListener(delegate () {
                    sliderOne.GetComponent<Slider>().value -= 1;
                });
                break;
            case "btn_add":
                DataBind sliderAdd = instance.GetDataBind("selectNum_slider");
                dataBind.GetComponent<Button>().onClick.RemoveAllListeners();
                dataBind.GetComponent<Button>().onClick.AddListener(delegate () {
                   sliderAdd.GetComponent<Slider>().value += 1;
                });
                break;
        }
        yield break;
    }

    public override void StartBegin()
    {
        instance = this;
        // The same "TreatmentVIew" check in ArmyFire picks the state byte, so the data source and
        // the byte sent always match.
        if (AUIManager.openedDialogs.ContainsKey("TreatmentVIew"))
        {
            armyNum = ViewTreatmentLogic.instance.selectArmyCount;
            armyId = ViewTreatmentLogic.instance.selectArmy;
        }
        else
        {
            armyNum = ViewSoldierOperationLogic.instance.soldierCount;
            armyId = ViewSoldierOperationLogic.selectedArmy;
        }

    }

    public static void ArmyFire()
    {
        // 2 when the treatment view is open, 0 otherwise.
        byte state = 0;

        if (AUIManager.openedDialogs.ContainsKey("TreatmentVIew"))
        {
            state = 2;
        }
        else
        {
            state = 0;
        }

        // Writes the fields in a fixed order: the value 21, the current city id, the army id, the
        // chosen count and the state byte. The second delegate only logs once the send is done.
        ANetManager.SocketGameSend(delegate (NetStream writer)
        {
            writer.WriteInt32(21);
            writer.WriteInt32(ANetModulesDataAtlas.currentCityId);
            writer.WriteString16(instance.armyId.id);
            writer.WriteInt32(instance.fireCount);
            writer.WriteByte(state);
        }, () => {
            ADebug.Log("Training message has been send", new object[0]);
        });

    }

    public static void CloseSelectNumberDialog()
    {
        AUIManager.CloseDialog("selectNumber");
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
