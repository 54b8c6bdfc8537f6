/*
 * Helpers for calling Java through Unity's AndroidJNI: joining slash-separated names, finding a
 * class, and packing C# arguments into the jvalue array the Call...Method functions take.
 */
using System;
using UnityEngine;

namespace ST
{
	public class JNIUtility
	{
			/// <summary>
			/// One zeroed jvalue rather than an empty array, passed for Java methods that take no
			/// arguments.
			/// </summary>
			public static readonly jvalue[]	NO_PARAMS	= new jvalue[]{new jvalue()};

			public static string	CombinePackage(string	iFirst, string	iSecond)
			{
				return	iFirst + "/" + iSecond;
			}

			public static IntPtr	GetClass(string	iClass_FullName)
			{
				IntPtr	aClass_Activity	= AndroidJNI.FindClass(iClass_FullName);
				if(IntPtr.Zero.Equals(aClass_Activity))
				{
					Debug.LogError("Class \"{0}\" is not found.", iClass_FullName);
					// A failed FindClass leaves a Java exception pending, which has to be cleared
					// before further JNI calls.
					AndroidJNI.ExceptionClear();
				}

				return	aClass_Activity;
			}

			public static jvalue[]	MakeParams(params object[]	iParams)
			{
				jvalue[]	aValues	= new jvalue[iParams.Length];
				for(int	i=0;i<iParams.Length;++i)
				{
					jvalue	aValue	= new jvalue();

					object	aParam	= iParams[i];
					// Chosen by exact runtime type, so a null element throws here and a type not
					// listed goes to the IntPtr cast.
					System.Type	aType	= aParam.GetType();
					if(aType == typeof(bool))
					{
						aValue.z	= (bool)aParam;
					}
					else if(aType == typeof(byte))
					{
						aValue.b	= (byte)aParam;
					}
					else if(aType == typeof(char))
					{
						aValue.c	= (char)aParam;
					}
					else if(aType == typeof(short))
					{
						aValue.s	= (short)aParam;
					}
					else if(aType == typeof(int))
					{
						aValue.i	= (int)aParam;
					}
					else if(aType == typeof(long))
					{
						aValue.j	= (long)aParam;
					}
					else if(aType == typeof(float))
					{
						aValue.f	= (float)aParam;
					}
					else if(aType == typeof(double))
					{
						aValue.d	= (double)aParam;
					}
					else if(aType == typeof(string))
					{
						aValue.l	= AndroidJNI.NewStringUTF((string)aParam);
					}
					else
					{
						aValue.l	= (IntPtr)aParam;
					}

					aValues[i]	= aValue;
				}

				return	aValues;
			}
	}
}
