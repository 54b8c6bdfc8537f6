using System;
using System.Globalization;
using System.Collections.Generic;

namespace ST
{
	/// <summary>
	/// One JSON object as MiniJSON reads it: numbers come as long or double, objects as
	/// dictionaries, arrays as lists. A missing key answers the default it is asked with.
	/// </summary>
	public class JSONMap
	{
		protected Dictionary<string, object>	mValues;

		public JSONMap()
			: this(null)
		{
		}

		/// <summary>
		/// The map reads and writes the given dictionary itself; null gives an empty map.
		/// </summary>
		public JSONMap(Dictionary<string, object>	iValues)
		{
			mValues	= (iValues != null) ? iValues : new Dictionary<string, object>();
		}

		/// <summary>
		/// True when the object holds at least one value.
		/// </summary>
		public bool	Is()
		{
			return	(mValues.Count > 0);
		}

		/// <summary>
		/// True for a key that is present, also when its value is a JSON null.
		/// </summary>
		public bool	Is(string	iKey)
		{
			return	mValues.ContainsKey(iKey);
		}

		public object	Get(string	iKey)
		{
			return	Is(iKey) ? mValues[iKey] : null;
		}

		public string	GetString(string	iKey, string	iDefault = null)
		{
			if(!Is(iKey))
			{
				return	iDefault;
			}

			object	aValue	= mValues[iKey];

			return	(aValue != null) ? Convert.ToString(aValue, CultureInfo.InvariantCulture) : null;
		}

		public int	GetInt(string	iKey, int	iDefault = 0)
		{
			return	Is(iKey) ? Convert.ToInt32(mValues[iKey], CultureInfo.InvariantCulture) : iDefault;
		}

		public long	GetLong(string	iKey, long	iDefault = 0)
		{
			return	Is(iKey) ? Convert.ToInt64(mValues[iKey], CultureInfo.InvariantCulture) : iDefault;
		}

		public bool	GetBool(string	iKey, bool	iDefault = false)
		{
			return	Is(iKey) ? Convert.ToBoolean(mValues[iKey], CultureInfo.InvariantCulture) : iDefault;
		}

		/// <summary>
		/// Reads an enum written by its name, e.g. "google"; a name that is no member answers the
		/// default.
		/// </summary>
		public T_ENUM	GetEnum<T_ENUM>(string	iKey, T_ENUM	iDefault)
			where T_ENUM : struct, IConvertible, IFormattable, IComparable
		{
			string	aName	= GetString(iKey);

			if(aName == null || !Enum.IsDefined(typeof(T_ENUM), aName))
			{
				return	iDefault;
			}

			return	EnumConvert<T_ENUM>.Convert(aName);
		}

		/// <summary>
		/// Null when the key is missing or its value is no object.
		/// </summary>
		public JSONMap	GetMap(string	iKey)
		{
			Dictionary<string, object>	aValues	= Get(iKey) as Dictionary<string, object>;

			return	(aValues != null) ? new JSONMap(aValues) : null;
		}

		/// <summary>
		/// Null when the key is missing or its value is no array.
		/// </summary>
		public JSONList	GetList(string	iKey)
		{
			List<object>	aValues	= Get(iKey) as List<object>;

			return	(aValues != null) ? new JSONList(aValues) : null;
		}

		public void	SetOrAddString(string	iKey, string	iValue)
		{
			mValues[iKey]	= iValue;
		}

		public void	SetOrAddLong(string	iKey, long	iValue)
		{
			mValues[iKey]	= iValue;
		}
	}
}
