/*
 * Holds the step callbacks of each guide, grouped under the guide-number comments. Each callback
 * does one of three things: moves the shared guideStep to a fixed step, ends the guide with
 * StopTaskGuide or BreakTaskGuide, or, for guides 13 to 16, calls GuideCloseAllDialogs and then
 * ActiveGuideComplete. The suffix counts the callbacks within a guide, not the step each one sets.
 * In most sets _0 sets step02 and _1 sets step03, but guides 10 and 35 start at step03.
 */
using UnityEngine;
using Framework;
using UnityEngine.UI;

/// <summary>
/// 强制引导
/// </summary>
public partial class TaskGuide : MonoBehaviour {
    // 任务引导7
    void step7_0() { SetGuideStep(GuideStep.step02); }
    void step7_1() { SetGuideStep(GuideStep.step03); }
    void step7_2() { SetGuideStep(GuideStep.step04); }
    void step7_3() { BreakTaskGuide(); }
    // 任务引导8
    void step8_0() { SetGuideStep(GuideStep.step02); }
    void step8_1() { SetGuideStep(GuideStep.step03); }
    void step8_2() { SetGuideStep(GuideStep.step04); }
    void step8_3() { StopTaskGuide(); }

    // 任务引导9
    void step9_0() {
        // step9_0 moves to step02 only when the callback handed to ArmyTroopView.Create is invoked
        // with the dialog, not when step9_0 returns.
        ArmyTroopView.Create(1, (Dialog d) => {
            SetGuideStep(GuideStep.step02);
        });
    }
    void step9_1() { SetGuideStep(GuideStep.step03); }
    void step9_2() { SetGuideStep(GuideStep.step04); }
    void step9_3() { StopTaskGuide(); }
    // 任务引导10
    void step10_1() { SetGuideStep(GuideStep.step03); }
    void step10_2() { SetGuideStep(GuideStep.step04); }
    void step10_3() { BreakTaskGuide(); }
    // 任务引导11
    void step11_0() { SetGuideStep(GuideStep.step02); }
    void step11_1() { SetGuideStep(GuideStep.step03); }
    void step11_2() { SetGuideStep(GuideStep.step04); }
    void step11_3() { SetGuideStep(GuideStep.step05); }
    void step11_4() { BreakTaskGuide(); }

    // 资源建筑引导1
    void step13_0() { SetGuideStep(GuideStep.step02); }
    /// <summary>
    /// Guides 13 to 16 finish with GuideCloseAllDialogs followed by ActiveGuideComplete, rather
    /// than StopTaskGuide or BreakTaskGuide.
    /// </summary>
    void step13_1() {
        GuideCloseAllDialogs();
        ActiveGuideComplete();
    }

    // 资源建筑引导2
    void step14_0() { SetGuideStep(GuideStep.step02); }
    void step14_1() { SetGuideStep(GuideStep.step03); }
    void step14_2() {
        GuideCloseAllDialogs();
        ActiveGuideComplete();
    }

    // 资源建筑引导3
    void step15_0() { SetGuideStep(GuideStep.step02); }
    void step15_1() { SetGuideStep(GuideStep.step03); }
    void step15_2() { SetGuideStep(GuideStep.step04); }
    void step15_3() {
        GuideCloseAllDialogs();
        ActiveGuideComplete();
    }

    // 工厂引导1
    void step16_0() { SetGuideStep(GuideStep.step02); }
    /// <summary>
    /// This sets step04, not step03, so the next callback in the set, step16_2, moves on to step05.
    /// </summary>
    void step16_1() { SetGuideStep(GuideStep.step04); }
    void step16_2() { SetGuideStep(GuideStep.step05); }
    void step16_3() {
        GuideCloseAllDialogs();
        ActiveGuideComplete();
    }

    // 军营引导1
    void step17_0() {
        // Guides 17 to 19 turn player input back on in their first callback, before moving to
        // step02.
        SetPlayerInput(true);
        SetGuideStep(GuideStep.step02);
    }
    void step17_1() { SetGuideStep(GuideStep.step03); }
    void step17_2() { SetGuideStep(GuideStep.step04); }
    void step17_3() { SetGuideStep(GuideStep.step05); }
    void step17_4() { StopTaskGuide(); }

