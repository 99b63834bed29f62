/*
 * A UI Slider that runs optional callbacks around a press. The down callback runs before the base
 * slider handles the press, so it sees the value from before the drag, and the up callback runs
 * after the base release.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GearSlider : Slider {

    public Action pointerDownAction;
    public Action pointerUpAction;

    public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData) {
        if (pointerDownAction != null) {
            pointerDownAction();
        }
        base.OnPointerDown(eventData);
    }

    public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData) {
        base.OnPointerUp(eventData);
        if (pointerUpAction != null) {
            pointerUpAction();
        }
    }
}
