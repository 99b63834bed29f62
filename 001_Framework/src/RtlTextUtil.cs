/*
 * Prepares rich-text strings with color tags for right-to-left display in Unity UI Text. Tags are
 * collected with their positions and stripped, so the text generator wraps plain text. Its line
 * starts are then mapped back into the tagged string. At each wrap a newline is inserted with tags
 * closed and reopened so colors survive per line. The result passes through UPersianUtils.RtlFix
 * and is stored on the component, immediately by SetText or a frame later by the coroutine path.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class RtlTextUtil {
	/// <summary>
	/// One tag occurrence: its start position in the source string and its literal text.
	/// </summary>
	public class RtlColor
	{
		public int index;
		public string color;
	}

	private const string ColorStartPattern = "<color=#[0-9a-f]{6,8}>";

	private const string ColorEnd = "</color>";

	/// <summary>
	/// Matches opening color tags with 6 to 8 hex digits, ignoring case.
	/// </summary>
	private static readonly Regex ColorStartRegex = new Regex( "<color=#[0-9a-f]{6,8}>", RegexOptions.IgnoreCase );

	private static RtlTextUtil _instance;

	public static RtlTextUtil Instance
	{
		get
		{
			if( null == _instance ) _instance = new RtlTextUtil();

			return _instance;
		}
	}

	/// <summary>
	/// Shows the stripped text hidden at alpha 0 for a frame, letting layout size the component
	/// before line breaks are computed.
	/// </summary>
	public void SetTextUseCoroutine( Text uiText, string oldStr )
	{
		var colorList = InitalizeStr( oldStr );

		var removeColorLabelStr = oldStr;
		colorList.ForEach( o => removeColorLabelStr = removeColorLabelStr.Replace( o.color, string.Empty ) );
		SetBaseText( uiText, removeColorLabelStr );
		uiText.canvasRenderer.SetAlpha( 0 );

		ACoroutineManager.StartCoroutineTask( SetText( uiText, oldStr, removeColorLabelStr, colorList ) );
	}

	public void SetText( Text uiText, string oldStr )
	{
		var colorList = InitalizeStr( oldStr );

		var removeColorLabelStr = oldStr;
		colorList.ForEach( o => removeColorLabelStr = removeColorLabelStr.Replace( o.color, string.Empty ) );

		// A zero-sized rect falls back to LayoutElement preferred sizes, unbounded on an axis with
		// no preference.
		var responseSize = uiText.rectTransform.rect.size;
		if( responseSize.sqrMagnitude < 0.001f )
		{
			var lay = uiText.GetComponent<LayoutElement>();
			if( lay != null && lay.ignoreLayout == false )
			{
				var pW = lay.preferredWidth > 0 ? lay.preferredWidth : float.MaxValue;
				var pH = lay.preferredHeight > 0 ? lay.preferredHeight : float.MaxValue;
				responseSize = new Vector2( pW, pH );
			}
		}

		// Lines from this run report start positions in stripped-text indices.
		uiText.cachedTextGenerator.Populate( removeColorLabelStr, uiText.GetGenerationSettings( responseSize ) );

		TestFunc( uiText, oldStr, colorList );
	}

	/// <summary>
	/// Sorts tags by position and walks them in pairs (0,1), (2,3) and so on, stopping when fewer
	/// than two remain. An RTL span opened by a color tag, or a non-RTL span ended by one, has its
	/// two tags swapped.
	/// </summary>
	public static string RepairColorLabel( string context )
	{
		var colorList = InitalizeStr( context );
		colorList.Sort( ( a, b ) => a.index - b.index );
		for( var i = 0 ; i < colorList.Count && !(colorList.Count < 2 + i) ; i = i + 2 )
		{
			var currColorInfo = colorList[i];
			var nextColorInfo = colorList[i + 1];

			var tempStr = context.Substring( currColorInfo.index, nextColorInfo.index - currColorInfo.index );
			if( UPersian.Utils.UPersianUtils.IsRtl( tempStr ) )
			{
				if( currColorInfo.color != ColorEnd )
				{
					// The later tag is replaced first so the earlier tag's index stays valid.
					context = context.Substring( 0, nextColorInfo.index ) + currColorInfo.color + context.Substring( nextColorInfo.index + nextColorInfo.color.Length );
					context = context.Substring( 0, currColorInfo.index ) + nextColorInfo.color + context.Substring( currColorInfo.index + currColorInfo.color.Length );
				}
			}
			else
			{
				if( nextColorInfo.color != ColorEnd )
				{
					context = context.Substring( 0, nextColorInfo.index ) + currColorInfo.color + context.Substring( nextColorInfo.index + nextColorInfo.color.Length );
					context = context.Substring( 0, currColorInfo.index ) + nextColorInfo.color + context.Substring( currColorInfo.index + currColorInfo.color.Length );
				}
			}
		}

		return context;
	}

	/// <summary>
	/// Closing tags are collected scanning back from the end, then opening tags left to right; the
	/// list is unsorted, and with no closing tag at all nothing is returned.
	/// </summary>
	private static List<RtlColor> InitalizeStr( string oldStr )
	{
		var colorList = new List<RtlColor>();
		var endTagIndex = oldStr.LastIndexOf( ColorEnd );
		if( endTagIndex < 0 ) return colorList;

		while( endTagIndex >= 0 )
		{
			var str = ColorEnd;
			colorList.Add( new RtlColor { color = str, index = endTagIndex } );
			endTagIndex = oldStr.LastIndexOf( ColorEnd, endTagIndex );
		}

		var mc = ColorStartRegex.Matches( oldStr );
		foreach( Match match in mc )
		{
			var str = oldStr.Substring( match.Index, match.Length );
			colorList.Add( new RtlColor { color = str, index = match.Index } );
		}

		return colorList;
	}

	private static System.Collections.IEnumerator SetText( Text uiText, string oldStr, string removeColorLabelStr, List<RtlColor> colorList )
	{
		// Waits one frame, then applies the line-broken text only if BaseText still holds this
		// call's stripped text; alpha is restored either way. uiText must be an RtlText.
		yield return null;

		if( null == uiText ) yield break;

		if( ( uiText as RtlText ).BaseText == removeColorLabelStr )
		{
			TestFunc( uiText, oldStr, colorList );
			uiText.canvasRenderer.SetAlpha( 1 );
		}
		else
		{
			uiText.canvasRenderer.SetAlpha( 1 );
		}
	}

	private static void TestFunc( Text uiText, string oldStr, List<RtlColor> colorList )
	{
		if( null == uiText ) return;
		var insertColorLabelStr = InsertColorLabelWhenNewLine( oldStr, colorList, uiText.cachedTextGenerator.lines );

		var inversedInsertStr = UPersian.Utils.UPersianUtils.RtlFix( insertColorLabelStr );

		SetBaseText( uiText, inversedInsertStr );
	}

	/// <summary>
	/// A single line returns the input unchanged. Otherwise each line start maps back to the tagged
	/// string and the span up to the next line is copied. Unless the span ends in a newline, one is
	/// appended between a tag that closes the open color and one that reopens it.
	/// </summary>
	private static string InsertColorLabelWhenNewLine( string oldStr, List<RtlColor> colorList, IList<UILineInfo> lines )
	{
		if( null == lines || lines.Count <= 1 ) return oldStr;

		var lastIndex = 0;
		for( var i = 0 ; i < lines.Count ; ++i )
		{
			if( lines[i].startCharIdx >= oldStr.Length )
			{
				break;
			}
			else
			{
				lastIndex = i + 1;
			}
		}

		var insertColorLabelStr = new StringBuilder();
		bool isUseLine = false;
		for( var i = 0 ; i < lastIndex ; ++i )
		{
			int originalStartIndex = GetOriginalIndex( colorList, lines[i].startCharIdx );

			if( i == 0 && null != colorList && colorList.Count > 0 && colorList[0].index == 0 )
			{
				insertColorLabelStr.Append( colorList[0].color );
			}
			if( i < lastIndex - 1 )
			{
				int originalEndIndex = GetOriginalIndex( colorList, lines[i + 1].startCharIdx );

				var length = originalEndIndex - originalStartIndex;
				// Clamps start and length so Substring stays inside oldStr.
				originalStartIndex = Mathf.Min( originalStartIndex, oldStr.Length );
				if( originalStartIndex + length > oldStr.Length ) length = oldStr.Length - originalStartIndex;
				var tempStr = oldStr.Substring( originalStartIndex, length );
				insertColorLabelStr.Append( tempStr );

				var isRtl = UPersian.Utils.UPersianUtils.IsRtl( tempStr );
				var tempColorLabel = GetColorLabel( colorList, originalEndIndex, isRtl );
				if( insertColorLabelStr.Length > 0 && insertColorLabelStr[insertColorLabelStr.Length - 1] != '\n' && insertColorLabelStr[insertColorLabelStr.Length - 1] != '\r' )
				{
					if( tempColorLabel != null )
					{
						insertColorLabelStr.Append( isRtl ? tempColorLabel.color : RtlTextUtil.ColorEnd );
						isUseLine = true;
					}
					insertColorLabelStr.Append( '\n' );
					if( tempColorLabel != null )
					{
						insertColorLabelStr.Append( isRtl ? ColorEnd : tempColorLabel.color );
					}
				}
			}
			else
			{
				// The last line takes the rest of the tagged string.
				if( originalStartIndex < oldStr.Length ) insertColorLabelStr.Append( oldStr.Substring( originalStartIndex ) );
			}
		}

		return isUseLine ? RepairColorLabel( insertColorLabelStr.ToString() ) : insertColorLabelStr.ToString();
	}

	private static void SetBaseText( Text uiText, string context )
	{
		if( uiText is RtlText ) ( uiText as RtlText ).BaseText = context;
		else uiText.text = context;
	}

	/// <summary>
	/// Adds the lengths of all tags at or before the index, repeating with the grown index since
	/// the shift can bring more tags into range. Tags already counted are excluded. E.g. a
	/// 15-character tag at 0 maps stripped index 3 to 18.
	/// </summary>
	private static int GetOriginalIndex( List<RtlColor> colorList, int newIndex, List<RtlColor> excludeList = null )
	{
		var foundList = colorList.FindAll( o => o.index <= newIndex );
		List<RtlColor> findList;
		if( null != excludeList && excludeList.Count > 0 )
		{
			findList = new List<RtlColor>( foundList );
			findList.RemoveAll( o => excludeList.Contains( o ) );
		}
		else
		{
			findList = foundList;
		}

		if( 0 == findList.Count ) return newIndex;

		var oldIndex = newIndex;
		findList.ForEach( o => oldIndex += o.color.Length );
		return GetOriginalIndex( colorList, oldIndex, foundList );
	}

	/// <summary>
	/// For non-RTL text, returns the last tag at or before index if it opens a color. For RTL text,
	/// that tag must be a closing tag, and the nearest later tag is returned. Null otherwise.
	/// </summary>
	private static RtlColor GetColorLabel( List<RtlColor> colorList, int index, bool isRtl )
	{
		var findList = colorList.FindAll( o => o.index <= index );
		findList.Sort( ( a, b ) => a.index - b.index );
		var mainColorLabel = findList.Count > 0 ? findList[findList.Count - 1] : null;

		if( ( mainColorLabel != null && ( ( mainColorLabel.color != ColorEnd && isRtl == false ) || ( mainColorLabel.color == ColorEnd && isRtl == true ) ) ) == false )
		{
			return null;
		}

		if( isRtl == false ) return mainColorLabel;

		RtlColor nextColorLabel = null;
		var minIndex = Int32.MaxValue;
		for( int i = 0 ; i < colorList.Count ; ++i )
		{
			var tempIndex = colorList[i].index - mainColorLabel.index;
			if( tempIndex > 0 && tempIndex < minIndex )
			{
				minIndex = tempIndex;
				nextColorLabel = colorList[i];
			}
		}

		return nextColorLabel;
	}

	/// <summary>
	/// RTL content gets the closing tag first and the color tag last, the same order
	/// RepairColorLabel gives RTL spans.
	/// </summary>
	public static string CreateColorLabel( string color, string context )
	{
		if( UPersian.Utils.UPersianUtils.IsRtl( context ) )
		{
			return ColorEnd + context + color;
		}
		else
		{
			return color + context + ColorEnd;
		}
	}
}
