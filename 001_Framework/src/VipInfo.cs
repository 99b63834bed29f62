using Framework;

public class VipInfo {
    public byte level;
    public int exp;
    public BuildingTimer time = new BuildingTimer();
    public byte state;
    public virtual void ReadFromNet(NetStream reader){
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
}
