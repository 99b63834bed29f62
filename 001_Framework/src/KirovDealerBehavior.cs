/*
 * Moves this object's parent panel between three marker positions with DOTween. The markers are
 * read from the panel's children "inPos", "stayPos" and "outPos". On Awake the panel slides from
 * the in marker to the stay marker. KirovCruise, which is accepted only in the stay state, flies
 * the panel out, snaps it back to the in marker, waits half a second and flies it to stay again.
 * The static instance lets other code start a cruise.
 */
using DG.Tweening;
using UnityEngine;
using Framework;

/// <summary>
/// 飞机经销商 - 行为类
/// </summary>
public class KirovDealerBehavior : MonoBehaviour {

    /// <summary>
    /// Only stay and cruise are ever assigned; none lasts just until Awake runs.
    /// </summary>
    public enum KirovState
    {
        none,
        stay,
        cruise,
    }

    public static KirovDealerBehavior instance;
    /// <summary> 移入耗时 </summary>
    public float inTime = 10f;
    /// <summary> 移出耗时 </summary>
    public float outTime = 10f;

    private Transform panelKirov;
    private Transform kirov = null;
    private KirovState kirovState = KirovState.none;

    private Vector3 inPos;
    private Vector3 stayPos;
    private Vector3 outPos;
    
    private void Awake()
    {
        instance = this;
        kirov = transform;

        panelKirov = kirov.parent;
        inPos = panelKirov.FindChild("inPos").localPosition;
        stayPos = panelKirov.FindChild("stayPos").localPosition;
        outPos = panelKirov.FindChild("outPos").localPosition;

        panelKirov.DOKill();

        // The state becomes stay before the entry tween ends, so a KirovCruise call during entry
        // kills that tween and starts from stayPos.
        kirovState = KirovState.stay;
        panelKirov.localPosition = inPos;
        
        Sequence sequence = DOTween.Sequence();
        sequence.Append(panelKirov.DOLocalMove(stayPos, inTime)).SetEase(Ease.OutCubic).AppendCallback(()=>
        {
        }).Play();
    }

    public void KirovCruise()
    {
        if (kirovState == KirovState.stay)
        {
            // Killing the panel's tweens first stops two moves from fighting over its position,
            // and snapping to stayPos gives every cruise the same start.
            panelKirov.DOKill();

            kirovState = KirovState.cruise;
            panelKirov.localPosition = stayPos;

            Sequence sequence = DOTween.Sequence();
            // SetEase is called on the sequence, so InQuad shapes the timing of the whole
            // sequence, including the return leg.
            sequence.Append(panelKirov.DOLocalMove(outPos, outTime)).SetEase(Ease.InQuad).AppendCallback(()=>
            {
                panelKirov.localPosition = inPos;
            })
            .AppendInterval(0.5f).Append(panelKirov.DOLocalMove(stayPos, inTime).SetEase(Ease.OutCubic))
            .AppendCallback(() =>
            {
                kirovState = KirovState.stay;
            }).Play();
        }
    }
}
