/*
 * Keeps the player's VIP level, experience and state from the server's VIP message. ReadFromNet
 * reads the timer only when state is 1. It opens the level-up dialog with the old and new levels
 * when the HUD exists and an already loaded level changes. Two handlers are registered for the
 * same message id: one reads the message into the shared vipInfo, and the other raises the
 * VIP-changed notification.
 */
using Framework;

public class VipInfo {
    public byte level;
    public int exp;
    public BuildingTimer time = new BuildingTimer();
    public byte state;
    public virtual void ReadFromNet(NetStream reader){
        // The previous level is kept to detect a change. A level of 0 means nothing has been
        // loaded yet, as after ClearData, so the first read shows no dialog.
        int tempLevel= level;
        level = ((HighPerformanceNetStream)reader).ReadByte();
        exp = ((HighPerformanceNetStream)reader).ReadInt32();
        state = ((HighPerformanceNetStream)reader).ReadByte();
        if(state == 1){
            time.ReadFromNet(reader);
            ViewVipLogic.AddGameTimer();
        }
        if(ViewHUDLogic.Instance != null && tempLevel != 0 && tempLevel != level){
            ViewViplevelUpShowLogic.leftNum = tempLevel;
            ViewViplevelUpShowLogic.rightNum = level;
            AUIManager.OpenDialog("default/Game/Prefabs/UIView/vip_levelup");
        }
    }
    public void ClearData(){
        level = 0;
        exp = 0;
        state = 0;
    }

    // The push of the VIP state (after the login). The tree names no id; the server stand-in sends the same number.
    public const int SC_VIP_INFO = 10210;

    [Net(1, NetRoleType.Self, SC_VIP_INFO)]
    static void VipInfoHandler(NetStream reader)
    {
        ANetModulesDataAtlas.vipInfo.ReadFromNet(reader);
    }

    [Net(1, NetRoleType.Other, SC_VIP_INFO)]
    static void VipInfoDoEvent(NetStream reader)
    {
        ANotifications.OnVipChanged();
    }
}
