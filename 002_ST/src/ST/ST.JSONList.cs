using System;
using System.Globalization;
using System.Collections.Generic;

namespace ST
{
	/// <summary>
	/// One JSON array as MiniJSON reads it, read by index.
	/// </summary>
	public class JSONList
	{
		private List<object>	mValues;

		public JSONList(List<object>	iValues)
		{
			mValues	= iValues;
		}

		public int	GetCount()
		{
			return	mValues.Count;
		}

		/// <summary>
		/// Null for an item that is no object.
		/// </summary>
		public JSONMap	GetMap(int	iIndex)
		{
			Dictionary<string, object>	aValues	= mValues[iIndex] as Dictionary<string, object>;

			return	(aValues != null) ? new JSONMap(aValues) : null;
		}

		public string	GetString(int	iIndex)
		{
			object	aValue	= mValues[iIndex];

			return	(aValue != null) ? Convert.ToString(aValue, CultureInfo.InvariantCulture) : null;
		}
	}
}
