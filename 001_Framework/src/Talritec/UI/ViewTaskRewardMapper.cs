/*
 * Holds the data and view bindings for task rewards. TaskRewardItem carries an icon id, a name id,
 * a count, and an optional Item, level and Equip. The two mapper classes only expose UI widgets: a
 * simple reward row, and a prize list cell whose fields are bound by UIBind keys.
 */
using Framework;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Talritec.UI
{
    public class TaskRewardItem
    {
        public string iconId;
        public string nameId;
        public int count;
        public Item item;
        public int level;
        public Equip equip;
        /// <summary>
        /// Optional arguments default to no item, no equip and a level of -1, so a plain reward can
        /// be built from its icon, name and count alone.
        /// </summary>
        public TaskRewardItem(string iconId, string nameId, int count, Item item = null, int level = -1, Equip equip = null)
        {
            this.iconId = iconId;
            this.nameId = nameId;
            this.count = count;
            this.item = item;
            this.level = level;
            this.equip = equip;
        }
    }

    public class ViewTaskRewardMapper : MonoBehaviour
    {
        public MyImage icon;
        /// <summary>
        /// Values saved under the old serialized field name "name" still load into item_name.
        /// </summary>
        [FormerlySerializedAs("name")]
        public Text item_name;
        public Text num;
    }

    public class ViewTaskPrizeCellMapper : ListViewCell
    {
        [UIBind("prize_item_icon")]
        public MyImage prizeIcon;
        [UIBind("prize_item_bg")]
        public MyImage prizeBg;
        [UIBind("prize_item_name")]
        public Text prizeName;
        [UIBind("prize_item_num")]
        public Text PrizeNum;
        [UIBind("cell_valuable")]
        public GameObject panelFaceValue;
        [UIBind("face_value")]
        public Text faceValue;
        /// <summary>
        /// This uses the same bind key as prizeBg, so the background object that is drawn also
        /// provides the button that is clicked.
        /// </summary>
        [UIBind("prize_item_bg")]
        public Button moreInfoBtn;
        [UIBind("panel_starbg_equip")]
        public GameObject panelStars;

        protected override bool IsBindOverrited
        {
            get
            {
                return false;
            }
        }
    }
}
