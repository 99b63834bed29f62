/*
 * A list cell that, when its "member_list" binding arrives, reuses or adds a
 * ViewUnionMembersMinorAdapter on that list view. It then hands the adapter this cell's rank and
 * member list and installs it as the list's adapter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;

public class ViewUnionMembersMinorLogic : ListViewCell
{
	public int rank = 0;
	public List<UnionMemberInfo> unionMembers = new List<UnionMemberInfo> ();

	public override IEnumerator<float> Bind (DataBind dataBind)
	{
		switch (dataBind.key) {
			case "member_list":
				var listView = dataBind.gameObject.GetComponent<ListViewDiff> ();
				var adapter = listView.GetComponent<ViewUnionMembersMinorAdapter> ();
				if (adapter == null) {
					adapter = listView.gameObject.AddComponent<ViewUnionMembersMinorAdapter> ();
				}
				adapter.rank = this.rank;
				// The adapter shares this same list object.
				adapter.unionMembers = this.unionMembers;
				listView.Adapter = adapter;
				break;
			default:
				break;
		}
		yield break;
	}

}
