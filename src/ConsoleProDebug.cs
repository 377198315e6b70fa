/*
 * Logging helpers that append a CPAPI Filter or Watch command, naming the given filter or
 * variable, to a Debug.Log message; Clear does nothing.
 */
using UnityEngine;

public static class ConsoleProDebug
{
	public static void Clear()
	{
	}
	public static void LogToFilter( string inLog, string inFilterName )
	{
		UnityEngine.Debug.Log(inLog+"\nCPAPI:{\"cmd\":\"Filter\" \"name\":\""+inFilterName+"\"}");
	}
	public static void Watch( string inName, string inValue )
	{
		UnityEngine.Debug.Log(inName+" : "+inValue+"\nCPAPI:{\"cmd\":\"Watch\" \"name\":\""+inName+"\"}");
	}
}
