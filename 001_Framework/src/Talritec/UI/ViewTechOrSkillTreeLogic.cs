/*
 * Drives a tech tree or a skill tree screen, depending on the serialized techOrSkill mode. Awake
 * registers the component as the static instance and puts a cell prefab under each TechTreeVertex
 * child. It then gives each particle renderer the sorting order of the open dialog's UIDepth and,
 * in skill mode, shows or hides the connecting lines. TechTreeRefresh repeats the cell refresh and
 * line visibility without creating new cells. The upgrade checks read building levels from
 * AHostDataBuffer, tech levels from ANetModulesDataAtlas.techDic and learned skills from
 * roleSkillInfo, and config rows come from ADataAtlasManager.
 */
using Framework;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Talritec.UI
{
    /// <summary>
    /// 作用于科技树和技能树的逻辑脚本
    /// </summary>
    public class ViewTechOrSkillTreeLogic : MonoBehaviour
    {
        /// <summary>
        /// Each Awake overwrites this, so it refers to whichever tree component awoke last.
        /// </summary>
        public static ViewTechOrSkillTreeLogic instance;

        private void Awake()
        {
            instance = this;
            TechTreeVertex[] techTreeVertexArray;
            // Passing true also finds vertices on inactive children, so hidden parts of the tree
            // get cells too.
            techTreeVertexArray = this.GetComponentsInChildren<TechTreeVertex>(true);
            TechTreeVertex techTreeVertex;
            for (int i = 0; i < techTreeVertexArray.Length; i++)
            {
                techTreeVertex = techTreeVertexArray[i];
                GameObject go = null;
                if (techOrSkill == ZaldeVexConst.TechOrSkill.tech)
                {
                    go = AUIManager.InstantiatePrefab(techTreeVertex.gameObject, "default/Game/Prefabs/UIView/researchTechCell", false);
                    // The researchTechView dialog must already be registered in openedDialogs
                    // under that key, because its UIDepth order is read here so the cell's
                    // particle effects draw at the dialog's sorting order.
                    int depth = AUIManager.openedDialogs["researchTechView"].container.GetComponent<UIDepth>().order;
                    var particles = go.GetComponentsInChildren<ParticleSystem>(true);
                    for (int j = 0; j < particles.Length; j++)
                    {
                        var particleSystem = particles[j];
                        particleSystem.GetComponent<Renderer>().sortingOrder = depth;
                    }
                    go.name = "TechTreeVertex";
                    // Tech cells sit 22 units below their vertex's origin, while skill cells
                    // further down sit exactly at the origin; rotation and scale are reset in both
                    // cases.
                    go.transform.localPosition = new Vector3(0f, -22f, 0f);
                    go.transform.localEulerAngles = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                }
                else if (techOrSkill == ZaldeVexConst.TechOrSkill.skill)
                {
                    go = AUIManager.InstantiatePrefab(techTreeVertex.gameObject, "default/Game/Prefabs/UIView/heroInfo_skillCell", false);
                    int depth = AUIManager.openedDialogs["heroInfo_skillView"].container.GetComponent<UIDepth>().order;
                    int renderQueue = 1;
                    var particles = go.GetComponentsInChildren<ParticleSystem>(true);
                    for (int j = 0; j < particles.Length; j++)
                    {
                        var particleSystem = particles[j];
                        // Skill particles are placed one sorting step above the dialog, so a
                        // dialog order of 10 gives them order 11.
                        particleSystem.GetComponent<Renderer>().sortingOrder = depth + 1;
                        ++renderQueue;
                    }
                    go.name = "SkillTreeVertex";
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localEulerAngles = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                }
            }
            // Only skill trees have lines, and each line is active exactly when
            // TryShowHighLightLineForSkill accepts its lineID.
            if (techOrSkill == ZaldeVexConst.TechOrSkill.skill)
            {
                SkillTreeLine skillTreeLine;
                SkillTreeLine[] skillTreeLineArray = this.GetComponentsInChildren<SkillTreeLine>(true);
                for (int i = 0; i < skillTreeLineArray.Length; i++)
                {
                    skillTreeLine = skillTreeLineArray[i];
                    if (TryShowHighLightLineForSkill(skillTreeLine.lineID))
                    {
                        skillTreeLine.gameObject.SetActive(true);
                    }
                    else
                    {
                        skillTreeLine.gameObject.SetActive(false);
                    }
                }
            }
        }


        private Dictionary<string, TechTreeVertex> techTreeVertexDic = new Dictionary<string, TechTreeVertex>();
        public ZaldeVexConst.TechOrSkill techOrSkill;

        public static Tech currentSelectedTech;
        public static Tech currentSelectedSkill;

        /// <summary>
        /// Call this after tech or skill data changes. It updates the existing cells and line
        /// visibility, and the cells are not created again.
        /// </summary>
        public void TechTreeRefresh()
        {
            RefreshAllVertex();
            if (techOrSkill == ZaldeVexConst.TechOrSkill.skill)
            {
                SkillTreeLine skillTreeLine;
                SkillTreeLine[] skillTreeLineArray = this.GetComponentsInChildren<SkillTreeLine>(true);
                for (int i = 0; i < skillTreeLineArray.Length; i++)
                {
                    skillTreeLine = skillTreeLineArray[i];
                    if (TryShowHighLightLineForSkill(skillTreeLine.lineID))
                    {
                        skillTreeLine.gameObject.SetActive(true);
                    }
                    else
                    {
                        skillTreeLine.gameObject.SetActive(false);
                    }
                }
            }
        }

        private void RefreshAllVertex()
        {
            ViewResearchTechCellLogic vertize;
            // Both kinds of cell are searched whatever techOrSkill is, so whichever cells exist
            // under this tree get refreshed.
            var vertizeArray = this.GetComponentsInChildren<ViewResearchTechCellLogic>(true);
            for (int i = 0; i < vertizeArray.Length; i++)
            {
                vertize = vertizeArray[i];
                vertize.RefreashDialog();
            }
            ViewHeroSkillCellLogic skillVertize;
            var skillVertizeArray = this.GetComponentsInChildren<ViewHeroSkillCellLogic>(true);
            for (int i = 0; i < skillVertizeArray.Length; i++)
            {
                skillVertize = skillVertizeArray[i];
                skillVertize.RefreashDialog();
            }
        }
        /// <summary>
        /// 科技升级判断
        /// </summary>
        /// <param name="techID"></param>
        /// <param name="techLevel"></param>
        /// <returns></returns>
        public bool TryLimitForTech(string techID, int techLevel = 0)
        {
            Techupgrade techupgrade;
            // The requirements come from the row for the next level, so a tech at level 2 is
            // checked against the row for level 3; if no row exists, the method returns false.
            Singleton<AHostDataBuffer>.Instance.GetTechUpgradeByTechIDAndTeckLevel(techID, techLevel + 1, out techupgrade);
            if (techupgrade == null) return false;
            foreach (var tempString in techupgrade.techLimit)
            {
                // Each limit is expected as "key:id:level". An entry with fewer than three parts
                // throws IndexOutOfRangeException, and a non-numeric level leaves limitLevel at 0.
                string[] tempArray = tempString.Split(':');
                string limitKey = tempArray[0];
                string limitID = tempArray[1];
                int limitLevel;
                int.TryParse(tempArray[2], out limitLevel);
                //从科技和建筑获取升级条件
                switch (limitKey)
                {
                    // Among all owned buildings with this id, the highest level is used; with no
                    // such building it stays 0. For example, buildings at levels 3 and 5 with a
                    // requirement of 4 give 5, which passes.
                    case "buildinglevel":
                        {
                            Building building = ADataAtlasManager.GetDataWithTypeById<Building>(limitID);
                            int maxLevel = 0;
                            //拿出满足条件最高建筑等级判定
                            foreach (var buildingData in Singleton<AHostDataBuffer>.Instance.BuildingDataDic)
                            {
                                if (buildingData.Value.buildingID == limitID)
                                {
                                    if (buildingData.Value.level >= maxLevel)
                                    {
                                        maxLevel = buildingData.Value.level;
                                    }
                                }
                            }
                            if (maxLevel < limitLevel) return false;
                        }
                        break;
                    // A tech missing from techDic fails this condition, even when the required
                    // level is 0.
                    case "techupgrade":
                        {
                            Tech tech = ADataAtlasManager.GetDataWithTypeById<Tech>(limitID);
                            //从科技解锁数据拿科技等级比较
                            if (ANetModulesDataAtlas.techDic.ContainsKey(limitID))
                            {
                                if (ANetModulesDataAtlas.techDic[limitID] < limitLevel) return false;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        break;
                }
            }
            // This is reached when every recognised condition passes. Keys other than the two
            // above are ignored, and an empty techLimit list also returns true.
            return true;
        }
        /// <summary>
        /// 判断科技升级条件是否满足升级条件
        /// </summary>
        /// <param name="techID"></param>
        /// <returns></returns>
        public bool TryUpgradeForTech(string techID)
        {
            // A tech with no entry in techDic counts as level 0, so its level 1 requirements are
            // checked.
            int techLevel = 0;
            if (ANetModulesDataAtlas.techDic.ContainsKey(techID))
            {
                techLevel = ANetModulesDataAtlas.techDic[techID];
            }
            else
            {
                techLevel = 0;
            }
            return TryLimitForTech(techID, techLevel);
        }
        /// <summary>
        /// 技能升级判断
        /// </summary>
        /// <param name="skillID"></param>
        /// <returns></returns>
        public bool TryUpgradeForSkill(string skillID)
        {
            // Each limitation entry is read as "buildingId:level".
            Tech skill = ADataAtlasManager.GetDataWithTypeById<Tech>(skillID);

            for (int i = 0; i < skill.limitation.Count; i++)
            {
                // The flag is set only if a building with this id exists. If none exists, the
                // limitation is skipped rather than failed, which differs from TryLimitForTech.
                // Example: a requirement of 4 with a highest building at 3 returns false.
                var controller = false;
                string[] temp = skill.limitation[i].Split(':');
                int level = 0;
                foreach (var buildingData in Singleton<AHostDataBuffer>.Instance.BuildingDataDic)
                {
                    if (buildingData.Value.buildingID == temp[0])
                    {
                        if (buildingData.Value.level >= level)
                        {
                            controller = true;
                            level = buildingData.Value.level;
                        }
                    }
                }
                if (controller)
                {
                    // int.Parse throws if the required level is not a number.
                    if (level < int.Parse(temp[1]))
                    {
                        return false;
                    }
                }
            }
            // If the first entry is the literal string "ture", the building checks alone decide
            // the result. Reading index 0 needs at least one preceding entry.
            if (skill.precedingTechList[0] == "ture") return true;
            // Any single preceding skill learned up to its maxPoints is enough; if none qualify,
            // the method returns false.
            for (int j = 0; j < skill.precedingTechList.Count; j++)
            {
                //从解锁的技能列表中查询是否满足技能条件
                RoleSkill roleSkill;
                if (ANetModulesDataAtlas.roleSkillInfo.roleSkillDic.TryGetValue(skill.precedingTechList[j], out roleSkill))
                {
                    if (roleSkill.skillLevel >= ADataAtlasManager.GetDataWithTypeById<Tech>(skill.precedingTechList[j]).maxPoints)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 显示技能连接到节点的高光线条
        /// </summary>
        /// <param name="skillIDArray"></param>
        /// <returns></returns>
        public bool TryShowHighLightLineForSkill(string[] skillIDArray)
        {
            // Returns true at the first listed skill that is learned and at its maxPoints, and an
            // empty array returns false.
            for (int i = 0; i < skillIDArray.Length; i++)
            {
                RoleSkill roleSkill;
                if (ANetModulesDataAtlas.roleSkillInfo.roleSkillDic.TryGetValue(skillIDArray[i], out roleSkill))
                {
                    // A learned level of 3 against maxPoints 3 counts as full; level 2 does not.
                    if (roleSkill.skillLevel >= ADataAtlasManager.GetDataWithTypeById<Tech>(skillIDArray[i]).maxPoints)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