    // 军营引导2
    void step18_0() {
        SetPlayerInput(true);
        SetGuideStep(GuideStep.step02);
    }
    void step18_1() { SetGuideStep(GuideStep.step03); }
    void step18_2() { SetGuideStep(GuideStep.step04); }
    void step18_3() { SetGuideStep(GuideStep.step05); }
    void step18_4() { StopTaskGuide(); }

    // 军营引导3
    void step19_0() {
        SetPlayerInput(true);
        SetGuideStep(GuideStep.step02);
    }
    void step19_1() { SetGuideStep(GuideStep.step03); }
    void step19_2() { SetGuideStep(GuideStep.step04); }
    void step19_3() { BreakTaskGuide(); }

    // 任务分支引导1
    void branchStep1_3() { SetGuideStep(GuideStep.branch03); }
    void branchStep1_2() { SetGuideStep(GuideStep.step02); }
    void branchStep1_1() { SetGuideStep(GuideStep.step03); }
    void branchStep1_0() { SetGuideStep(GuideStep.step04); }
    void branchStep1_4() { StopTaskGuide(); }

    // 任务分支引导2
    void branchStep2_0() { StopTaskGuide(); }
    void branchStep2_1() { SetGuideStep(GuideStep.step02); }
    void branchStep2_2() { SetGuideStep(GuideStep.step03); }
    void branchStep2_3() { StopTaskGuide(); }
    /// <summary>
    /// This sends the guide back to branch02, while _0 and _3 both stop it.
    /// </summary>
    void branchStep2_4() { SetGuideStep(GuideStep.branch02); }
    void branchStep2_5() { BreakTaskGuide(); }

    // 任务分支引导3
    void branchStep3_0() { SetGuideStep(GuideStep.branch05); }
    void branchStep3_1() { SetGuideStep(GuideStep.step02); }
    void branchStep3_2() { SetGuideStep(GuideStep.step03); }
    void branchStep3_3() { SetGuideStep(GuideStep.step04); }
    void branchStep3_4() { SetGuideStep(GuideStep.step06); }
    void branchStep3_5() { SetGuideStep(GuideStep.step07); }
    void branchStep3_6() { SetGuideStep(GuideStep.step09); }
    void branchStep3_7() { SetGuideStep(GuideStep.step10); }
    void branchStep3_8() { StopTaskGuide(); }
    void branchStep3_9() { SetGuideStep(GuideStep.branch02); }
    void branchStep3_10() { BreakTaskGuide(); }

    // 任务分支引导5
    void branchStep5_0() { SetGuideStep(GuideStep.step07); }
    void branchStep5_1() { SetGuideStep(GuideStep.step09); }
    void branchStep5_2() { SetGuideStep(GuideStep.step10); }
    void branchStep5_3() { StopTaskGuide(); }

    // 任务引导33
    void step33_1() { SetGuideStep(GuideStep.step02); }
    void step33_2() { SetGuideStep(GuideStep.step03); }
    void step33_3() { StopTaskGuide(); }

    // 任务引导35
    void step35_1() { SetGuideStep(GuideStep.step03); }
    void step35_2() { StopTaskGuide(); }

    // 任务引导36
    void step36_1() { SetGuideStep(GuideStep.step02); }
    void step36_2() { SetGuideStep(GuideStep.step03); }
    void step36_3() { SetGuideStep(GuideStep.step04); }

    // 任务引导37
    void step37_1() { SetGuideStep(GuideStep.step02); }
    void step37_2() { SetGuideStep(GuideStep.step03); }
    void step37_3() { SetGuideStep(GuideStep.step04); }
    void step37_4() { SetGuideStep(GuideStep.step05); }
    /// <summary>
    /// Only this last callback ends the guide; step37_1 to step37_4 move it from step02 up to
    /// step05 in order.
    /// </summary>
    void step37_5() { StopTaskGuide(); }

    // 任务分引导2，步骤改变设置
    void taskStepChange11_0() { SetTaskStep(TaskStep.going); }
    // 任务分引导2，步骤改变设置
    void taskStepChange11_1() { SetTaskStep(TaskStep.allDone); }
}
