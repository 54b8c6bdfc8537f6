// Stands in for the engine's own serializer: which fields it keeps, how Instantiate copies them, and how an asset's data (JSON here) fills them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	/// <summary>
	/// A field is kept when it is public, not static, readonly or [NonSerialized], and of a kind
	/// the engine keeps: a primitive, an enum, a string, an engine value (Vector3, Color, ...), a
	/// reference to an engine object, a [Serializable] class or struct of the project, or an array
	/// or List of these.
	/// </summary>
	internal static class Serialization
	{
		private const int MAX_DEPTH = 7;
		private const BindingFlags FIELD_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;

		//========================================================================
		//	Instantiate.
		//========================================================================
		//! @brief Copies the kept fields; references to copied objects point to their copies.
		internal static void CopyFields(object iFrom, object iTo, Dictionary<Object, Object> iCopies)
		{
			CopyFields(iFrom, iTo, iCopies, 0);
		}

		internal static ScriptableObject CloneScriptable(ScriptableObject iOriginal)
		{
			if (iOriginal == null)
			{
				return null;
			}
			ScriptableObject aCopy = ScriptableObject.Create(iOriginal.GetType());
			CopyFields(iOriginal, aCopy, new Dictionary<Object, Object> { { iOriginal, aCopy } });
			aCopy.name = iOriginal.name + "(Clone)";
			aCopy.Wake();
			return aCopy;
		}

		//========================================================================
		//	Asset data.
		//========================================================================
		/// <summary>
		/// Fills the kept fields named in the JSON object; the others keep their initial values.
		/// Enums are read by name, ScriptableObject values are created as instances, and a string
		/// in place of another engine object is loaded from Resources by that path.
		/// </summary>
		internal static void Fill(object iTarget, JObject iData)
		{
			Fill(iTarget, iData, 0);
		}

		//========================================================================
		//	Private.
		//========================================================================
		private static IEnumerable<FieldInfo> GetKeptFields(Type iType)
		{
			for (Type aType = iType; aType != null; aType = aType.BaseType)
			{
				foreach (FieldInfo aField in aType.GetFields(FIELD_FLAGS))
				{
					if (!aField.IsInitOnly && !aField.IsLiteral && !aField.IsNotSerialized && IsKept(aField.FieldType))
					{
						yield return aField;
					}
				}
			}
		}

		private static bool IsKept(Type iType)
		{
			if (iType.IsPrimitive || iType.IsEnum || iType == typeof(string) || typeof(Object).IsAssignableFrom(iType)
				|| (iType.IsValueType && iType.Assembly == typeof(Object).Assembly))
			{
				return true;
			}
			Type aElement = GetElementType(iType);
			if (aElement != null)
			{
				return GetElementType(aElement) == null && IsKept(aElement);
			}
			return iType.IsSerializable && !iType.IsAbstract && !iType.IsGenericType && !typeof(Delegate).IsAssignableFrom(iType)
				&& !(iType.Namespace ?? "").StartsWith("System");
		}

		//! @brief The element type of an array or a List, else null.
		private static Type GetElementType(Type iType)
		{
			if (iType.IsArray)
			{
				return iType.GetArrayRank() == 1 ? iType.GetElementType() : null;
			}
			return iType.IsGenericType && iType.GetGenericTypeDefinition() == typeof(List<>) ? iType.GetGenericArguments()[0] : null;
		}

		private static object CreateValue(Type iType)
		{
			if (iType.IsValueType || iType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(iType, true);
			}
			return FormatterServices.GetUninitializedObject(iType);
		}

		private static IList CreateList(Type iType, Type iElement, int iCount)
		{
			return iType.IsArray ? (IList) Array.CreateInstance(iElement, iCount) : (IList) Activator.CreateInstance(iType);
		}

		private static void CopyFields(object iFrom, object iTo, Dictionary<Object, Object> iCopies, int iDepth)
		{
			foreach (FieldInfo aField in GetKeptFields(iFrom.GetType()))
			{
				aField.SetValue(iTo, Copy(aField.GetValue(iFrom), aField.FieldType, iCopies, iDepth));
			}
		}

		//! @brief A kept value as the engine copies it: no null string, array, List or class is left.
		private static object Copy(object iValue, Type iType, Dictionary<Object, Object> iCopies, int iDepth)
		{
			if (typeof(Object).IsAssignableFrom(iType))
			{
				Object aCopy;
				return iValue != null && iCopies.TryGetValue((Object) iValue, out aCopy) ? aCopy : iValue;
			}
			if (iType.IsPrimitive || iType.IsEnum || (iType.IsValueType && iType.Assembly == typeof(Object).Assembly))
			{
				return iValue;
			}
			if (iType == typeof(string))
			{
				return iValue ?? "";
			}
			Type aElement = GetElementType(iType);
			if (aElement != null)
			{
				IList aFrom = (IList) iValue ?? new object[0];
				IList aList = CreateList(iType, aElement, aFrom.Count);
				for (int i = 0; i < aFrom.Count; ++i)
				{
					object aItem = Copy(aFrom[i], aElement, iCopies, iDepth);
					if (iType.IsArray)
					{
						aList[i] = aItem;
					}
					else
					{
						aList.Add(aItem);
					}
				}
				return aList;
			}
			if (iDepth >= MAX_DEPTH)
			{
				return null;
			}
			object aResult = CreateValue(iType);
			if (iValue != null)
			{
				CopyFields(iValue, aResult, iCopies, iDepth + 1);
			}
			return aResult;
		}

		private static void Fill(object iTarget, JObject iData, int iDepth)
		{
			foreach (FieldInfo aField in GetKeptFields(iTarget.GetType()))
			{
				JToken aToken;
				if (iData.TryGetValue(aField.Name, out aToken))
				{
					aField.SetValue(iTarget, Read(aToken, aField.FieldType, iDepth));
				}
			}
		}

		private static object Read(JToken iToken, Type iType, int iDepth)
		{
			if (iToken == null || iToken.Type == JTokenType.Null)
			{
				return iType.IsValueType ? Activator.CreateInstance(iType) : null;
			}
			if (iType.IsEnum)
			{
				return iToken.Type == JTokenType.String ? Enum.Parse(iType, (string) iToken) : Enum.ToObject(iType, (long) iToken);
			}
			if (iType.IsPrimitive || iType == typeof(string))
			{
				return iToken.ToObject(iType);
			}
			if (typeof(ScriptableObject).IsAssignableFrom(iType) && iToken is JObject)
			{
				ScriptableObject aInstance = ScriptableObject.Create(iType);
				Fill(aInstance, (JObject) iToken, iDepth + 1);
				aInstance.Wake();
				return aInstance;
			}
			if (typeof(Object).IsAssignableFrom(iType))
			{
				return iToken.Type == JTokenType.String ? Resources.Load((string) iToken, iType) : null;
			}
			Type aElement = GetElementType(iType);
			if (aElement != null)
			{
				JArray aItems = (JArray) iToken;
				IList aList = CreateList(iType, aElement, aItems.Count);
				for (int i = 0; i < aItems.Count; ++i)
				{
					object aItem = Read(aItems[i], aElement, iDepth);
					if (iType.IsArray)
					{
						aList[i] = aItem;
					}
					else
					{
						aList.Add(aItem);
					}
				}
				return aList;
			}
			object aValue = CreateValue(iType);
			if (iDepth < MAX_DEPTH)
			{
				Fill(aValue, (JObject) iToken, iDepth + 1);
			}
			return aValue;
		}
	}
}
