/*
 * Holds the player's game settings and fills them from a server NetStream in a fixed order: sound
 * effect, music, language, building-name flag, then a counted list of notification strings. After
 * reading, it applies the building-name flag and, if the client language differs, pushes the
 * client language back to the server.
 */
using Framework;
using System.Collections.Generic;

public class GameSetting
{
    public int soundeffect = 1;

    public int music = 1;

    public string language;

    public int displayBuildName = 1;

    public List<string> notificationSwitches = new List<string>();

    public void ReadFormNet(NetStream reader)
    {
        this.soundeffect = reader.ReadInt32();
        this.music = reader.ReadInt32();
        this.language = reader.ReadString16();
        this.displayBuildName = reader.ReadInt32();
        this.notificationSwitches.Clear();
        // This count bounds the loop, so a zero or negative count leaves the list empty after the
        // Clear above.
        int num = reader.ReadInt32();
        for (int i = 0; i < num; i++)
        {
            string item = reader.ReadString16();
            this.notificationSwitches.Add(item);
        }
        ButtonBuilding.SetAllBuildingName(ANetModulesDataAtlas.gameSetting.displayBuildName == 1);
        if (this.language != Singleton<ALocalizeManager>.Instance.CurrentLanguage.ToString())
        {
            ANetModulesDataAtlas.gameSetting.language = Singleton<ALocalizeManager>.Instance.CurrentLanguage.ToString();
            ViewGameSettingLogic.SendGameSettingToServer();
        }
    }
}
