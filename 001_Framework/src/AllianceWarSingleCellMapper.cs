/*
 * Overrides two data-bind keys of the alliance war cell. The aggregation time panel is always
 * hidden. The march time panel shows only when the player's team is not defending. Every other key
 * goes to the base mapper.
 */
using System.Collections.Generic;
using Framework;

/// <summary>
/// 联盟战争列表里的单人进攻（PVP）格子：没有集结，只有行军时间
/// </summary>
public class AllianceWarSingleCellMapper : AllianceWarCellMapper
{
    public override IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "panel_aggregationTime":
                dataBind.gameObject.SetActive(false);
                return Done();
            case "panel_marchTime":
                dataBind.gameObject.SetActive(!battleInfo.IsSelfTeamDefense());
                return Done();
        }
        return base.Bind(dataBind);
    }

    IEnumerator<float> Done()
    {
        yield break;
    }
}
