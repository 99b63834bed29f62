/*
 * Hosts the union donation screen. Binding fills the player's own score label and the technology
 * list, and the list's fill completion calls SetCollapsible(0). While enabled, the view listens to
 * UnionInfo.OnScienceInfoDataUpdate and refreshes the num_own binding on each update. The static
 * Instance is set on Awake and OnSpawn and cleared on OnDeSpawn, so it is null while the view is
 * pooled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewUnionDonationLogic : UIViewDataBind
{
  private static ViewUnionDonationLogic instance;
  public Text donationNum;
  public Button recommendButton;
  public SimpleListView listViewInstance;
  public List<string>[] technologyIndexes = new List<string>[5];

  private ViewUnionDonationLogic() { }
  public static ViewUnionDonationLogic Instance
  {
    get
    {
      return instance;
    }
  }

  public override void Awake()
  {
    instance = this;
    base.Awake();
  }

  public override void OnEnable()
  {
    base.OnEnable();
    UnionInfo.OnScienceInfoDataUpdate += OnScienceDataUpdate;
  }

  public override void OnDisable()
  {
    base.OnDisable();
    UnionInfo.OnScienceInfoDataUpdate -= OnScienceDataUpdate;
  }

  public override System.Collections.Generic.IEnumerator<float> Bind(DataBind dataBind)
  {
    switch (dataBind.key)
    {
      case "num_own":
        donationNum = dataBind.GetComponent<Text>();
        donationNum.text = UnionInfo.UserUnion.GetUserSelf().score.ToString();
        break;

      case "science_list":
        listViewInstance = dataBind.transform.FindChild("Grid").GetComponent<SimpleListView>();
        // The adapter must already be a component on the Grid object; it is fetched here, not
        // added.
        listViewInstance.SetAdapter(listViewInstance.gameObject.GetComponent<ViewUnionDonationAdapter>());
        listViewInstance.Fill(OnComplete);
        break;
    }
    yield break;
  }

  private void OnComplete()
  {
    listViewInstance.SetCollapsible(0);
  }

  public override void BindModule(DataBind dataBind, Button button)
  {

  }

  private void OnScienceDataUpdate()
  {
    RefreshDataBind("num_own");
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
