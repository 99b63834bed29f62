/*
 * Builds a scrolling detail list of the current city's armies that are in the defend state,
 * grouped by army type. Start runs only in play mode: it resets the counters, calls Initialize to
 * sort the armies into five lists, then starts the FillItem coroutine. FillItem places a soldier
 * title, rows for four groups, a trap title and rows for the last group, each at a y offset it
 * computes itself. Each row gets its own FillItemData coroutine to fill up to four slots.
 * RecalculateSize then sets this object's height from the total row count read in presentArmyRow.
 */
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ListViewForForceDetail : LayoutGroup
{
    /// <summary>
    /// Set in Start while playing, so it points to the last instance started.
    /// </summary>
    public static ListViewForForceDetail instance;
    public GameObject titleSoldierPrefab;
    public GameObject titleTrapPrefab;
    public GameObject SoldierPrefab;
    /// <summary>
    /// Title and cell heights are in the parent's units and drive every y offset in FillItem and
    /// the height in RecalculateSize.
    /// </summary>
    public float titleSoldierHeight;
    public float titleTrapHeight;
    public float forceCellHeight;

    /// <summary>
    /// Rows needed per group at four armies per row, computed in Initialize.
    /// </summary>
    int soldiersCampRow=0;
    int warFactRow = 0;
    int armoredFactRow = 0;
    int airComRow = 0;
    int militaryFactRow = 0;

    /// <summary>
    /// Running total of rows already placed. FillItem adds each group's rows after placing them,
    /// and RecalculateSize reads the final total.
    /// </summary>
    int presentArmyRow = 0;


    protected override void Start()
    {
        if (Application.isPlaying)
        {
            instance = this;

            // Initialize only adds to these counts and never clears them, so they must be reset
            // here before it runs.
            attackArmyCount = 0;
            defenseArmyCount = 0 ;

            soldiersCampRow = 0;
            warFactRow = 0;
            armoredFactRow = 0;
            airComRow = 0;
            militaryFactRow = 0;

            presentArmyRow = 0;

            Initialize();
            StartCoroutine(FillItem());
        }
    }
    void Update()
    {

    }

    /// <summary>
    /// One list per army type. Each row of the view shows up to four entries from one list.
    /// </summary>
    List<RoleArmy> soldiersCamp = new List<RoleArmy>();
    List<RoleArmy> warFact = new List<RoleArmy>();
    List<RoleArmy> armoredFact = new List<RoleArmy>();
    List<RoleArmy> airCom = new List<RoleArmy>();
    List<RoleArmy> militaryFact = new List<RoleArmy>();

    /// <summary>
    /// Sum of unit counts in the four soldier groups. defenseArmyCount sums the MilitaryFact group
    /// and is shown on the trap title.
    /// </summary>
    int attackArmyCount;
    int defenseArmyCount;

    private void Initialize()
    {
        soldiersCamp.Clear();
        warFact.Clear();
        armoredFact.Clear();
        airCom.Clear();
        militaryFact.Clear();

        // Walks every role entry of the current city and keeps only entries whose state key is
        // defend. Other states are skipped.
        foreach (var d in ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId].roloArmyDic)
        {
            foreach (var d2 in d.Value)
            {
                if (d2.Key == ZaldeVexConst.ArmyState.defend)
                {
                    Army army = ADataAtlasManager.GetDataWithTypeById<Army>(d2.Value.ID);
                    // The bucket comes from the looked-up Army's armyType. A type without a case
                    // here is dropped and counted in neither total.
                    switch ((ZaldeVexConst.ArmyType)army.armyType)
                    {
                        case ZaldeVexConst.ArmyType.SoldiersCamp:
                            soldiersCamp.Add(d2.Value);
                            attackArmyCount += d2.Value.count;
                            break;
                        case ZaldeVexConst.ArmyType.WarFact:
                            warFact.Add(d2.Value);
                            attackArmyCount += d2.Value.count;
                            break;
                        case ZaldeVexConst.ArmyType.TankFact:
                            armoredFact.Add(d2.Value);
                            attackArmyCount += d2.Value.count;
                            break;
                        case ZaldeVexConst.ArmyType.AirCom:
                            airCom.Add(d2.Value);
                            attackArmyCount += d2.Value.count;
                            break;
                        case ZaldeVexConst.ArmyType.MilitaryFact:
                            militaryFact.Add(d2.Value);
                            defenseArmyCount += d2.Value.count;
                            break;
                    }
                }
            }
        }

        // Row count is the list size divided by four, rounded up. For example, 9 armies give 3
        // rows and 0 armies give 0 rows, so no rows are built for that group.
        soldiersCampRow = Mathf.CeilToInt(soldiersCamp.Count / 4f);
        armoredFactRow = Mathf.CeilToInt(armoredFact.Count / 4f);
        warFactRow = Mathf.CeilToInt(warFact.Count / 4f);
        airComRow = Mathf.CeilToInt(airCom.Count / 4f);
        militaryFactRow = Mathf.CeilToInt(militaryFact.Count / 4f);

        ArmySortByFightingForce(soldiersCamp);
        ArmySortByFightingForce(armoredFact);
        ArmySortByFightingForce(warFact);
        ArmySortByFightingForce(airCom);
        ArmySortByFightingForce(militaryFact);
    }
    IEnumerator FillItem()
    {

        // Each instantiated object is named by this running index, in creation order.
        int cellIndex = 0;
        CityInfo cityInfo = ANetModulesDataAtlas.cityDic[ANetModulesDataAtlas.currentCityId];
        GameObject item = titleSoldierPrefab;

        item = Instantiate(titleSoldierPrefab);
        item.name = cellIndex.ToString();
        item.transform.SetParent(this.gameObject.transform);
        // Negative y values step down from the top. The title is centred in its own band: with
        // titleSoldierHeight 100, y is -50.
        float titleInfo = -(titleSoldierHeight / 2f);
        // x is half the parent's width, so every item is horizontally centred on the parent.
        item.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.parent.GetComponent<RectTransform>().sizeDelta.x / 2f, titleInfo);
        item.transform.localScale = Vector3.one;
        ViewForceDetailSoldierMapper soldierMapper = item.GetComponent<ViewForceDetailSoldierMapper>();


        cellIndex++;
        for (int i = 0; i < soldiersCampRow; i++)
        {

            item = Instantiate(SoldierPrefab);
            item.name = cellIndex.ToString();
            item.transform.SetParent(this.gameObject.transform);
            // Rows sit below the soldier title, and each row is centred in its band. With
            // titleSoldierHeight 100 and forceCellHeight 200, row 0 is at y -200 and row 1 is at y
            // -400.
            float y = -(titleSoldierHeight + (forceCellHeight * i) + (forceCellHeight / 2f));
            item.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.parent.GetComponent<RectTransform>().sizeDelta.x / 2f, y);
            item.transform.localScale = Vector3.one;
            // The row index selects which block of four entries this row shows.
            StartCoroutine(FillItemData(item, i, soldiersCamp));


            cellIndex++;
        }
        presentArmyRow += soldiersCampRow;

        for (int i = 0; i < warFactRow; i++)
        {

            item = Instantiate(SoldierPrefab);
            item.name = cellIndex.ToString();
            item.transform.SetParent(this.gameObject.transform);
            // Adding presentArmyRow pushes this group below the rows already placed. With 2
            // SoldiersCamp rows and the same heights, the first WarFact row is at -(100 + 400 +
            // 100) = -600.
            float y = -(titleSoldierHeight + (forceCellHeight * (i + presentArmyRow)) + (forceCellHeight / 2f));
            item.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.parent.GetComponent<RectTransform>().sizeDelta.x / 2f, y);
            item.transform.localScale = Vector3.one;
            StartCoroutine(FillItemData(item, i, warFact));


            cellIndex++;
        }
        presentArmyRow += warFactRow;

        for (int i = 0; i < armoredFactRow; i++)
        {

            item = Instantiate(SoldierPrefab);
            item.name = cellIndex.ToString();
            item.transform.SetParent(this.gameObject.transform);
            float y = -(titleSoldierHeight + (forceCellHeight * (i + presentArmyRow)) + (forceCellHeight / 2f));
            item.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.parent.GetComponent<RectTransform>().sizeDelta.x / 2f, y);
            item.transform.localScale = Vector3.one;
            StartCoroutine(FillItemData(item, i, armoredFact));


            cellIndex++;
        }
        presentArmyRow += armoredFactRow;

        for (int i = 0; i < airComRow; i++)
        {

            item = Instantiate(SoldierPrefab);
            item.name = cellIndex.ToString();
            item.transform.SetParent(this.gameObject.transform);
            float y = -(titleSoldierHeight + (forceCellHeight * (i + presentArmyRow)) + (forceCellHeight / 2f));
            item.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.parent.GetComponent<RectTransform>().sizeDelta.x / 2f, y);
            item.transform.localScale = Vector3.one;
            StartCoroutine(FillItemData(item, i, airCom));


            cellIndex++;
        }
        presentArmyRow += airComRow;

        item = Instantiate(titleTrapPrefab);
        item.name = cellIndex.ToString();
        item.transform.SetParent(this.gameObject.transform);
        // The trap title comes after every soldier row. Its centre is half its own height below
        // them.
        titleInfo = -(titleSoldierHeight + (forceCellHeight * presentArmyRow) + (titleTrapHeight / 2f));
        item.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.parent.GetComponent<RectTransform>().sizeDelta.x / 2f, titleInfo);
        item.transform.localScale = Vector3.one;

        ViewForceDetailTrapsMapper trapMapper = item.GetComponent<ViewForceDetailTrapsMapper>();
        // Waits frame by frame until the title's text field exists before writing the defense
        // count. If it never appears, this coroutine never reaches the military rows.
        while (trapMapper.trapCount == null)
        {
            yield return null;
        }
        trapMapper.trapCount.text = defenseArmyCount.ToString();
        cellIndex++;

        for (int i = 0; i < militaryFactRow; i++)
        {

            item = Instantiate(SoldierPrefab);
            item.name = cellIndex.ToString();
            item.transform.SetParent(this.gameObject.transform);
            // MilitaryFact rows restart at i = 0 below the trap title, so their offset adds
            // titleTrapHeight on top of all the rows placed so far.
            float y = -(titleSoldierHeight + (forceCellHeight * presentArmyRow) + titleTrapHeight + (forceCellHeight * i) + (forceCellHeight / 2f));
            item.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(transform.parent.GetComponent<RectTransform>().sizeDelta.x / 2f, y);
            item.transform.localScale = Vector3.one;
            StartCoroutine(FillItemData(item, i, militaryFact));


            cellIndex++;
        }


        // The final total includes the military rows, which RecalculateSize needs to measure the
        // full height.
        presentArmyRow += militaryFactRow;

        RecalculateSize();
    }



    /// <summary>
    /// Fills one row. The slot index inside the row plus cellindex times four gives the position in
    /// the list.
    /// </summary>
    IEnumerator FillItemData(GameObject item, int cellindex, List<RoleArmy> roleArmyList)
    {
        ViewForceDetailCellMapper mapper = item.GetComponent<ViewForceDetailCellMapper>();
        // Waits until the cell mapper reports that its references are ready before touching any
        // slot.
        while (!mapper.isDone)
        {
            yield return null;
        }
        for (int i = 0; i < 4; i++)
        {
            // For example, with a 6-entry list, row 1 maps slots 0 and 1 to entries 4 and 5. Slots
            // 2 and 3 fall past the end and are hidden.
            int roleArmyIndex = (cellindex * 4) + i;
            if (roleArmyIndex < roleArmyList.Count)
            {
                Army army = ADataAtlasManager.GetDataWithTypeById<Army>(roleArmyList[roleArmyIndex].ID);
                mapper.forcePanel[i].SetActive(true);
                // The portrait and the name background both come from the Iconlist entry keyed by
                // the army id.
                Iconlist portraitInfo = ADataAtlasManager.GetDataWithTypeById<Iconlist>(army.id);
                mapper.forceIcon[i].sprite = AResource.LoadSpriteFromPrefab(portraitInfo.foldername, portraitInfo.uID);

                Iconlist bgInfo = ADataAtlasManager.GetDataWithTypeById<Iconlist>(army.id);
                mapper.nameBG[i].sprite = AResource.LoadSpriteFromPrefab(bgInfo.foldername, bgInfo.uID);
                // The attack-range sprite is looked up by a key built from a prefix and the army
                // id.
                mapper.attackRange[i].sprite = ZaldeVexTools.GetSpriteWithIconListId("attackRange_" + army.id);
                mapper.forceName[i].text = RedAlertTools.GetStringContentSafe(army.id);

                mapper.forceNum[i].text = roleArmyList[roleArmyIndex].count.ToString();
                ZaldeVexTools.SetSoldierBadge(army, mapper.soldierLevelBg[i], mapper.forceLevel[i]);
            }
            else
            {
                mapper.forcePanel[i].SetActive(false);
            }
        }
    }

    private void RecalculateSize()
    {
        // Content height is all rows plus both titles. With 4 rows of 200, a title of 100 and a
        // trap title of 80, this gives 980.
        float iny = forceCellHeight * presentArmyRow + titleSoldierHeight + titleTrapHeight;
        RectTransform parent = transform.parent.GetComponent<RectTransform>();
        // The height never drops below the parent's height. For example, a 600 result inside a
        // 1000-tall parent becomes 1000.
        if (iny < parent.sizeDelta.y)
        {
            iny = (parent.sizeDelta.y);
        }
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, iny);
    }

    /// <summary>
    /// Bubble sort that moves entries with a higher armyType toward the front of the list. Entries
    /// of equal armyType keep their order because the swap needs a strict greater-than.
    /// </summary>
    private void ArmySortByFightingForce(List<RoleArmy> roleArmyList)
    {
        for (int i = 0; i < roleArmyList.Count; i++)
        {
            // Each pass walks from the end toward i, swapping neighbours, so after pass i the
            // largest remaining armyType sits at index i.
            for (int j = roleArmyList.Count - 1; j > i; j--)
            {
                Army ArmyA = ADataAtlasManager.GetDataWithTypeById<Army>(roleArmyList[j].ID);
                Army ArmyB = ADataAtlasManager.GetDataWithTypeById<Army>(roleArmyList[j - 1].ID);
                if (ArmyA.armyType > ArmyB.armyType)
                {
                    RoleArmy tempForce = roleArmyList[j];
                    roleArmyList[j] = roleArmyList[j - 1];
                    roleArmyList[j - 1] = tempForce;
                }
            }

        }
    }

    /// <summary>
    /// The layout overrides only log and set nothing, so the positions assigned by hand in FillItem
    /// are left as placed.
    /// </summary>
    public override void CalculateLayoutInputVertical()
    {
        ADebug.Log("CalculateLayoutInputVertical");
    }
    public override void SetLayoutHorizontal()
    {
        ADebug.Log("SetLayoutHorizontal");
    }

    public override void SetLayoutVertical()
    {
        ADebug.Log("SetLayoutVertical");
    }
}
