/*
 * Holds one equipment buff's id and effect, set by the constructor or read as two String16 fields.
 */
using Framework;

public class EquipmentBuff
{
	public string id;

	public string effect;

	public EquipmentBuff()
	{
	}

	public EquipmentBuff(string id, string effect)
	{
		this.id = id;
		this.effect = effect;
	}

	public virtual void ReadFromNet(NetStream reader)
	{
		this.id = reader.ReadString16();
		this.effect = reader.ReadString16();
	}
}
