/*
 * Runs three kinds of city-scene reward events, bubbles over soldiers, a box and timed planes,
 * driven by the static EventsMap of event type to active count. Start and the CheckStartState
 * overloads act only while the scene manager reports being in the city; they route each type to
 * its check method. Bubbles and planes load prefabs and build index-keyed maps on first use, and
 * Update counts down per-point timers to spawn planes. Clicking a bubble or plane sends a reward
 * request, and the two network handlers for that message store the reply in static fields and then
 * apply it.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine.UI;

public class ASceneEventManager : MonoBehaviour
{
    public const string BUBBLE_CONST = "event.bubble";
    public const string CASE_CONST = "event.case";
    public const string AIRCRAFT_CONST = "event.aircraft";
    /// <summary>
    /// Keyed by plane point name: the point's children indexed from 0, used as spawn parents.
    /// </summary>
    Dictionary<string, Dictionary<int, Transform>> bornPointsMap = new Dictionary<string, Dictionary<int, Transform>>();
    /// <summary>
    /// Seconds left before the next plane spawns at each named point.
    /// </summary>
    Dictionary<string, float> intervalMap = new Dictionary<string, float>();
    Dictionary<string, GameObject> prefabsMap = new Dictionary<string, GameObject>();
    /// <summary>
    /// The plane currently alive per point name, destroyed when the next one spawns there.
    /// </summary>
    Dictionary<string, GameObject> LastPlane = new Dictionary<string, GameObject>();

    float minInterval = 20f;
    float maxInterval = 60f;
    float aniSpeed = 1;

    /// <summary>
    /// Soldier children indexed from 0; a bubble's key in bubblesMap is the index of the soldier it
    /// sits on.
    /// </summary>
    public Dictionary<int, Transform> soldiersMap = new Dictionary<int, Transform>();
    public Dictionary<int, Transform> bubblesMap = new Dictionary<int, Transform>();

    /// <summary>
    /// eventType,count 活动事件类型和开启数量
    /// </summary>
    public static Dictionary<string, int> EventsMap = new Dictionary<string, int>();

    /// <summary>
    /// Set in Start and used by the static reply handler to reach the bubbles.
    /// </summary>
    public static ASceneEventManager instance;
    public Transform[] planesPoints;

    bool eventPlaneStarted = false;
    bool eventBubbleStarted = false;

    /// <summary>
    /// Number of random picks in the current GetNewBubbleIndex search; CreateBubble resets it
    /// before each search.
    /// </summary>
    int dgCount = 0;
    GameObject bubblePrefab;

    public static void Clear()
    {
        EventsMap.Clear();
    }

    public void CheckStartState()
    {
        if (ASceneManager.Instance.isInCity)
        {
            CheckCaseState();
            CheckPlaneState();
            CheckBubbleState();
        }
    }

    public void CheckStartState(string type)
    {
        if (ASceneManager.Instance.isInCity)
        {
            switch (type)
            {
                case BUBBLE_CONST:
                    CheckBubbleState();
                    break;
                case CASE_CONST:
                    CheckCaseState();
                    break;
                case AIRCRAFT_CONST:
                    CheckPlaneState();
                    break;
            }
        }
    }

    /// <summary>
    /// A positive case count asks the city map for a new box; zero or less removes the last one.
    /// </summary>
    public void CheckCaseState()
    {
        if (EventsMap.ContainsKey(CASE_CONST))
        {
            if (EventsMap[CASE_CONST] > 0)
            {
                CityMapManager.instance.CreateNewBox(false);
            }
            else
            {
                CityMapManager.instance.DeleteLastBox();
            }
        }
    }

    /// <summary>
    /// RefreshBubble reads EventsMap[BUBBLE_CONST] without a key check, so it must only run after
    /// the ContainsKey test here.
    /// </summary>
    public void CheckBubbleState()
    {
        if (EventsMap.ContainsKey(BUBBLE_CONST))
        {
            if (!eventBubbleStarted)
            {
                InitBubbleEvents();
            }
            else
            {
                RefreshBubble();
            }
        }
    }

    /// <summary>
    /// Plane setup runs once; later calls do nothing while eventPlaneStarted is true.
    /// </summary>
    public void CheckPlaneState()
    {
        if (EventsMap.ContainsKey(AIRCRAFT_CONST))
        {
            if (!eventPlaneStarted)
            {
                InitPlaneEvents();
            }
        }
    }

    void Start()
    {
        instance = this;
        CheckStartState();
    }

    /// <summary>
    /// bubble
    /// </summary>
    public void InitBubbleEvents()
    {
        bubblePrefab = AResource.Load<GameObject>("default/Game/Prefabs/UIView/EventRewards");

        GameObject soldiersGo = AResource.Load<GameObject>("default/Game/Prefabs/Building/zs_soldier");
        if (soldiersGo != null)
        {
            GameObject soldiers = Instantiate(soldiersGo);
            soldiers.transform.SetParent(transform);
            soldiers.transform.localPosition = new Vector3(0, 0, 0);
            soldiers.transform.localScale = new Vector3(1, 1, 1);
            soldiersMap.Clear();
            for (int i = 0; i < soldiers.transform.childCount; i++)
            {
                // Child order sets the indices that bubbles and reward requests use.
                soldiersMap[i] = soldiers.transform.GetChild(i);
            }
        }

        eventBubbleStarted = true;

        RefreshBubble();
    }

    public void RefreshBubble()
    {
        // Growth adds at most four bubbles per call, since a runs 0 to 3; a failed CreateBubble
        // adds none, so the cap also ends the loop when no soldier slot is found.
        if (bubblesMap.Count < EventsMap[BUBBLE_CONST])
        {
            int a = 0;
            while (bubblesMap.Count < EventsMap[BUBBLE_CONST] && a <= 3)
            {
                CreateBubble();
                a++;
            }
        }
        else if (bubblesMap.Count > EventsMap[BUBBLE_CONST])
        {
            // Shrinking clears every bubble and rebuilds up to the wanted count at new random
            // soldiers rather than removing the extras.
            DeleteBubbles();
            for (int i = 0; i < EventsMap[BUBBLE_CONST]; i++)
            {
                CreateBubble();
            }
        }
    }

    public void CreateBubble()
    {
        // The bubble is created before a slot is chosen and destroyed again if none is found.
        GameObject bubble = Instantiate(bubblePrefab);
        dgCount = 0;
        int newIndex = GetNewBubbleIndex();

        if (newIndex < 0)
        {
            Destroy(bubble);
            return;
        }

        // The bubble is a child of its soldier, and FollowTarget is also pointed at that soldier.
        bubble.transform.SetParent(soldiersMap[newIndex]);
        FollowTarget ft = bubble.GetComponent<FollowTarget>();
        ft.target = soldiersMap[newIndex];

        bubblesMap[newIndex] = bubble.transform;

        // newIndex is captured, so each button reports its own soldier index, which the reply
        // later passes to DeleteBubble.
        bubble.GetComponentInChildren<Button>().onClick.AddListener(delegate
        {
            SendGetEventsReward(BUBBLE_CONST, newIndex);
        });
    }

    /// <summary>
    /// Tries random soldier indices until one has no bubble, giving up with -1 after 20 picks. With
    /// 5 soldiers and 4 taken, each pick hits the free one 1 time in 5, so all 20 picks can miss
    /// and no bubble is made.
    /// </summary>
    int GetNewBubbleIndex()
    {
        dgCount++;
        if (dgCount > 20)
        {
            return -1;
        }
        int newIndex = UnityEngine.Random.Range(0, soldiersMap.Count);
        if (bubblesMap.ContainsKey(newIndex))
        {
            return GetNewBubbleIndex();
        }
        else
        {
            return newIndex;
        }
    }

    public void DeleteBubbles()
    {
        foreach (Transform bubble in bubblesMap.Values)
        {
            Destroy(bubble.gameObject);
        }
        bubblesMap.Clear();
    }

    public void DeleteBubble(int index)
    {
        // The key is removed even when its transform is already gone, so the slot is free for
        // later bubbles.
        if (bubblesMap.ContainsKey(index) && bubblesMap[index] != null)
            Destroy(bubblesMap[index].gameObject);
        bubblesMap.Remove(index);
    }

    public void InitPlaneEvents()
    {
        // With the defaults of 20 and 60 the check passes and they stay; only a minimum under 5 or
        // a max below the min is replaced by 10 to 40.
        if (minInterval < 5 || maxInterval < minInterval)
        {
            minInterval = 10;
            maxInterval = 40;
        }

        bornPointsMap.Clear();
        intervalMap.Clear();
        prefabsMap.Clear();

        for (int i = 0; i < planesPoints.Length; i++)
        {
            if (planesPoints[i] != null)
            {
                LoadPoints(planesPoints[i]);
                LoadPrefabs(planesPoints[i].name);
                // Each point starts with its own random delay, so planes at different points spawn
                // at different times.
                intervalMap[planesPoints[i].name] = UnityEngine.Random.Range(minInterval, maxInterval);
            }
        }
        eventPlaneStarted = true;
    }

    void LoadPoints(Transform transform)
    {
        Dictionary<int, Transform> temp = new Dictionary<int, Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            temp[i] = transform.GetChild(i);
        }
        // Keys are point names, so two points with the same name share one entry and the later one
        // wins.
        bornPointsMap[transform.name] = temp;
    }

    void LoadPrefabs(string name)
    {
        // The plane prefab path is built from the point's name; a failed load leaves no prefab
        // entry, and PlaneBorn then skips that point.
        GameObject gameObject = AResource.Load<GameObject>("default/Game/Prefabs/Building/zs_" + name);
        if (gameObject != null)
        {
            prefabsMap[name] = gameObject;
        }
    }

    void PlaneBorn(string planeName)
    {
        if (LastPlane.ContainsKey(planeName) && LastPlane[planeName] != null)
        {
            Destroy(LastPlane[planeName]);
        }
        if (prefabsMap.ContainsKey(planeName) && prefabsMap[planeName] != null && bornPointsMap.ContainsKey(planeName))
        {
            GameObject gameObject = Instantiate(prefabsMap[planeName]);
            // The prefab must carry both an Animator and a Button.
            gameObject.GetComponent<Animator>().speed = aniSpeed;
            gameObject.GetComponent<Button>().onClick.AddListener(delegate
            {
                for (int i = 0; i < planesPoints.Length; i++)
                {
                    // The request parameter is the 1-based position of the first point with this
                    // name: a match at planesPoints[2] sends 3.
                    if (planeName == planesPoints[i].name)
                    {
                        SendGetEventsReward(AIRCRAFT_CONST, i + 1);                        
                        return;
                    }
                }
            });

            LastPlane[planeName] = gameObject;

            Dictionary<int, Transform> temp = bornPointsMap[planeName];
            if (temp.Count > 0)
            {
                // The plane is parented to a random child of the point; with no children it stays
                // at the scene root.
                gameObject.transform.SetParent(temp[UnityEngine.Random.Range(0, temp.Count)]);
            }
        }
    }

    /// <summary>
    /// 领取活动事件奖励
    /// </summary>
    public static void SendGetEventsReward(string type,int param)
    {

        ANetManager.SocketGameSend((writer) =>
        {
            // The same value appears as the message number in both NetAttribute handlers below.
            writer.WriteInt32(189);
            writer.WriteString16(type);
            writer.WriteInt32(param);

        }, () =>
        {
            ADebug.Log("发送领取随机事件奖励的请求！！！！！！！！！！！！！！！！!");
        }
        );
    }

    /// <summary>
    /// Reply fields shared between the two handlers: the read handler fills them and the event
    /// handler then uses them, so they hold only the latest reply.
    /// </summary>
    static byte result;
    static string type;
    static int parm;

    [NetAttribute(0, 0, 189)]
    public static void OnGetEventsRewardReceived(NetStream reader)
    {
        result = reader.ReadByte();
        type = reader.ReadString16();
        parm = reader.ReadInt32();
    }

    [NetAttribute(0, 1, 189)]
    public static void OnGetEventsRewardReceivedEvent()
    {
        ADebug.Log("收到领取随机事件奖励的回复了！！！！！！！！！！！！！！！！");
        // Only a result of 0 changes the scene; an aircraft reply takes no action, so that plane
        // stays until the next spawn at its point replaces it.
        if (result == 0)
        {
            switch (type)
            {
                case BUBBLE_CONST:
                    if (instance != null)
                    {
                        instance.DeleteBubble(parm);
                    }
                    break;
                case CASE_CONST:
                    if (CityMapManager.instance != null)
                    {
                        CityMapManager.instance.DeleteLastBox();
                    }
                    break;
                case AIRCRAFT_CONST:
                    break;
            }
        }      
    }

    public void ShowMoney(int count)
    {
        ADebug.Log(string.Format("飞了{0}个金币！！！！！！！！！！！！！！！！！",count));
        if (AUIManager.instance != null && AUIManager.instance.uiCamera != null)
        {
            for (int i = 0; i < count; i++)
            {
                // Each coin starts at the screen center in UI-camera world space, shifted up to
                // 200 units on x and y, with a random speed of 0.2 to 0.5 and a distance of 1 to
                // 400.
                Vector3 pos = AUIManager.instance.uiCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 0));
                Vector3 offset = new Vector3(pos.x + UnityEngine.Random.Range(-200f, 200f), pos.y + UnityEngine.Random.Range(-200f, 200f), pos.z);
                float speed = UnityEngine.Random.Range(0.2f, 0.5f);
                float dis = UnityEngine.Random.Range(1f, 400f);

                AUIManager.CreateDooberForAcquire(ADataAtlasManager.GetDataWithTypeById<Iconlist>("gold")
                    , ZaldeVexConst.AcquireType.Gold, offset, 0, true, true, 0, "doober", speed, dis, 0.3f, 0.8f);
            }
        }
        
        // The +count text starts one second later, and it is scheduled even when no coins were
        // drawn.
        DOTween.Sequence().AppendInterval(1).AppendCallback(delegate 
        {
            FlyMoneyText(count);
        });
    }

    public void FlyMoneyText(int count)
    {
        // The text appears 80 units below the HUD gold element, in a gold colour of 249, 181, 0.
        AUIManager.FlyText(ViewHUDLogic.Instance.GetDataBind("gold_num_HUD").transform.position + new Vector3(0, -80, 0)
            , "+" + count, new Color(249f / 255f, 181f / 255f, 0f / 255f, 1)
            , 60, ViewHUDLogic.Instance.GetDataBind("gold_num_HUD").gameObject, 55);
    }

    void Update()
    {
        if (eventPlaneStarted)
        {
            foreach(Transform transform in planesPoints)
            {
                if (transform != null)
                {
                    // The timer drops by the frame's deltaTime until it reaches zero, then a plane
                    // spawns and a fresh 20 to 60 second delay starts; a 25 second delay spawns on
                    // the first frame after about 25 seconds have passed.
                    if (intervalMap[transform.name] <= 0)
                    {
                        PlaneBorn(transform.name);
                        intervalMap[transform.name] = UnityEngine.Random.Range(minInterval, maxInterval);
                    }
                    else
                    {
                        intervalMap[transform.name] = intervalMap[transform.name] - Time.deltaTime;
                    }
                }
            }
        }
    }
}
