/*
 * Sends blacklist add and cancel requests over the game socket and handles the cancel reply;
 * currentUserId must be set before CancelShield is called. The reply byte lands in
 * cancelShieldResult, and the event for the same call refreshes the blacklist adapter only when
 * that byte equals NoAnyError. BlackListMapper parses one blacklist entry.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;

public class ViewShieldindUsersLogic : UIViewDataBind
{
   public static long currentUserId = 0;
   private static int cancelShieldResult = (int)ErrorCode.NoAnyError;
    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
        switch (dataBind.key)
        {
            case "ListView":
                break;
            case "Panel_goldbtn":
                break;
        }
        yield break;
    }
    public static void CancelShield()
	{
		ANetManager.SocketGameSend(
			(Framework.NetStream writer)=>
			{
				writer.WriteInt32((int)(Call.BLACK_SHIELD_CANCEL));
				writer.WriteInt64(currentUserId);
			}
			,()=>{
				ADebug.Log("Cancel BlackList message has been send");
			}
		);
	}
	[NetAttribute(0,0, Call.BLACK_SHIELD_CANCEL)]
    public static void CancelShieldHandler(NetStream reader)
	{
		// Kept static so CancelShieldEvent can read it; it starts as NoAnyError, so an event with
		// no stored reply still refreshes.
		cancelShieldResult = reader.ReadByte();
	}
	[NetAttribute(0,1, Call.BLACK_SHIELD_CANCEL)]
	public static void CancelShieldEvent()
	{
		if(cancelShieldResult == (int)ErrorCode.NoAnyError)
		{
			ViewBlackListAdapter.instance.Refresh();
		}
	}
	
	public static void AddUserToBlackList(long id)
	{
		ANetManager.SocketGameSend(
			(Framework.NetStream writer)=>
			{
				writer.WriteInt32((int)(Call.BLACK_SHIELD_ADD));
				writer.WriteInt64(id);
			}
			,()=>{
				ADebug.Log("Add BlackList message has been send");
			}
		);
	}
}
public class BlackListMapper
{
	public long id;
	public byte iconId;
	public byte iconType;
	public string iconName;
	public string name;
	public long unionId;
    public string unionName;

	/// <summary>
	/// Fields must be read in exactly this order: the icon is a byte for type 0, a name for type 1
	/// and nothing otherwise, and unionName is read only for a nonzero unionId.
	/// </summary>
	public void ReadFromNet(Framework.NetStream reader)
	{
		id = reader.ReadInt64();
		name = reader.ReadString16();
		iconType = reader.ReadByte();
		if(iconType == 0)
		{
			iconId = reader.ReadByte();
		}
		else if(iconType == 1)
		{
			iconName = reader.ReadString16();
		}
		unionId = reader.ReadInt64();
		if(unionId != 0) unionName = reader.ReadString16();
	}
}
