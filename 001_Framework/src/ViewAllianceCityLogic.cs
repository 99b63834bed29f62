/*
 * Chooses between the city list and the empty panel for the alliance city view. Bind stores the
 * two panels and the ListView found under the store list's Grid child, and StartEnd shows the list
 * with a new ViewAllianceCityAdapter only when the union holds at least one city.
 */
using System.Collections.Generic;
using UnityEngine;
using Framework;

public class ViewAllianceCityLogic : UIViewDataBind
{
	private static ViewAllianceCityLogic instance;

	public static ViewAllianceCityLogic Instance {
		get {
			return instance;
		}
	}

	public ListView listViewInstance;
	public GameObject cityPanel;
	public GameObject noCityPanel;


	
	private ViewAllianceCityLogic ()
	{
	}
	
	public override void Awake ()
	{
		instance = this;
		base.Awake();
	}

	public override IEnumerator<float> Bind(DataBind dataBind)
	{
		switch (dataBind.key) {
		case "Panel_city":
			cityPanel = dataBind.gameObject;
			break;
		case "panel_noitem":
			noCityPanel = dataBind.gameObject;
			break;
		case "store_list":
			listViewInstance = dataBind.transform.FindChild("Grid").GetComponent<ListView>();
			break;
		}
		yield break;
	}

	public override void StartEnd ()
	{
		// With no cities the list gets no adapter at all, so it stays unfilled behind the hidden
		// panel.
		if(UnionInfo.UserUnion.occupiedCitys.Count > 0)
		{
			cityPanel.SetActive(true);
			noCityPanel.SetActive(false);
			listViewInstance.Adapter = listViewInstance.gameObject.AddComponent<ViewAllianceCityAdapter>();

		}else{
			cityPanel.SetActive(false);
			noCityPanel.SetActive(true);
			
		}
	}
	
	public override void OnSpawn ()
	{
		instance = this;
		base.OnSpawn ();
	}
	
	public override void OnDeSpawn()
	{
		base.OnDeSpawn();
		instance = null;
	}
}
