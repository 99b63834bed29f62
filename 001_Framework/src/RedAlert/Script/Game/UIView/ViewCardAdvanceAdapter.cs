/*
 * Feeds a six-row list showing one card's stats when advancing it. Each row pairs a text key with
 * an icon, shows the stat for the card's current rank, and shows the gain to the next rank only
 * when that gain is positive. Initialize takes the card from ViewCardDetailLogic. The same card is
 * then read by every FillItemData call.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

namespace RedAlert.Script.Game.UIView
{
    public class ViewCardAdvanceAdapter : ListViewAdapter
    {
        /// <summary>
        /// Matched to attributeNameIcon by index. GetCount uses this list's length, so the icon
        /// list must have at least as many entries in the same order.
        /// </summary>
        public List<string> attributeName;
        public static List<string> attributeNameIcon;
        public Cards currentArmy;

        public ViewCardAdvanceAdapter()
        {
            attributeName = new List<string>
            {
                "defensehp2",
                "defense2",
                "defensefire",
                "tactics",
                "NewTeamcell_1_pohuai",
                "NewTeamcell_1_jidong"
            };
            // Gives the field a non-null value until Initialize replaces it with the detail view's
            // card.
            currentArmy = new Cards();
        }

        static ViewCardAdvanceAdapter()
        {
            attributeNameIcon = new List<string>
            {
                "soldierAttributes_tag7",
                "soldierAttributes_tag2",
                "soldierAttributes_tag3",
                "soldierAttributes_tag8",
                "soldierAttributes_tag6",
                "soldierAttributes_tag4"
            };
        }

        public override int GetCount()
        {
            return attributeName.Count;
        }

        public override void FillItemData(GameObject item, int cellindex)
        {
            var mapper = item.GetComponent<ViewCardAdvanceCellMapper>();
            mapper.desc.text = ZaldeVexTools.GetStringContentFormat(attributeName[cellindex]);
            ZaldeVexTools.SetImageSprite(mapper.icon, attributeNameIcon[cellindex]);

            int up = 0;
            // Rows 0 to 5 read durable, defense, firepower, tacticpower, damage and speed in that
            // order. Any other index leaves content unchanged and up at 0, which hides the gain
            // panel.
            switch (cellindex)
            {
                case 0:
                    mapper.content.text = currentArmy.army.durable[currentArmy.cardRank];
                    // Each stat array needs an entry at cardRank + 1. For example, at cardRank 2
                    // with durable "100" then "130", the row shows 100 and up becomes 30.
                    up = int.Parse(currentArmy.army.durable[currentArmy.cardRank + 1]) - int.Parse(currentArmy.army.durable[currentArmy.cardRank]);
                    break;
                case 1:
                    mapper.content.text = currentArmy.army.defense[currentArmy.cardRank];
                    up = int.Parse(currentArmy.army.defense[currentArmy.cardRank + 1]) - int.Parse(currentArmy.army.defense[currentArmy.cardRank]);
                    break;
                case 2:
                    mapper.content.text = currentArmy.army.firepower[currentArmy.cardRank];
                    up = int.Parse(currentArmy.army.firepower[currentArmy.cardRank + 1]) - int.Parse(currentArmy.army.firepower[currentArmy.cardRank]);
                    break;
                case 3:
                    mapper.content.text = currentArmy.army.tacticpower[currentArmy.cardRank];
                    up = int.Parse(currentArmy.army.tacticpower[currentArmy.cardRank + 1]) - int.Parse(currentArmy.army.tacticpower[currentArmy.cardRank]);
                    break;
                case 4:
                    mapper.content.text = currentArmy.army.damage[currentArmy.cardRank];
                    up = int.Parse(currentArmy.army.damage[currentArmy.cardRank + 1]) - int.Parse(currentArmy.army.damage[currentArmy.cardRank]);
                    break;
                case 5:
                    mapper.content.text = currentArmy.army.speed[currentArmy.cardRank];
                    up = int.Parse(currentArmy.army.speed[currentArmy.cardRank + 1]) - int.Parse(currentArmy.army.speed[currentArmy.cardRank]);
                    break;
            }
            // A zero or negative difference hides the panel instead of showing a number.
            if (up > 0)
            {
                mapper.upPanel.SetActive(true);
                mapper.upNum.text = up.ToString();
            }
            else
            {
                mapper.upPanel.SetActive(false);
            }
        }

        public override void Initialize()
        {
            // Stores the detail view's reference, so rows show whatever card that view holds at
            // this moment.
            currentArmy = ViewCardDetailLogic.currentArmy;
        }
    }
}
