/// <summary>
/// Buff.buffdatatype: how a buff's value reads (0, the default, is a percentage).
/// </summary>
public enum eBuffdatatype
{
    //a plain value (an unlock time, a tech id ...), shown as it is
    WAVE = 1
}
