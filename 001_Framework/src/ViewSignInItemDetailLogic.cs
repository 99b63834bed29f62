/*
 * Shows details of one sign-in reward item. Callers set the statics fixedItemId, signType and
 * canReceive before the view starts, and StartBegin looks up the Item by fixedItemId. Bind fills
 * the title, icons, description, face value and valuable mark from that item. The OK button claims
 * the reward through ViewSignInLogic when canReceive is true and is greyed otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;
using UnityEngine.UI;
using DG.Tweening;


 public class ViewSignInItemDetailLogic : UIViewDataBind
    {
        public static ViewSignInItemDetailLogic instance ;
        private Item fixedItemInfo;
        public static string fixedItemId;
        public static int signType;
        public static  bool canReceive = false;
        public override void StartBegin()
        {
            instance = this;
            fixedItemInfo = ADataAtlasManager.GetDataWithTypeById<Item>(fixedItemId);
        }

        public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
        {
            switch (dataBind.key)
            {
                case "item_title":
                    dataBind.Text.text = RedAlertTools.GetStringContentSafe(fixedItemInfo.itemName);
                    break;
                case "item_bg":
                    // Waits one frame at a time until the item is loaded. The background comes
                    // from a chain: the item level as a string gives an Itemquality, whose bottom
                    // field gives the Iconlist entry for the sprite.
                    while (fixedItemInfo == null)
                        yield return 0;
                    Iconlist bgIcon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(ADataAtlasManager.GetDataWithTypeById<Itemquality>(fixedItemInfo.itemLevel.ToString()).bottom);

                    dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(bgIcon.foldername, bgIcon.uID);
                    break;
                case "item_icon":
                    while (fixedItemInfo == null)
                        yield return 0;
                    Iconlist icon = ADataAtlasManager.GetDataWithTypeById<Iconlist>(fixedItemInfo.iconId);
                        dataBind.MyImage.sprite = AResource.LoadSpriteFromPrefab(icon.foldername, icon.uID);
                    break;
                case "item_details":
                    dataBind.Text.text = RedAlertTools.GetStringContentSafe(fixedItemInfo.itemDescription);
                    break; 
                case "btn_ok":
                Button btn1 = dataBind.GetComponent<Button>();
                // The listener reads the static signType when clicked, not when bound.
                if(canReceive == true)
                {
                    ZaldeVexTools.MakeButtonNormal(btn1);

                    btn1.AddSingleListener(() =>
                    {
                        ViewSignInLogic.GetSignInReward(signType);
                    });
                }
                else
                {
                    ZaldeVexTools.MakeButtonGrey(btn1);
                }
                    break;
                case "cell_valuable":
                    // Only a numberSign of 1 shows the valuable marker; any other value hides it.
                    if(fixedItemInfo.numberSign == 1)
                    {
                        dataBind.gameObject.SetActive(true);
                    }
                    else
                    {
                        dataBind.gameObject.SetActive(false);
                    }
                    break;
                case "face_value":
                    ZaldeVexTools.SetFaceValue(fixedItemInfo,dataBind.Text);
                    break;    

            }
        }

        /// <summary>
        /// instance follows the pooled lifetime: it is set on spawn and cleared on despawn.
        /// </summary>
        public override void OnSpawn()
        {
            instance = this;
            base.OnSpawn();
        }

        public override void OnDeSpawn()
        {
            base.OnDeSpawn();
            instance = null;
        }
    }
