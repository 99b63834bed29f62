/*
 * Declares a MonoBehaviour whose Start and Update methods are empty.
 */
using UnityEngine;

public class ViewFightReportRoundCellMapper : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
