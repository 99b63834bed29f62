/*
 * Parses an exchange activity from a NetStream into the flat activityCellList. The list holds one
 * description cell followed by a count-prefixed run of exchange events. Each event in turn carries
 * count-prefixed reward and part lists. Reads are strictly sequential, so field order must match
 * the stream exactly.
 */
using Framework;
using System.Collections.Generic;

/// <summary>
/// CS_ActivityEvent.proto:ExchangeActvtInfo 
/// </summary>
public class ExchangeActvtInfo : ActivityDetailInfo
{
    public override void ReadFromNet(NetStream reader)
    {
        // Clearing first makes a second read replace the cells rather than append to them.
        activityCellList.Clear();
        ACDesc info = new ACDesc();
        info.cellType = ActivityCellType.ACDesc;
        info.ReadFromNet(reader);
        activityCellList.Add(info);
        // This count follows the description's own fields; for example, 2 produces two ACExchange
        // cells after the ACDesc cell.
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            var exchangeEvent = new ExchangeEvent();
            exchangeEvent.cellType = ActivityCellType.ACExchange;
            exchangeEvent.ReadFromNet(reader);
            activityCellList.Add(exchangeEvent);
        }
    }

    public class ExchangeEvent : ActivityCell
    {
        public int id;
        public List<ExchangeReward> rewards = new List<ExchangeReward>();
        public List<ExchangePart> parts = new List<ExchangePart>();
        public override void ReadFromNet(NetStream reader)
        {
            id = reader.ReadInt32();
            // A zero id ends the event with nothing more read, so the stream must carry no reward
            // or part data for it. The new event's lists stay empty.
            if (id == 0)
            {
                return;
            }

            rewards.Clear();
            parts.Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var reward = new ExchangeReward();
                reward.ReadFromNet(reader);
                rewards.Add(reward);
            }

            int size = reader.ReadInt32();
            for (int i = 0; i < size; i++)
            {
                var part = new ExchangePart();
                part.ReadFromNet(reader);
                parts.Add(part);
            }
        }
    }

    /// <summary>
    /// Reward and part entries share one layout: two strings read with ReadString16, then an int32
    /// count.
    /// </summary>
    public class ExchangeReward
    {
        public string type;
        public string id;
        public int count;

        public void ReadFromNet(NetStream reader)
        {
            type = reader.ReadString16();
            id = reader.ReadString16();
            count = reader.ReadInt32();
        }
    }

    public class ExchangePart
    {
        public string type;
        public string id;
        public int count;

        public void ReadFromNet(NetStream reader)
        {
            type = reader.ReadString16();
            id = reader.ReadString16();
            count = reader.ReadInt32();
        }
    } 
}
