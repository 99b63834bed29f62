/*
 * Keeps one shared stamina record for the player: ReadFormNet reads current and maximum stamina
 * from a network stream, reads and registers a recovery timer only while stamina is below its cap,
 * then refreshes the stamina bindings if the user-info view is open.
 */
using Framework;
using UnityEngine;

public partial class ANetModulesDataAtlas
{
    public static Stamina stamina = new Stamina();
}

public class Stamina
{
    public int currentStamina = 0;
    public int maxStamina = 0;
    public int bugTimes = 0;
    public int maxTimes = 0;
    public byte isCanBuy = 0;
    public long staminaResumeSpeed = 0;
    public BuildingTimer timer = new BuildingTimer();

    public void ReadFormNet(NetStream reader)
    {
        currentStamina = reader.ReadInt32(); //当前体力
        maxStamina = reader.ReadInt32(); //最大体力
        // Timer data is read only in this case, so the stream must carry it exactly when current
        // is below max or later reads would shift.
        if (currentStamina < maxStamina)
        {
            timer.ReadFromNet(reader);
            TimerManager.SetNoBuildingTimer(timer, "");
        }
        if (ViewUserInfoLogic.instance != null)
        {
            ViewUserInfoLogic.instance.RefreshDataBind("progressBar_strength");
            ViewUserInfoLogic.instance.RefreshDataBind("num_progressBar_strength");
            ViewUserInfoLogic.instance.RefreshDataBind("recoverExplain_strength");
        }
      
    }


}
