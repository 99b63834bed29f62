/*
 * Plays the CGs shown over the small map: a legacy Animation for the settings-open sequence and an
 * Animator for city-destruction clips, both resolved by binding name in StartBegin. The static
 * methods go through the instance set in Awake and learn of the end of each clip from the
 * CGAnimationPlayDone component on the node.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine.UI;

/// <summary>
/// CG小地图管理类
/// </summary>
public class CGSmallMapManager : UIViewDataBind
{
    public static CGSmallMapManager instance;

    AudioSource cgAudio;

    /// <summary>
    /// 开启配置CG的动画机
    /// </summary>
    Animation settingCgNode;

    /// <summary>
    /// 动画机
    /// </summary>
    Animator destroyCgNode;

    void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void StartBegin()
    {
        settingCgNode = GetDataBind("settingCg").GetComponent<Animation>();
        destroyCgNode = GetDataBind("destroyCg").GetComponent<Animator>();
        // The audio comes from the same settingCg node as the Animation; it stays silent until
        // PlaySettingCGBGM enables it.
        cgAudio = GetDataBind("settingCg").GetComponent<AudioSource>();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        yield break;
    }

    /// <summary>
    /// 播放开启配置CG动画
    /// </summary>
    public static void PlaySettingCG(System.Action onAnimationDone)
    {
        Animation animator = instance.settingCgNode;
        animator.gameObject.SetActive(true);
        animator.enabled = true;
        animator.Play();
        CGAnimationPlayDone cgAnimationPlayDone = animator.GetComponent<CGAnimationPlayDone>();
        cgAnimationPlayDone.onCGAnimationPlayDone = null;
        cgAnimationPlayDone.onCGAnimationPlayDone = onAnimationDone;
        // Added after the caller's callback, so the caller runs first and the node is then hidden.
        cgAnimationPlayDone.onCGAnimationPlayDone += () =>
        {
            animator.gameObject.SetActive(false);
        };
    }

    /// <summary>
    /// 播放破坏相寺的CG动画
    /// </summary>
    public static void PlayDestroyCityCG(string cgAnimationName, System.Action onAnimationDone)
    {
        Animator animator = instance.destroyCgNode;
        animator.gameObject.SetActive(true);
        animator.enabled = true;
        // The named state restarts at time 0 on layer 0; this node is not hidden when the clip
        // ends.
        animator.Play(cgAnimationName, 0, 0);

        CGAnimationPlayDone cgAnimationPlayDone = animator.GetComponent<CGAnimationPlayDone>();
        cgAnimationPlayDone.onCGAnimationPlayDone = null;
        cgAnimationPlayDone.onCGAnimationPlayDone = onAnimationDone;
    }

    /// <summary>
    /// 播放CG的声音
    /// </summary>
    public void PlaySettingCGBGM()
    {
        this.cgAudio.enabled = true;
    }
}
