/*
 * A static logging facade. The three Log overloads forward to UnityEngine.Debug.Log, and the
 * format overload builds its text with string.Format first. Every LogDebug, LogWarning, LogError
 * and LogException overload has an empty body, so those calls produce no output. This includes the
 * LogError calls made by ST_GameData.
 */
using System;
using UnityEngine;

namespace ST {
public static class Debug {
	public static void Log( object iObject )
	{
		UnityEngine.Debug.Log( iObject );
	}
	public static void Log( string iString )
	{
		UnityEngine.Debug.Log( iString );
	}
	public static void Log( string iFormat, params object[] iParameters )
	{
		// string.Format throws FormatException when iFormat refers to a placeholder index beyond
		// the supplied parameters.
		UnityEngine.Debug.Log( string.Format( iFormat, iParameters ) );
	}
	
	public static void LogDebug( object iObject )
	{
	}
	public static void LogDebug( string iString )
	{
	}
	public static void LogDebug( string iFormat, params object[] iParameters )
	{
	}
	
	public static void LogWarning( object iObject )
	{
	}
	public static void LogWarning( string iString )
	{
	}
	public static void LogWarning( string iFormat, params object[] iParameters )
	{
	}
	
	public static void LogError( object iObject )
	{
	}
	public static void LogError( string iString )
	{
	}
	public static void LogError( string iFormat, params object[] iParameters )
	{
	}
	
	public static void LogException( Exception iException )
	{
	}
}
} // namespace ST
