/*
 * Builds JNI type descriptors from single-letter primitive codes, L...; class names, a [ prefix
 * for arrays and (arguments)return for methods.
 */
using UnityEngine;

namespace ST
{
	public class JNISignature
	{
			public const string	VOID	= "V";
			public const string	BOOL	= "Z";
			public const string	BYTE	= "B";
			public const string	CHAR	= "C";
			public const string	SHORT	= "S";
			public const string	INT		= "I";
			public const string	LONG	= "J";
			public const string	FLOAT	= "F";
			public const string	DOUBLE	= "D";

			public const string	STRING	= "Ljava/lang/String;";

			private static readonly string	CLASS		= "L{0};";
			private static readonly string	ARRAY		= "[{0}";
			private static readonly string	FUNCTION	= "({0}){1}";

			/// <summary>
			/// Takes a slash-separated name as CombinePackage builds it, e.g. "a/b/C" becomes
			/// "La/b/C;".
			/// </summary>
			public static string	Class(string	iClassName)
			{
				return	string.Format(CLASS, iClassName);
			}

			public static string	Array(string	iSignature)
			{
				return	string.Format(ARRAY, iSignature);
			}

			/// <summary>
			/// Arguments are joined in order, e.g. Function(VOID, STRING, LONG) gives
			/// "(Ljava/lang/String;J)V" and Function(BOOL) gives "()Z".
			/// </summary>
			public static string	Function(string	iReturn, params string[]	iArguments)
			{
				string	aArgumentSignature	= string.Empty;

				for(int	i=0;i<iArguments.Length;++i)
				{
					aArgumentSignature	+= iArguments[i];
				}

				return	string.Format(FUNCTION, aArgumentSignature, iReturn);
			}
	}
}
