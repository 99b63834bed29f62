/*
 * Shows the skill tree prefab that matches the current building. In play mode, Start loads four
 * tree prefabs, takes the tree id from the building type and stores it in soldierSkillTreeIndex,
 * which the learn dialog's checks read. Initialize then instantiates the chosen prefab as a child,
 * sizes this group and positions it.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewSoldierSkillList : LayoutGroup 
{
	/// <summary>
	/// Holds a 1-based tree id; the prefab arrays are 0-based, hence the "-1" in each lookup.
	/// </summary>
	public static int soldierSkillTreeIndex=-1;
	[SerializeField] public Dialog dialog;
    [SerializeField] public GameObject[] soldierSkillTreePrefab;
	[SerializeField] public Vector2[] soldierSkillTreePrefabSize;

	protected override void Start ()
	{
		// The check keeps the editor, outside play mode, from loading and instantiating prefabs.
		if (Application.isPlaying) {
            //load asset
            for(int i=0;i<4;i++)
            {
              soldierSkillTreePrefab[i] = AResource.Load<GameObject>("default/Game/Prefabs/UIView/soldierSkill_tree" + (i + 1));  
            }
            soldierSkillTreeIndex = SoldierTreeIDGetter();
            Initialize();
			base.Start ();
		}
        
	}

	private void Update()
	{
	}

	private void Initialize()
	{
		GameObject content = GameObject.Instantiate(soldierSkillTreePrefab[soldierSkillTreeIndex-1]);
		content.name = soldierSkillTreePrefab[soldierSkillTreeIndex-1].name;
		content.transform.SetParent (this.gameObject.transform);
		// Offsets the child by half its stored size, right and down. A size of (800, 1200) gives
		// (400, -600).
		content.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(soldierSkillTreePrefabSize[soldierSkillTreeIndex-1].x / 2, - soldierSkillTreePrefabSize[soldierSkillTreeIndex-1].y / 2);
		content.transform.localScale = Vector3.one;

		var t = content.transform.localPosition;
		// SetParent keeps the world position, so local z is reset to 0.
		content.transform.localPosition = new Vector3 (t.x, t.y, 0);

		RecalculateSize ();
		GoBegin ();
	}

	/// <summary>
	/// Sets the height to whichever is larger, the prefab or the parent, and keeps the width.
	/// </summary>
	private void RecalculateSize()
	{
        float currentPrefabSizeY = soldierSkillTreePrefabSize[soldierSkillTreeIndex-1].y;

		RectTransform parentTr = transform.parent.GetComponent<RectTransform> ();
		if (currentPrefabSizeY < parentTr.sizeDelta.y)
			currentPrefabSizeY = parentTr.sizeDelta.y;
		rectTransform.sizeDelta = new Vector2 (rectTransform.sizeDelta.x, currentPrefabSizeY);
	}

	private void GoBegin()
	{
		RectTransform tr = transform.GetComponent<RectTransform> ();
		// Parent height 1000 and own height 1200 give offsetY = -100.
		float offsetY = (transform.parent.GetComponent<RectTransform> ().sizeDelta.y - tr.sizeDelta.y) / 2;
		
		transform.GetComponent<RectTransform> ().localPosition = new Vector3 (tr.localPosition.x,
			offsetY,
			tr.localPosition.z);
	}

	/// <summary>
	/// Maps the building id to tree ids 1 to 4, and returns 0 for any other building.
	/// </summary>
	public static int SoldierTreeIDGetter()
	{
		int id = 0;
		switch (ANetModulesDataAtlas.currentBuilding.buildingID) {
		case "SoldiersCamp":
			id = 1;
			break;

		case "WarFact":
			id = 2;
			break;

		case "TankFact":
			id = 3;
			break;

		case "AirCom":
			id = 4;
			break;
		}

		return id;
	}

	/// <summary>
	/// These overrides do nothing, so the group arranges no children; size and position come only
	/// from Initialize.
	/// </summary>
	public override void CalculateLayoutInputVertical ()
	{

	}

	public override void SetLayoutHorizontal ()
	{
	}

	public override void SetLayoutVertical ()
	{
	}
}
