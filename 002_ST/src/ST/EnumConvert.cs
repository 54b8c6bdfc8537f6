/*
 * Converts between an enum value and its name and keeps both in step; a name that fails to parse
 * yields the enum's default value rather than throwing.
 */
namespace ST
{
	public class EnumConvert<T_ENUM>
		where T_ENUM : struct, System.IComparable, System.IFormattable, System.IConvertible
	{
		private T_ENUM	mEnum;
		private string	mString;

		public EnumConvert()
			: this(default(T_ENUM))
		{
		}

		public EnumConvert(T_ENUM	iEnum)
		{
			Set(iEnum);
		}

		public EnumConvert(string	iString)
		{
			Set(iString);
		}

		public static T_ENUM	Convert(string	iString)
		{
			T_ENUM	aEnum	= default(T_ENUM);

			try
			{
				aEnum	= (T_ENUM)System.Enum.Parse(typeof(T_ENUM), iString);
			}
			catch
			{
			}

			return	aEnum;
		}

		public static string	Convert(T_ENUM	iEnum)
		{
			return	iEnum.ToString();
		}

		public T_ENUM	GetEnum()
		{
			return	mEnum;
		}

		public string	GetString()
		{
			return	mString;
		}

		public void	Set(T_ENUM	iEnum)
		{
			mEnum	= iEnum;
			mString	= mEnum.ToString();
		}

		public void	Set(string	iString)
		{
			try
			{
				Set((T_ENUM)System.Enum.Parse(typeof(T_ENUM), iString));
			}
			catch
			{
				// A null or unknown name lands here and stores default(T_ENUM), the zero value, so
				// a bad name reads the same as a zero member.
				Set(default(T_ENUM));
			}
		}
	}
}
