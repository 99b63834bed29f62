/*
 * A speed sample at a time, with the speed sent as a string.
 */
using Framework;

public class SpeedNode
{
	public long time;

	public float speed;

	public float gridDistance;

	public virtual void ReadFromNet(NetStream reader)
	{
		this.time = reader.ReadInt64();
		// The invariant culture makes "1.5" parse as 1.5 whatever the device locale.
		this.speed = float.Parse(reader.ReadString16(), System.Globalization.CultureInfo.InvariantCulture);
	}
}
