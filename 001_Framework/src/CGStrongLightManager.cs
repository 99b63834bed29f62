/*
 * Runs the full-screen white fade CGs that cut away from the CG scenes to the world map or the
 * city, using one Animator bound as cgStrongLight. Each method plays the first fade state and
 * hooks the node's CGAnimationPlayDone callback; the world path then destroys the CG world, closes
 * the CG dialogs, opens the world HUD and switches scenes, chaining further work onto
 * ASceneManager's cutscene events. The skip methods first advance the guide and set the completion
 * flags, then open the cgStrongLight dialog and run the fade only after it has opened.
 */
using UnityEngine;
using System;
using System.Collections;
using Framework;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// CG强行切镜头的管理类
/// </summary>
public class CGStrongLightManager : UIViewDataBind
{
    /// <summary>
    /// Set in Awake; every static method reads it, so the view must be loaded before any of them
    /// runs.
    /// </summary>
    public static CGStrongLightManager instance;

    /// <summary>
    /// 强光CG的动画机
    /// </summary>
    Animator strongLightCgNode;

    /// <summary>
    /// 是否刚才跳过了一个CG
    /// </summary>
    public static bool isCGJustComplete = false;

    void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override void StartBegin()
    {
        strongLightCgNode = GetDataBind("cgStrongLight").GetComponent<Animator>();
    }

    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        yield break;
    }

    /// <summary>
    /// 播放强切镜头到大地图的CG,没了相机，在这里先实现放一个全白的CG，一会在这里添加跳转操作，成功之后实现摄像机的两个动画
    /// </summary>
    /// <param name="onComplete">在强切动画播放完成之后所执行的回调</param>
	public static void PlayStrongLightCG2World(Action onComplete)
    {
        Animator animator = instance.strongLightCgNode;
        animator.gameObject.SetActive(true);
        animator.enabled = true;
        animator.Play("cgbaitujianbian1", 0, 0);
        CGAnimationPlayDone cgAnimationPlayDone = animator.GetComponent<CGAnimationPlayDone>();
        // Clearing resets the shared node's handler so no callback from a previous CG fires after
        // this fade.
        cgAnimationPlayDone.onCGAnimationPlayDone = null;
        // 先播放一个从全屏通透的图片动画
        cgAnimationPlayDone.onCGAnimationPlayDone += () =>
        {
            //立体相机物体  临时先用重要组件先替代
            Destroy(CGWorldManager.instance.gameObject);

            //大地图物体  临时直接销毁即可
            AUIManager.CloseDialog("smallMapView");

            //临时添加关闭城池相机的方法，暂时不知道哪里打开了，但是不注释这个就会跳转不成功
            AUIManager.CloseDialog("CG_jump");
            AUIManager.CloseDialog("CGBlackEdge");
            // The CG teardown runs before the HUD opens and the scene switches to the full world
            // view.
            BGuide.Instance.GuideCloseAllDialogs();
            OpenWorldHUD();
            ASceneManager.Instance.Switch2WorldFull();
            // The white fade dialog stays up to cover the switch and closes once the cutscene has
            // opened; the caller's callback waits until the cutscene closes.
            ASceneManager.onCutscenesOpenComplete += () =>
            {
                AUIManager.CloseDialog("cgStrongLight");
            };
            //任务的cg播放完成，执行回调
            ASceneManager.onCutscenesCloseComplete += () =>
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            };
        };


    }

    /// <summary>
    /// 播放强切镜头到大地图的CG,没了相机，在这里先实现放一个全白的CG，一会在这里添加跳转操作，成功之后实现摄像机的两个动画
    /// </summary>
    /// <param name="onFadeInCompleteAction">在第一个动画播放完成之后所执行的回调</param>
    /// <param name="onFadeOutCompleteAction">在第二个动画播放完成之后所执行的回调</param>
    public static void PlayStrongLightCG(Action onFadeInCompleteAction, Action onFadeOutCompleteAction)
    {
        Animator animator = instance.strongLightCgNode;
        animator.gameObject.SetActive(true);
        animator.enabled = true;
        animator.Play("cgbaitujianbian1", 0, 0);
        CGAnimationPlayDone cgAnimationPlayDone = animator.GetComponent<CGAnimationPlayDone>();
        cgAnimationPlayDone.onCGAnimationPlayDone = null;
        // 先播放一个从全屏通透的图片动画
        cgAnimationPlayDone.onCGAnimationPlayDone = onFadeInCompleteAction;
        // 后播放1.浮空的城 2. 向城里推进镜头目标是，白屏场景
        cgAnimationPlayDone.onCGAnimationPlayDone += () =>
        {
            // Because delegates are immutable, replacing the field here does not stop the running
            // invocation: the fade-in callback has already run, the second fade state starts, and
            // the next completion fires only onFadeOutCompleteAction.
            animator.Play("cgbaitujianbian2", 0, 0);
            cgAnimationPlayDone.onCGAnimationPlayDone = null;
            cgAnimationPlayDone.onCGAnimationPlayDone = onFadeOutCompleteAction;
        };
    }

    /// <summary>
    /// 跳过CG，并从世界地图或者城市跳过
    /// </summary>
    public static void SkipCgAndSwitchToWorld()
    {
        //跳过跳转CG，数据指向下一步
        BGuide.Instance.SkipCGGuide();
        //标记CG播放完成
        InformServerCGDone();
        //去掉cg引导
        BGuide.Instance.RemoveAllCGGuide();

        //打开一个前一步CG播放动画
        Dialog dialog = AUIManager.OpenDialog("default/Game/Prefabs/UIView/cgStrongLight", null);
        // The fade is started only once the cgStrongLight dialog reports that it has opened.
        dialog.AddOpened((d) =>
        {
            //隐藏上一步CG的动画的启用状态
            Animator animator = instance.strongLightCgNode;
            animator.gameObject.SetActive(true);
            animator.enabled = true;
            animator.Play("cgbaitujianbian1", 0, 0);
            CGAnimationPlayDone cgAnimationPlayDone = animator.GetComponent<CGAnimationPlayDone>();
            cgAnimationPlayDone.onCGAnimationPlayDone = null;
            //播放动画的结束回调执行下一步
            cgAnimationPlayDone.onCGAnimationPlayDone += () =>
            {
                //大地图物体  临时直接销毁即可
                Destroy(CGWorldManager.instance.gameObject);
                AUIManager.CloseDialog("smallMapView");

                //临时添加关闭城池相机的方法，暂时不知道哪里打开了，但是不注释这个就会跳转不成功
                AUIManager.CloseDialog("CG_jump");
                AUIManager.CloseDialog("CGBlackEdge");
                BGuide.Instance.GuideCloseAllDialogs();
                OpenWorldHUD();
                //进入世界地图
                ASceneManager.Instance.Switch2WorldFull();
                ASceneManager.onCutscenesOpenComplete += () =>
                {
                    AUIManager.CloseDialog("cgStrongLight");
                };
                //任务的cg播放完成，更新guide数据
                ASceneManager.onCutscenesCloseComplete += () =>
                {
                    // On the skip path the guide, already advanced past its CG steps, is restarted
                    // once the cutscene closes.
                    BGuide.Instance.StartGuide();
                };
            };

        });
    }

    /// <summary>
    /// 跳过CG，并从世界地图或者城市跳过,后面有世界地图的时候再用
    /// </summary>
    public static void SkipCgAndSwitchToCity()
    {
        // Unlike SkipCgAndSwitchToWorld, the CG guide entries are not removed here.
        BGuide.Instance.SkipCGGuide();
        InformServerCGDone();

        //打开一个前一步CG播放动画
        Dialog dialog = AUIManager.OpenDialog("default/Game/Prefabs/UIView/cgStrongLight", null);
        dialog.AddOpened((d) =>
        {
            //隐藏上一步CG的动画的启用状态
            PlayStrongLightCG(() =>
            {

                //立体相机物体  临时先用重要组件先替代
                Destroy(CGWorldManager.instance.gameObject);

                //大地图物体  临时直接销毁即可
                AUIManager.CloseDialog("smallMapView");

                //临时添加关闭城池相机的方法，暂时不知道哪里打开了，但是不注释这个就会跳转不成功
                AUIManager.CloseDialog("CG_jump");
                AUIManager.CloseDialog("CGBlackEdge");
                BGuide.Instance.GuideCloseAllDialogs();

                // The city map is shifted 10000 units down on Y unless isGoBackLogin is set; the
                // city is then initialized with an empty callback.
                if (!Global.instance.isGoBackLogin)
                {
                    CityMapManager.cityMap.transform.position -= new Vector3(0, 10000f, 0);
                }

                CityMapManager.instance.Initalize(() =>
                {

                });
            }, () =>
            {
                // The second fade's completion only closes the fade dialog.
                AUIManager.CloseDialog("cgStrongLight");
            });
        });
    }

    /// <summary>
    /// 打开世界地图的HUD
    /// </summary>
    public static void OpenWorldHUD()
    {
        //开启HUD
        AUIManager.OpenDialog("default/Game/Prefabs/UIView/HUD", null);

        // Sends a game message whose body is the single Int32 226; the second callback only logs.
        ANetManager.SocketGameSend((writer) =>
        {
            ((HighPerformanceNetStream)writer).WriteInt32(226);
        }, () =>
        {
            ADebug.Log("cg play done!");
        });
    }

    /// <summary>
    /// 标记CG播放完成
    /// </summary>
    public static void InformServerCGDone()
    {
        // Sets two static flags and nothing else; both skip methods call this before opening the
        // fade dialog.
        LoginManager.isCGPlayerDone = true;
        isCGJustComplete = true;
    }
}
