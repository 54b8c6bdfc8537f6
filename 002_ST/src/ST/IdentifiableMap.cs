/*
 * Dictionary built from an array of items keyed by their own IDs; an item whose ID equals the
 * given invalid ID, or repeats an earlier one, is logged as an error and skipped. Get returns
 * default for a missing key instead of throwing.
 */
using System;
using System.Security;
using System.Collections.Generic;
using UnityEngine;

namespace ST
{
	public class IdentifiableMap<T_ID, T_VALUE>
		:	Dictionary<T_ID, T_VALUE>
			where T_VALUE : IIdentifiable<T_ID>
	{
		private readonly T_ID	mInvalidID;

		public IdentifiableMap(T_VALUE[]	iArray, T_ID	iInvalidID = default(T_ID))
		{
			mInvalidID	= iInvalidID;

			if(iArray == null)
			{
				return;
			}

			for(int	i=0;i<iArray.Length;++i)
			{
				T_ID	aID	= iArray[i].GetID();

				if(IsEqual(aID, mInvalidID))
				{
					Debug.LogError("IdentifiableMap<{0}> : invalid id [{1}] = {2}", typeof(T_VALUE), i, aID);
				}
				else if(ContainsKey(aID))
				{
					Debug.LogError("IdentifiableMap<{0}> : overlap id [{1}] = {2}", typeof(T_VALUE), i, aID);
				}
				else
				{
					Add(aID, iArray[i]);
				}
			}
		}

		public T_VALUE	Get(T_ID	iID)
		{
			T_VALUE	aValue;
			if(!TryGetValue(iID, out aValue))
			{
				aValue	= default(T_VALUE);
			}

			return	aValue;
		}

		public static bool	IsEqual(T_ID	iValue0, T_ID	iValue1)
		{
			return	EqualityComparer<T_ID>.Default.Equals(iValue0, iValue1);
		}
	}
}
