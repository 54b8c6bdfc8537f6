using System;
using System.Collections.Generic;

namespace ST
{
	/// <summary>
	/// The JSON object of a request or a reply: built with the Add methods and written as JSON
	/// text, or read from JSON text. Text that is no JSON object reads as an empty object.
	/// </summary>
	public class JSONParameters : JSONMap
	{
		public JSONParameters()
		{
		}

		public JSONParameters(string	iJSON)
		{
			SetParameters(iJSON);
		}

		/// <summary>
		/// Replaces every value with those of the JSON text.
		/// </summary>
		public void	SetParameters(string	iJSON)
		{
			Dictionary<string, object>	aValues	= MiniJSON.Json.Deserialize(iJSON) as Dictionary<string, object>;

			mValues	= (aValues != null) ? aValues : new Dictionary<string, object>();
		}

		/// <summary>
		/// The values as JSON text.
		/// </summary>
		public string	GetParameters()
		{
			return	MiniJSON.Json.Serialize(mValues);
		}

		/// <summary>
		/// The values themselves, e.g. for a query string.
		/// </summary>
		public Dictionary<string, object>	GetDirect()
		{
			return	mValues;
		}

		public void	Clear()
		{
			mValues.Clear();
		}

		/// <summary>
		/// A key that is already present throws, as in a Dictionary; SetOrAdd replaces.
		/// </summary>
		public void	Add(string	iKey, object	iValue)
		{
			mValues.Add(iKey, iValue);
		}

		public void	AddString(string	iKey, string	iValue)
		{
			Add(iKey, iValue);
		}

		public void	AddInt(string	iKey, int	iValue)
		{
			Add(iKey, iValue);
		}

		public void	AddLong(string	iKey, long	iValue)
		{
			Add(iKey, iValue);
		}

		/// <summary>
		/// An enum is written by its name.
		/// </summary>
		public void	AddEnum<T_ENUM>(string	iKey, T_ENUM	iValue)
			where T_ENUM : struct, IConvertible, IFormattable, IComparable
		{
			Add(iKey, EnumConvert<T_ENUM>.Convert(iValue));
		}
	}
}
