/*
 * Starts with an int32 open flag. A nonzero flag is followed by the activity id, description,
 * state and button state. A zero flag ends the read, sets state to prepare and btnState to 2, and
 * leaves activityId and desc at their previous values.
 */
using Framework;

public class RebelExtraInfo
{
    public int activityId;
    public string desc;
    public ActivityState state;
    public int btnState;
    public virtual void ReadFromNet(NetStream reader)
    {
        int isOpen = reader.ReadInt32();
        if (isOpen != 0)
        {
            activityId = reader.ReadInt32();
            desc = reader.ReadString16();
            state = (ActivityState)reader.ReadInt32();
            btnState = reader.ReadInt32();
        }
        else
        {
            state = ActivityState.prepare;
            btnState = 2;
        }
    }
}
