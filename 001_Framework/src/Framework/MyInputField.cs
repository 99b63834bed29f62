/*
 * Extends InputField with a stored SourceText string and overrides click handling and Awake with
 * empty bodies, so neither base behaviour runs.
 */
using Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Framework
{
	public class MyInputField : InputField
	{
		private string sourceText = string.Empty;
		public string SourceText
		{
			get { return sourceText; }
			set { sourceText = value; }
		}
		public override void OnPointerClick(PointerEventData eventData)
		{

		}
		protected override void Awake()
		{


		}
	}
}
