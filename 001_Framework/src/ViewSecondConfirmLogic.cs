/*
 * Drives a confirmation dialog whose parts are bound on Awake, because IsBindOnAwake returns true.
 * The text already on the label acts as a format template, and ANetModulesDataAtlas.secondConfirm
 * is inserted into it. Destroy resets ACommonDialogUtils.tipsParam before the base teardown.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewSecondConfirmLogic :UIViewDataBind
{
	private static ViewSecondConfirmLogic instance;
	public Button btnOK;
	public Text textContent;
	public static ViewSecondConfirmLogic Instance
	{
		get
		{
			return instance;
		}
	}
	
    private ViewSecondConfirmLogic()
    {
		
    }
    public override void Awake()
    {
        instance = this;
		base.Awake();		
    }
	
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
	
	public override void BindOnAwake (DataBind dataBind)
	{
		switch (dataBind.key)
		{
		case "btn_ok":
			btnOK = dataBind.GetComponent<Button>();
			break;
		case "confirm_text":
			textContent = dataBind.GetComponent<Text>();
			// For example, the template "Spend {0}?" with secondConfirm "100" becomes "Spend
			// 100?".
			textContent.text = string.Format(textContent.text,ANetModulesDataAtlas.secondConfirm);
			break;
		default:
			break;
		}
	}

	public override void Destroy()
	{
		// Sets an empty array rather than null, so later readers of tipsParam find zero entries.
		ACommonDialogUtils.tipsParam = new string[]{};
		base.Destroy();
	}
	
	// 逻辑初始化调用
	public override void OnSpawn ()
	{
		instance = this;
		base.OnSpawn ();
	}
	
	public override void OnDeSpawn ()
	{
		base.OnDeSpawn ();
		instance = null;
	}
}
