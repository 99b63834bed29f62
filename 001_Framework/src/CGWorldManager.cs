/*
 * Builds the CG world map after a two-second delay: for every CGWorldMap entry in the data atlas
 * it instantiates the castle prefab loaded in Awake, parents it to the friendly or enemy panel,
 * places it at the entry's position and shows its level marker. Only after all castles exist does
 * it add an Animator, driven by animatorController, to its own object, which PlayWorldWarCG then
 * uses through the static instance. CGStrongLightManager destroys this object when leaving the CG
 * for the world map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Framework;

public class CGWorldManager : MonoBehaviour
{

    /// <summary> 相机摆放容器 </summary>
    [HideInInspector]
    public Transform cameraContainer;

    public Camera cgCamera;

    /// <summary> 城池预设 </summary>
    [HideInInspector]
    GameObject castlePrefab;

    /// <summary> 记录了城池数据的变量 </summary>
    [HideInInspector]
    public static Dictionary<string, CGWorldCastle> cgWorldCastleMapper = new Dictionary<string, CGWorldCastle>();

    /// <summary>
    /// 攻打旗帜的动画机基础prefab
    /// </summary>
    public RuntimeAnimatorController animatorController;

    [SerializeField]
    public Transform panelMine;

    [SerializeField]
    public Transform panelEnemy;

    public AudioSource warBGMAudio;

    /// <summary>
    /// 城池被摧毁的动画机
    /// </summary>
    Animator worldWarCGNode;


    public static CGWorldManager instance;
    void Awake()
    {
        //初始化单例
        instance = this;
        //加载预设
        castlePrefab = Framework.AResource.Load<GameObject>("default/Game/Tiled2Unity/Prefabs/CGCastle");

        //初始化
        StartCoroutine(Initialize());
    }

    /// <summary>
    /// 记录当前的世界地图的布局情况
    /// </summary>
    IEnumerator Initialize()
    {
        // 等待两秒持续过场,不播放动画的情况下，照样延迟两秒
        yield return new WaitForSeconds(2);

        // 创建所有预设,创建预设就会实例化自己的代码逻辑,所以这里不能用粗颈项的方式统一加载预设
        foreach (var item in ADataAtlasManager.GetDataWithType<CGWorldMap>())
        {
            //找到城池的数据
            CGWorldMap worldMap = item.Value;

            //城池的类型
            CGCastleType castleType = (CGCastleType)worldMap.type;

            //实例化城池的预设
            GameObject castleGo = Instantiate(castlePrefab);

            //激活代码逻辑
            WorldObjectCommonEventLogic commonEventLogic = castleGo.GetComponent<WorldObjectCommonEventLogic>();

            //城池资源设置名字  分类 ,过多情况会找不到
            castleGo.name = worldMap.prefabName;

            //城池的trannsform节点
            Transform castleTransform = castleGo.transform;

            // mine goes to panelMine with the green base, enemy to panelEnemy with the red base,
            // alliance to panelMine with neither; any other type is left unparented with the
            // prefab's defaults.
            if (castleType == CGCastleType.mine)
            {
                castleTransform.SetParent(panelMine);
                commonEventLogic.GetDataBind("greenBottom").gameObject.SetActive(true);
                commonEventLogic.GetDataBind("redBottom").gameObject.SetActive(false);
            }
            else if (castleType == CGCastleType.enemy)
            {
                castleTransform.SetParent(panelEnemy);

                commonEventLogic.GetDataBind("redBottom").gameObject.SetActive(true);
                commonEventLogic.GetDataBind("greenBottom").gameObject.SetActive(false);
            }
            else if (castleType == CGCastleType.alliance)
            {
                castleTransform.SetParent(panelMine);

                commonEventLogic.GetDataBind("redBottom").gameObject.SetActive(false);
                commonEventLogic.GetDataBind("greenBottom").gameObject.SetActive(false);
            }

            //放在城市地图桌面上
            castleTransform.localPosition = worldMap.pos.ToVector3();
            // Scale and rotation are reset so the castle takes only the panel's transform.
            castleTransform.localScale = Vector3.one;
            castleTransform.localEulerAngles = Vector3.zero;

            //找到等级的节点的索引
            Transform levelBottomRoot = commonEventLogic.GetDataBind("castleLevelRoot").transform;
            //切换对应等级节点的状态
            int levelIndex = 0;
            // Levels up to 5 share child 0; above that the child index is level minus 5, so level
            // 7 shows child 2.
            if (worldMap.level <= 5)
            {
                levelIndex = 0;
            }
            else
            {
                levelIndex = worldMap.level - 5;
            }

            levelBottomRoot.GetChild(levelIndex).SetActive(true);

            // Yielding a plain number resumes the coroutine on the next frame, so one castle is
            // created per frame.
            yield return 2f;
        }

        // PlayWorldWarCG needs this Animator, so it can only be used after the loop has finished.
        worldWarCGNode = this.gameObject.AddComponent<Animator>();
        worldWarCGNode.runtimeAnimatorController = this.animatorController;
    }

    public float debugParam = 5;
    /// <summary>
    /// 播放摧毁城池的CG
    /// </summary>
    /// <param name="onAnimationDone"></param>
    public static void PlayWorldWarCG(string cgAnimationName, System.Action onAnimationDone)
    {
        Animator animator = instance.worldWarCGNode;
        animator.gameObject.SetActive(true);
        animator.enabled = true;
        animator.Play(cgAnimationName, 0, 0);

        // The done-callback component must sit on this manager's own object, since the Animator
        // was added there.
        CGAnimationPlayDone cgAnimationPlayDone = animator.GetComponent<CGAnimationPlayDone>();
        cgAnimationPlayDone.onCGAnimationPlayDone = null;
        cgAnimationPlayDone.onCGAnimationPlayDone = onAnimationDone;
    }
}
