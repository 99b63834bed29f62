/*
 * Serializable DataBase record for a task: mainID is a string while branchID, designid and stage
 * are integers; conditions, opened tasks and rewards are raw string lists, and jumpto and guideId
 * are single strings.
 */
using System.Collections.Generic;
[System.Serializable]
public class Task2 : DataBase
{
      public string mainID;
      public int branchID;
      public int designid;
      public List<string> completeConditon;
      public List<string> openTask;
      public List<string> rewardList;
      public string taskName;
      public string taskDescription;
      public string iconId;
      public int stage;
      public string jumpto;
      public List<string> itemReward;
      public List<string> armyReward;
      public string guideId;
}
