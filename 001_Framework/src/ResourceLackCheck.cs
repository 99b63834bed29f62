/*
 * Instance holder for a building id and four int resource shortfall amounts.
 */
using UnityEngine;
using Framework;


public class ResourceLackCheck
{
   
    public string buildingID = "NULL";
    public int oilNum = 0;
    public int foodNum = 0;
    public int metalNum = 0;
    public int alloyNum = 0;

    public ResourceLackCheck()
    {
    }
}
