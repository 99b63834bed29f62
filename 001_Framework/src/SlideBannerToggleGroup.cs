/*
 * Holds a slide banner's toggles for other code to use; no logic.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using Framework;


    public class SlideBannerToggleGroup : MonoBehaviour
    {
        public Toggle[] toggleArray;
    }
