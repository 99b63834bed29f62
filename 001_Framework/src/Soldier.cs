using Framework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The parts of a soldier cell that SoldierHelper.FillSoldier fills from a troop: icon, name, type, quality, range, level and count.
/// </summary>
public class Soldier
{
    public GameObject panel;
    public MyImage icon;
    public Text name;
    public MyImage attackType;
    public MyImage armyType;
    public MyImage quality;
    public MyImage attackRange;
    public GameObject level;
    public Text count;
}
