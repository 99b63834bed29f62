/*
 * Shows one row per level of the building selected in ANetModulesDataAtlas. Initialize loads the
 * Building record and each level's strings into infoList, and GetCount returns one row per level.
 * FillItemData sizes a row, writes the level number, the level's values and its attackForce, and
 * highlights the current level. Initialize must run first, because the other calls read
 * currentBuild and infoList.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace Framework{
    public class ListDataAdapter : ListViewAdapter {

        /// <summary>
        /// Indexed like levelDataList. For Radar each entry holds only the formatted armyID; for
        /// other buildings it holds the level's paramList.
        /// </summary>
        public List<string>[] infoList;

        private Building currentBuild;
        public override void FillItemData (GameObject item, int cellindex)
        {
		    InfoListCell cell = item.GetComponent<InfoListCell>();
		    // The box count comes from the first level's entry count. For example, three
		    // parameters give 4 boxes, Radar's single entry gives 3, and LogisticsCenter always
		    // gets 6.
		    if(currentBuild.id == "LogisticsCenter"){
		        InitBoxText(cell,6,cellindex);
		    }else if(currentBuild.id == "Radar"){
                InitBoxText(cell,infoList[0].Count + 2,cellindex);
            }else{
                InitBoxText(cell,infoList[0].Count + 1,cellindex);
            }
            // Levels are 1-based and rows are 0-based, so level 3 highlights cellindex 2.
            if(cellindex == ANetModulesDataAtlas.currentBuilding.level-1){
                cell.bg.gameObject.SetActive(true);
            }
        }


        public void InitBoxText(InfoListCell listCell,int boxNum,int cellindex){
            listCell.InitCellBox(boxNum, false);
		    listCell.boxTextList[0].text = (cellindex+1).ToString();
		    int m = 1;
		    // Box 0 is the level and the last box is attackForce. Boxes 1 to Count-2 take the
		    // value at m-1, shown as a percent when datatype at m-1 is "2".
		    for(;m<listCell.boxTextList.Count-1;m++){
                if(currentBuild.datatype[m-1] == "2"){
                    float percent = float.Parse(infoList[cellindex][m-1]);
                    listCell.boxTextList[m].text = ZaldeVexTools.FloatToPercentString(percent, 1);
                }else{
                    listCell.boxTextList[m].text = infoList[cellindex][m-1];
                }
            }
            Buildinglevel tempBul= ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(currentBuild.levelDataList[cellindex]);
            if(currentBuild.id == "Radar"){
		        listCell.boxTextList[1].alignment = TextAnchor.MiddleLeft;
                listCell.boxTextList[1].text =  ZaldeVexTools.GetStringContentFormat(tempBul.armyID);
            }   
            listCell.boxTextList[listCell.boxTextList.Count-1].text = tempBul.attackForce.ToString();
        }

		public override int GetCount(){
            return infoList.Length;
		}


        public override void Initialize()
        {
            currentBuild = ADataAtlasManager.GetDataWithTypeById<Building>(ANetModulesDataAtlas.currentBuilding.buildingID);
            infoList = new List<string>[currentBuild.levelDataList.Count];
            if(currentBuild.id == "Radar"){
                for(int i=0;i<currentBuild.levelDataList.Count;i++){
                    infoList[i] = new List<string>{ZaldeVexTools.GetStringContentFormat(ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(currentBuild.levelDataList[i]).armyID)};
               }
            }else{
               for(int i=0;i<currentBuild.levelDataList.Count;i++){
                   infoList[i] = ADataAtlasManager.GetDataWithTypeById<Buildinglevel>(currentBuild.levelDataList[i]).paramList;
               }
            }

        }

        public void testInit(){


        }

    }
}
