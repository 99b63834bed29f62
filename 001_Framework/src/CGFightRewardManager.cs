/*
 * Drives the battle-victory reward CG through two nodes bound by name: an Animator for the victory
 * sequence and a legacy Animation for the reward-claim sequence, plus the claim button. Awake
 * publishes the instance for the static entry points, and StartBegin resolves the three bindings,
 * so both static methods need the view to be awake and started. Each sequence reports its end
 * through the CGAnimationPlayDone component on its node, whose single callback field these methods
 * overwrite.
 */
using UnityEngine;
using System.Collections;
using Framework;
using UnityEngine.UI;
using System.Collections.Generic;


/// <summary>
/// 带战斗胜利奖励的CG管理类
/// </summary>
public class CGFightRewardManager : UIViewDataBind
{
    public static CGFightRewardManager instance;

    /// <summary>
    /// 领取奖励的按钮
    /// </summary>
    Button getRewardBtn;
    /// <summary>
    /// 动画机组件
    /// </summary>
    Animator rewardCgNode;

    /// <summary>
    /// 动画组件
    /// </summary>
    Animation getRewardCgNode;


    void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void StartBegin()
    {
        rewardCgNode = GetDataBind("cgReward").GetComponent<Animator>();
        getRewardCgNode = GetDataBind("cgGetReward").GetComponent<Animation>();
        getRewardBtn = GetDataBind("getRewardBtn").GetComponent<Button>();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        yield break;
    }

    /// <summary>
    /// 播放战斗结算奖励动画
    /// </summary>
    /// <param name="onAnimationDone"></param>
    public static void PlayRewardCG(System.Action onAnimationDone)
    {
        Animator animator = instance.rewardCgNode;
        CGAnimationPlayDone cgAnimationPlayDone = animator.GetComponent<CGAnimationPlayDone>();
        // Clearing first drops handlers left from an earlier CG on this shared node before the new
        // ones are chained.
        cgAnimationPlayDone.onCGAnimationPlayDone = null;

        // 先播放升级动画
        cgAnimationPlayDone.onCGAnimationPlayDone += () =>
        {
            // Nothing is played here directly; when the node's current clip reports done, the
            // second victory state restarts from time 0 on layer 0, then the caller's callback
            // runs, in that order of registration.
            animator.Play("cgzhandoushenglidonghua2", 0, 0);
        };


        // 后播放结算领取CG
        cgAnimationPlayDone.onCGAnimationPlayDone += onAnimationDone;
    }

    /// <summary>
    /// 播放升级动漫
    /// </summary>
    /// <param name="onAnimationDone"></param>
    public static void GetFightReward(System.Action onAnimationDone)
    {
        // Without a bound button the caller is not left waiting: the callback fires at once.
        if (instance.getRewardBtn == null)
        {
            if (onAnimationDone != null)
                onAnimationDone();
            return;
        }

        // The reward sequence starts only on click; until then the caller's callback stays
        // pending.
        instance.getRewardBtn.onClick.AddListener(() =>
        {
            Animation animator = instance.getRewardCgNode;
            //打开动画物体
            animator.gameObject.SetActive(true);
            //打开动画脚本
            animator.enabled = true;
            //播放动画
            animator.Play();

            CGAnimationPlayDone cgAnimationPlayDone = animator.GetComponent<CGAnimationPlayDone>();
            cgAnimationPlayDone.onCGAnimationPlayDone = null;
            //注册播放完动画的回调
            cgAnimationPlayDone.onCGAnimationPlayDone = onAnimationDone;
        });
    }
}
