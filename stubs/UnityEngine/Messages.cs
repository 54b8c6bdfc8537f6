// Stands in for the engine's own message dispatch: it calls a script's methods by name, public or private, as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		private const BindingFlags METHOD_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();

		//! @brief Calls a message that takes no value.
		internal static void Call(Object iTarget, string iName)
		{
			object aResult;
			Call(iTarget, iName, null, false, out aResult);
		}

		//! @brief Calls a message with a value, such as OnLevelWasLoaded(int).
		internal static void Call(Object iTarget, string iName, object iValue)
		{
			object aResult;
			Call(iTarget, iName, iValue, true, out aResult);
		}

		//! @brief What SendMessage and its kin call: a method taking the value, or none.
		internal static bool Send(Object iTarget, string iName, object iValue, bool iHasValue)
		{
			object aResult;
			return Call(iTarget, iName, iValue, iHasValue, out aResult);
		}

		/// <summary>
		/// Answers whether the target has the method. An exception thrown in it is logged, and the
		/// caller goes on, as in Unity.
		/// </summary>
		internal static bool Call(Object iTarget, string iName, object iValue, bool iHasValue, out object oResult)
		{
			oResult = null;
			MethodInfo aMethod = Find(iTarget.GetType(), iName, iHasValue);
			if (aMethod == null)
			{
				return false;
			}
			object[] aArguments = aMethod.GetParameters().Length == 0 ? null : new object[] { iValue };
			try
			{
				oResult = aMethod.Invoke(iTarget, aArguments);
			}
			catch (TargetInvocationException aException)
			{
				Debug.LogException(aException.InnerException);
			}
			catch (ArgumentException aException)
			{
				Debug.LogException(aException);
			}
			return true;
		}

		/// <summary>
		/// The most derived declaration of the name, private ones in base classes included; one
		/// taking a value is preferred when a value is given.
		/// </summary>
		private static MethodInfo Find(Type iType, string iName, bool iHasValue)
		{
			string aKey = iType.AssemblyQualifiedName + ":" + iName + ":" + iHasValue;
			MethodInfo aFound;
			if (sMethods.TryGetValue(aKey, out aFound))
			{
				return aFound;
			}
			for (Type aType = iType; aFound == null && aType != null && aType.Assembly != typeof(Messages).Assembly; aType = aType.BaseType)
			{
				foreach (MethodInfo aMethod in aType.GetMethods(METHOD_FLAGS))
				{
					int aCount = aMethod.GetParameters().Length;
					if (aMethod.Name != iName || aCount > 1 || aMethod.IsGenericMethodDefinition)
					{
						continue;
					}
					if (aFound == null || aCount == (iHasValue ? 1 : 0))
					{
						aFound = aMethod;
					}
				}
			}
			sMethods[aKey] = aFound;
			return aFound;
		}
	}
}
