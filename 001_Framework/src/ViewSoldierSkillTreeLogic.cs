/*
 * Builds a soldier skill tree view from children already placed under this object. Awake puts a
 * cell prefab into every tech-tree vertex, colors or grays each skill icon by learn state and
 * wires its click to open a tips dialog. It then shows only the lines whose IDs appear in the
 * unlock data for the tree chosen by ViewSoldierSkillList.soldierSkillTreeIndex. Refreshing
 * destroys the cells by name and runs Awake again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Framework;

public class ViewSoldierSkillTreeLogic : MonoBehaviour {

    private Dictionary<string,TechTreeVertex> techTreeVertexDic = new Dictionary<string, TechTreeVertex>();
	
    public static ViewSoldierSkillTreeLogic instance;
    public static Soldierstt currentSelectedSoldierstt;

	private void Awake () {
		instance = this;
		foreach(TechTreeVertex tempVertex in GetComponentsInChildren<TechTreeVertex>(true)){
           GameObject newVertex = null;
            newVertex = AUIManager.InstantiatePrefab(tempVertex.gameObject, "default/Game/Prefabs/UIView/soldierSkill_cell", false);
            // Particles in the new cell take the sorting order of the open skill dialog's
            // container, so they render at its depth; this lookup needs that dialog already open.
            int order = AUIManager.openedDialogs["soldieerSkill_view"].container.GetComponent<UIDepth>().order;
            foreach (ParticleSystem ps in newVertex.GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.GetComponent<Renderer>().sortingOrder = order;
            }
            // RemoveAllVertex finds each cell by this exact name, so renaming it stops refresh
            // from destroying it.
            newVertex.name = "SoldierSkillTreeVertex";
            newVertex.transform.localPosition = new Vector3(0, 0,  0);
            newVertex.transform.localEulerAngles = Vector3.zero;
            newVertex.transform.localScale = Vector3.one;
		}
        foreach(SoldierTreeSkillVertex tempVertex in GetComponentsInChildren<SoldierTreeSkillVertex>(true)){
            MyImage iconimage = tempVertex.GetComponent<MyImage>();
            ZaldeVexTools.SetImageSprite(iconimage,ADataAtlasManager.GetDataWithTypeById<Skill>(tempVertex.soldierSkillID).skillicon);
            // The icon is in color only when both checks pass for the attached soldier; otherwise
            // it stays gray.
            if(ViewSoldierSkillLearnLogic.IsPrebuildingAndPresoldierSatisfy(tempVertex.attachedSoldierID)&&ViewSoldierSkillLearnLogic.IsLearned(tempVertex.attachedSoldierID))
            {
                iconimage.SetGray(false);
            }
            else
            {
                iconimage.SetGray(true);
            }
            // The click handler uses this copy to look up its own skill.
            var temp = tempVertex;
            tempVertex.GetComponent<Button>().onClick.AddListener(delegate{
                ViewSoldierSkillTipsLogic.selectedSkill = ADataAtlasManager.GetDataWithTypeById<Skill>(temp.soldierSkillID);
                View tipPopup = ADataAtlasManager.GetDataWithTypeById<View>("SoldierSkill_Tips");
                Dialog Tip = AUIManager.OpenDialog(tipPopup.path + tipPopup.uID);
                Tip.SetDialogState("default");
            });
        }
        foreach(SkillTreeLine skillTreeLine in GetComponentsInChildren<SkillTreeLine>(true)){
            if(TryShowHighLightLineForSoldierSkill(skillTreeLine.lineID)) {
                skillTreeLine.gameObject.SetActive(true);
            }else {
                skillTreeLine.gameObject.SetActive(false);
            }
        }
	}
    public void SoldierSkillTreeRefresh()
    {
        // Old cells go first so Awake does not stack a second cell under each vertex.
        RemoveAllVertex();
        Awake();
    }

    private void RemoveAllVertex() {
        foreach (TechTreeVertex tempVertex in GetComponentsInChildren<TechTreeVertex>(true)) {
            Destroy(tempVertex.transform.FindChild("SoldierSkillTreeVertex").gameObject);
        }
    }

    /// <summary>
    /// Returns true on the first ID found as a key in the current tree's unlock mapper; an empty
    /// array gives false.
    /// </summary>
    public bool TryShowHighLightLineForSoldierSkill(string[] skillIDArray){
        for(var i=0 ; i<skillIDArray.Length ; i++) {
            if(ANetModulesDataAtlas.soldierUnlockInfoMapper[ViewSoldierSkillList.soldierSkillTreeIndex].armyUnlockMapper.ContainsKey(skillIDArray[i])){
                return true;
            }
        }
        return false;
    }
    public static bool IsResearchAnySoldierTech()
    {
        // True only with four or more entries: 3 gives false, 4 gives true.
        if (ANetModulesDataAtlas.soldierUnlockInfoMapper[ViewSoldierSkillList.soldierSkillTreeIndex].armyUnlockMapper.Count >3)
            return true;
        else
            return false;
    }

    public void OnDestroy() {
		// Clears the static selection so it does not outlive this view.
		currentSelectedSoldierstt = null;
	}
}
