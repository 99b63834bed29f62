/*
 * Base for the game-side adapter. GearSliderGroup calls Initialize on it and then reads the
 * starting counts and the pool limit.
 */
using UnityEngine;

public class GearSliderAdapter : MonoBehaviour {

    [HideInInspector]
    public long[] initCountArray;   //从真正瓶子数量，初始化到滑动条上

    [HideInInspector]
    public float sumPoolConstrain;

    public virtual void Initialize() { }
}
