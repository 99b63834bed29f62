/*
 * Maps an Int32 sign-in key to a string, filled one pair at a time.
 */
using System.Collections.Generic;
using Framework;

public class SignInRewardInfo
{
	public int checkCount;

	public int isChecked;

	public Dictionary<int, string> checkMapper = new Dictionary<int, string>();

	/// <summary>
	/// Reads one Int32 key and String16 value per call and stores them, replacing any existing
	/// value for that key.
	/// </summary>
	public virtual void ReadFromNet(NetStream reader)
	{
		int key = (int)reader.ReadInt32();
		string value = reader.ReadString16();
		if (this.checkMapper.ContainsKey(key))
		{
			this.checkMapper[key] = value;
		}
		else
		{
			this.checkMapper.Add(key, value);
		}
	}
}
