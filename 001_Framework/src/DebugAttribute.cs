/*
 * Marks static fields, properties and methods as debug-menu entries and drives them through
 * reflection. A path string names each entry, and an optional default value fixes the parameter
 * type. SetMemberInfo binds the attribute to its member, works out the input kind from the
 * member's type and reads the current value. SetStrValue then parses text into paramObj, and
 * Invoke pushes that value into the member. Clicked toggles bools before invoking, and LoadParam
 * restores a saved value only when its version and type name match.
 */
using System;
using System.Reflection;
using UnityEngine;

#region DebugAttritube

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method | AttributeTargets.Property)]
public class DebugAttribute: Attribute
{
	public Type objectType;
	/// <summary>
	/// Bool entries toggle on click, String entries keep raw text, Other entries are parsed through
	/// a static Parse(string), and None entries have no value to edit.
	/// </summary>
	public enum ParamType
	{
		None,
		Bool,
		String,
		Other
	}
	public ParamType paramType = ParamType.None;
	/// <summary>
	/// Set by InitParamType for Other kinds; when it is null, SetStrValue stores the raw text
	/// instead.
	/// </summary>
	public MethodInfo parseMethod;
	public object paramObj;
	public int version = 1;//use for your data changed...
	public string MenuItem;
	public MethodInfo Method;
	public FieldInfo Field;
	public PropertyInfo Property;
	public MemberInfo memberInfo;

	public bool SaveData = false;

	public DebugAttribute(string menuItem)
	{
		this.MenuItem = menuItem;

		paramType = ParamType.None;
	}

	/// <summary>
	/// The runtime type of defaultObj fixes objectType; with a null default, paramType stays None
	/// until SetMemberInfo supplies a type.
	/// </summary>
	public DebugAttribute(string menuItem, object defaultObj, bool SaveData = false, int version = 1)
		: this(menuItem)
	{

		this.paramObj = defaultObj;
		if (defaultObj != null)
		{
			objectType = defaultObj.GetType();
			InitParamType();
		}

		this.SaveData = SaveData;
		this.version = version;
	}

	/// <summary>
	/// Types are matched by simple name; for example int has the name "Int32" and a Parse(string),
	/// so it becomes Other, while a type with no such method becomes None and an error is logged.
	/// </summary>
	public void InitParamType()
	{
		if (objectType == null)
		{
			paramType = ParamType.None;
			return;
		}

		switch (objectType.Name)
		{
			case "String":
				paramType = ParamType.String;
				return;
			case "Boolean":
				paramType = ParamType.Bool;
				return;
				
		}
		{
			parseMethod = objectType.GetMethod("Parse", new Type[] { typeof(string) });

			if (parseMethod == null)
			{
				paramType = ParamType.None;
				Debug.LogErrorFormat("unSupport Type: {0} , Please Custom static Parse Method！", objectType.Name);
				return;
			}
		}

		paramType = ParamType.Other;
		
	}

	/// <summary>
	/// For fields and properties, the member's declared type replaces the default object's type,
	/// and the member's live value replaces the default; methods keep the constructor's type and
	/// default.
	/// </summary>
	public void SetMemberInfo(MemberInfo memberInfo)
	{
		this.memberInfo = memberInfo;
		switch (memberInfo.MemberType)
		{
			case MemberTypes.Method:
				Method = memberInfo as MethodInfo;
				break;
			case MemberTypes.Field:
				Field = memberInfo as FieldInfo;
				objectType = Field.FieldType;
				InitParamType();
				ReadAttrValue();
				break;
			case MemberTypes.Property:
				Property = memberInfo as PropertyInfo;
				objectType = Property.PropertyType;
				InitParamType();
				ReadAttrValue();
				break;
		}
	}

	public bool ParamEditable { get { return paramType != ParamType.Bool && paramType != ParamType.None; } }

	/// <summary>
	/// Returns true only when the parsed value differs from the previous one; for example "5" over
	/// an existing 5 returns false, and a parse exception is logged and returns false.
	/// </summary>
	public bool SetStrValue(string strData)
	{
		bool ret = false;
		try
		{
			object oldParamObj = ParamObject;
			if (parseMethod != null)
			{
				paramObj = parseMethod.Invoke(null, new object[] { strData });
			}
			else
			{
				paramObj = strData;
			}

			ret = !paramObj.Equals(oldParamObj);
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.ToString());
		}
		return ret;
	}

	public void Clicked()
	{
		try
		{
			if (paramType == ParamType.Bool)
			{
				paramObj = !(bool)paramObj;
			}

			Invoke();
		}
		catch (Exception ex)
		{
			Debug.LogError(ex.Message + "   " + ex.ToString());
		}
	}

	/// <summary>
	/// A saved entry is applied only if its version and type name both match, so raising version in
	/// the attribute ignores older saved data; Invoke runs only when the value actually changed.
	/// </summary>
	public void LoadParam(Debug_Menu.MenuParam param)
	{
		try
		{
			if (
				objectType != null
				&& param.version == version
				&& objectType.Name == param.typeName
			)
			{
				if (SetStrValue(param.value))
				{
					Invoke();
				}
			}
		}
		catch (Exception ex)
		{
			Debug.LogError("[DebugAttr]" + ex.StackTrace);
		}
	}

	/// <summary>
	/// A null value calls the method with no arguments, otherwise with one; every target is static,
	/// so null is passed as the instance.
	/// </summary>
	public void Invoke()
	{
		object obj = ParamObject;
		object[] param = obj == null ? new object[] { } : new object[] { obj };
		switch (memberInfo.MemberType)
		{
			case MemberTypes.Method:
				Method.Invoke(null, param);
				break;
			case MemberTypes.Property:
				MethodInfo SetMethod = Property.GetSetMethod();
				if (SetMethod != null)
					SetMethod.Invoke(null, param);
				break;
			case MemberTypes.Field:
				Field.SetValue(null, obj);
				break;
		}
	}

	/// <summary>
	/// Methods hold no value; a property is read only when it has a getter.
	/// </summary>
	public void ReadAttrValue()
	{
		switch (memberInfo.MemberType)
		{
			case MemberTypes.Method:
				break;
			case MemberTypes.Property:
				MethodInfo GetMethod = Property.GetGetMethod();
				if (GetMethod != null)
				{
					paramObj = GetMethod.Invoke(null, new object[] { });
				}
				break;
			case MemberTypes.Field:
				paramObj = Field.GetValue(null);
				break;
		}
	}

	public object ParamObject
	{
		get
		{
			return paramObj;
		}
	}
}

#endregion
