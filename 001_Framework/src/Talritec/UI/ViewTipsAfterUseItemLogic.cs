/*
 * Shows the static textContent in the text_info label both at bind time on Awake and on every
 * enable, so setting textContent before showing the view updates the tip text.
 */
using Framework;
using UnityEngine;

namespace Talritec.UI
{
    public class ViewTipsAfterUseItemLogic : UIViewDataBind
    {
        public static string textContent;
        protected override bool IsBindOnAwake
        {
            get
            {
                return true;
            }
        }

        protected override bool IsBindOverrited
        {
            get
            {
                return false;
            }
        }

        public override void BindOnAwake(DataBind dataBind)
        {
            switch (dataBind.key)
            {
                case "text_info":
                    dataBind.Text.text = textContent;
                    break;
            }
        }

        public void OnEnable()
        {
            // Enabling the view again picks up a textContent that changed since the Awake binding.
            this.GetDataBind("text_info").Text.text = textContent;
        }
    }
}
