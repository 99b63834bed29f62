/*
 * Layout element that, at play time, instantiates a skill tree prefab as its child, registers it
 * in ViewHeroSkillLogic.skillTreeMapper under the prefab name, then sizes and positions itself
 * around it. Start runs Initialize and the base Start only while playing. The layout overrides are
 * empty, so child placement comes only from Initialize.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;
using Talritec.UI;

public class ViewHeroSkillList : LayoutGroup
{
    [SerializeField]
    public GameObject skillTreePrefab;
    [SerializeField]
    public string skillTreeName;
    // 技能树组件大小，组件大小不是技能树大小
    [SerializeField]
    public Vector2 skillTreeSize;

    // 技能和科技树逻辑
    [HideInInspector]
    public ViewTechOrSkillTreeLogic skillTree;

    override protected void Start()
    {
        if (Application.isPlaying)
        {
            Initialize();
            base.Start();
        }
    }

    void Update()
    {
    }

    void Initialize()
    {
        if (skillTreePrefab == null)
        {
            // When no prefab is assigned, it is loaded from the UIView resource folder by
            // skillTreeName.
            skillTreePrefab = AResource.Load<GameObject>("default/Game/Prefabs/UIView/" + this.skillTreeName);
        }

        // 需要把位置调整一下
        GameObject go = GameObject.Instantiate(skillTreePrefab) as GameObject;
        go.name = skillTreePrefab.name;
        go.transform.SetParent(gameObject.transform);
        // Registered under the prefab name; Dictionary.Add throws if that name is already present
        // before ViewHeroSkillLogic.Destroy clears the mapper.
        ViewHeroSkillLogic.skillTreeMapper.Add(go.name, go.GetComponent<ViewTechOrSkillTreeLogic>());

        (go.transform.GetComponent<RectTransform>()).anchoredPosition = new Vector2(skillTreeSize.x / 2, -skillTreeSize.y / 2);
        // Scale is reset after reparenting.
        go.transform.localScale = Vector3.one;

        RecalculateSize();
        GoBegin();
    }

    /// <summary>
    /// 技能和科技开始为从上往下走，滑动到内容下方，暂时不考虑只有一排或者横排内容超出屏幕怎么玩
    /// </summary>
    private void RecalculateSize()
    {
        // Height is the larger of the tree height and the parent viewport height; a 1200 tree in
        // an 800 viewport gives 1200, and a 600 tree gives 800. Width is unchanged.
        float itemHeight = this.skillTreeSize.y;
        RectTransform rectTransform = transform.parent.GetComponent<RectTransform>();
        if (itemHeight < rectTransform.sizeDelta.y)
        {
            itemHeight = rectTransform.sizeDelta.y;
        }

        // 重测大小
        this.rectTransform.sizeDelta = new Vector2(this.rectTransform.sizeDelta.x, itemHeight);
    }

    private void GoBegin()
    {
        RectTransform contentRT = transform.GetComponent<RectTransform>();

        // Offsets the content by half the height difference; with an 800 viewport and 1200
        // content, y = (800 - 1200) / 2 = -200, and equal heights give 0.
        float viewpos = (transform.parent.GetComponent<RectTransform>().sizeDelta.y - contentRT.sizeDelta.y) / 2;
        Vector3 destPos = new Vector3(contentRT.localPosition.x, viewpos, contentRT.localPosition.z);
        (transform.GetComponent<RectTransform>()).localPosition = destPos;
    }

    public override void CalculateLayoutInputVertical()
    {

    }

    public override void SetLayoutHorizontal()
    {

    }

    public override void SetLayoutVertical()
    {

    }
}
