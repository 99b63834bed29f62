/*
 * Each class here is one kind of activity cell, and its ReadFromNet override fills that cell's
 * public fields from a NetStream. The reads are positional: strings come from ReadString16, and
 * numbers and reward states come from ReadInt32, in a fixed order. If one read is added, removed
 * or reordered, every later field in the cell and in the stream is misaligned. Reward and activity
 * states arrive as raw int32 values and are cast to RewardState.
 */
using Framework;

public class ACMyRewardRace : ActivityCell
{
    public string goalDesc;
    public string goal;
    public string reward;
    public RewardState rewardState;
    public int index;

    /// <summary>
    /// The read order is goal description, goal, reward, then the state. The index field is not
    /// part of the data read here.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        goalDesc = reader.ReadString16();
        goal = reader.ReadString16();
        reward = reader.ReadString16();
        int tempInt = reader.ReadInt32();
        // The cast does not check the value, so an int32 that matches no RewardState member is
        // still stored.
        rewardState = (RewardState)tempInt;
    }
}

public class ACScoreType : ActivityCell
{
    public string desc1;
    public string score1;

    public override void ReadFromNet(NetStream reader)
    {
        desc1 = reader.ReadString16();
        score1 = reader.ReadString16();
    }
}

public class ACRankReward : ActivityCell
{
    public string reward;
    public string rankDesc;

    /// <summary>
    /// The stream carries the rank description before the reward, which is the reverse of the field
    /// declaration order.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        rankDesc = reader.ReadString16();
        reward = reader.ReadString16();
    }
}

public class ACTitle : ActivityCell
{
    public string title;
    public string desc;

    public override void ReadFromNet(NetStream reader)
    {
        title = reader.ReadString16();
        desc = reader.ReadString16();
    }
}

public class ACMyRewardRush : ActivityCell
{
    public string desc;
    public RewardState rewardState;
    public int processAll;
    public int processCur;
    public string reward;
    public int index;

    /// <summary>
    /// After desc and rewardState, the two progress counters arrive as total (processAll) and then
    /// current (processCur), followed by the reward string. The index field is not read.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        desc = reader.ReadString16();
        rewardState = (RewardState)reader.ReadInt32(); // 因为读取byte会出现错误，所以转为int32
        processAll = reader.ReadInt32();
        processCur = reader.ReadInt32();
        reward = reader.ReadString16();
    }
}

public class ACDesc : ActivityCell
{
    public string desc;

    public override void ReadFromNet(NetStream reader)
    {
        desc = reader.ReadString16();
    }
}

public class ACUnionScore : ActivityCell
{
    public int myScore;
    public int myRank;
    public int score;

    /// <summary>
    /// All three values are int32 reads in the order myScore, myRank, score.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        myScore = reader.ReadInt32();
        myRank = reader.ReadInt32();
        score = reader.ReadInt32();
    }
}

public class ACGroupBuy : ActivityCell
{
    public int index;
    public string icon;
    public string title;
    public string desc1;
    public string desc2;
    public string rewards;
    public int buyNum;
    public int flag;
    public string itemId;
    public string discountInfo;

    /// <summary>
    /// Nine fields are read in sequence, and the two ints (buyNum, flag) sit between the rewards
    /// string and itemId. The index field is not read from the stream.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        icon = reader.ReadString16();
        title = reader.ReadString16();
        desc1 = reader.ReadString16();
        desc2 = reader.ReadString16();
        rewards = reader.ReadString16();
        buyNum = reader.ReadInt32();
        flag = reader.ReadInt32();
        itemId = reader.ReadString16();
        discountInfo = reader.ReadString16();
    }
}

public class ACCumulate : ActivityCell
{
    public string icon;
    public string desc1;
    public string score;
    public string desc2;
    public string desc3;

    public override void ReadFromNet(NetStream reader)
    {
        icon = reader.ReadString16();
        desc1 = reader.ReadString16();
        score = reader.ReadString16();
        desc2 = reader.ReadString16();
        desc3 = reader.ReadString16();
    }
}

public class ACOccupyWorldCell : ActivityCell
{
    public string title;
    public string desc1;
    public string rewards1;
    public string rewards2;
    public RewardState rewardState;
    public string desc2;
    public string desc3;
    public int index; //下标

    /// <summary>
    /// rewardState sits in the middle of the layout, after both reward strings and before desc2 and
    /// desc3. Index is not read here.
    /// </summary>
    public override void ReadFromNet(NetStream reader)
    {
        title = reader.ReadString16();
        desc1 = reader.ReadString16();
        rewards1 = reader.ReadString16();
        rewards2 = reader.ReadString16();
        rewardState = (RewardState)reader.ReadInt32(); // 因为读取byte会出现错误，所以转为int32
        desc2 = reader.ReadString16();
        desc3 = reader.ReadString16();
    }
}
