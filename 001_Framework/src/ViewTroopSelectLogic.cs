/*
 * Exposes the most recently awakened troop-selection view through a static field before the base
 * Awake runs.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;

public class ViewTroopSelectLogic : UIViewDataBind {
    public static ViewTroopSelectLogic instance;

    // Use this for initialization
    void Awake() {
        instance = this;
        base.Awake();
    }
}
