/// <summary>
/// Lays out one group of skill ids across a fixed array of container slots, giving slot i skill i.
/// A slot's cell is created from CellPrefab the first time the slot is used, and its first child is
/// reused after that. Slots beyond the list are hidden, and skills beyond the slot count are not
/// shown.
/// </summary>
public class SkillCollectionView : UIViewDataBind {
	public string CellPrefab;

	public UnityEngine.GameObject[] Container;

	[UnityEngine.HideInInspector]
	public System.Collections.Generic.List<string> _SkillIdList;

	public void UpdateUI(System.Collections.Generic.List<string> skillList) {
		this._SkillIdList = skillList;
		for (int i = 0; this.Container != null && i < this.Container.Length; i++) {
			UnityEngine.GameObject gameObject = this.Container[i];
			if (i < skillList.Count) {
				gameObject.SetActive(true);
				UnityEngine.GameObject gameObject2;
				if (gameObject.transform.childCount == 0) {
					gameObject2 = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(Framework.AResource.Load<UnityEngine.GameObject>(this.CellPrefab));
					gameObject2.transform.SetParent(gameObject.transform);
					gameObject2.transform.localPosition = UnityEngine.Vector3.zero;
					gameObject2.transform.localScale = UnityEngine.Vector3.one;
				} else {
					gameObject2 = gameObject.transform.GetChild(0).gameObject;
				}
				gameObject2.GetComponent<SkillCellView>().UpdateUI(skillList[i]);
			} else {
				gameObject.SetActive(false);
			}
		}
	}
}
