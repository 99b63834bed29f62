using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using Framework;
using LibEmu;

using CachingPools;

    public class SlideBannerToggleGroup : MonoBehaviour
    {
        public Toggle[] toggleArray;
    }
