/*
 * Shows a general tip: the tips_text element uses its own text as a format template filled with
 * ANetModulesDataAtlas.generalTip. Destroy resets ACommonDialogUtils.tipsParam to an empty array.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Framework;
using UnityEngine.UI;

/*************Unity菌类自带命名空间以上，程序自定义命名空间以下****************/
public class ViewGeneralTipsLogic : UIViewDataBind {	
    static ViewGeneralTipsLogic instance;
    public static ViewGeneralTipsLogic Instance{
		get{
			return instance;
		}
	}

	public Text textContent;
	
    public override void Awake()
    {
        instance = this;
        base.Awake();
    }

    public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
    {
		switch(dataBind.key)
		{
			case "tips_text":
                this.textContent = dataBind.Text;
				// The template is overwritten by the formatted result, so binding again formats
				// the text that was already filled in.
				this.textContent.text =string.Format(this.textContent.text,ANetModulesDataAtlas.generalTip);
				break;
		};

        yield break;
    }

    public override void Destroy()
    {
        ACommonDialogUtils.tipsParam = new string[0];
        base.Destroy();
    }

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
