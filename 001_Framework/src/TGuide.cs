/*
 * Singleton MonoBehaviour that runs a guide from an ordered list of "StateName:arg,arg" strings.
 * Initialize stores the list and builds the state at index 0. Each state's Complete increments the
 * index and builds the next state. Update forwards every frame to the current guideState.
 */
using UnityEngine;
using System.Collections.Generic;

public class TGuide : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently awakened component is the one returned.
    /// </summary>
    static TGuide instance;

    private List<string> guideOrder = new List<string>();
    TGuideState guideState;

    public static TGuide Instance
    {
        get
        {
            return instance;
        }
    }

    public TGuideState GuideState
    {
        get
        {
            return guideState;
        }
        set
        {
            guideState = value;
        }
    }

    public int CurrentOrderIndex
    {
        get { return currentOrderIndex; }
        set { currentOrderIndex = value; }
    }

    [SerializeField]
    private string currentOrder;
    public string CurrentOrder
    {
        get
        {
            // An out-of-range index gives an empty order, which ReloadGuideState treats as the end
            // of the guide.
            if (currentOrderIndex >= 0 && currentOrderIndex < guideOrder.Count)
            {
                currentOrder = guideOrder[currentOrderIndex];
            }
            else
            {
                currentOrder = string.Empty;
            }
            return currentOrder;
        }
    }

    int currentOrderIndex;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (guideState != null)
        {
            guideState.Update(this);
        }
    }

    public void Initialize(List<string> guideOrder)
    {
        this.guideOrder = guideOrder;
        // Resets to the first entry and builds its state, which starts that step.
        SetGuideState2Zero();
    }

    public void Initialize()
    {

    }

    TGuideState SetGuideState2Zero()
    {
        currentOrderIndex = 0;
        return ReloadGuideState();
    }

    public TGuideState ReloadGuideState()
    {
        if (string.IsNullOrEmpty(CurrentOrder))
        {
            return null;
        }

        TGuideState tState = null;
        // "ClickButtonState:Shop,BuyBtn,1" gives name "ClickButtonState" and args
        // ["Shop","BuyBtn","1"]; an entry without ':' throws at args[1].
        string[] args = CurrentOrder.Split(':');
        string stateName = args[0];
        string[] stateArgs = args[1].Split(',');
        // Constructing a state starts its step immediately; unknown names return null.
        switch (stateName)
        {
            case "ClickButtonState":
                tState = new ClickButtonState(this, stateArgs);
                break;
            case "ShowViewState":
                tState = new ShowViewState(this, stateArgs);
                break;
            default:
                break;
        }
         
        return tState;
    }
}
