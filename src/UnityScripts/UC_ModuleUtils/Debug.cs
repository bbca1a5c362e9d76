/*
 * Replaces UnityEngine.Debug for scripts in the global namespace, which resolve the name Debug to
 * this class before the imported one. Two properties forward to Unity. Every method marked
 * Conditional on ENABLE_LOG has its calls, arguments included, removed at compile time unless that
 * symbol is defined. Their bodies are empty either way, so logging and drawing calls do nothing.
 */
using System;
using System.Diagnostics;
using UnityEngine;

public class Debug
{
	public static bool developerConsoleVisible
	{
		get
		{
			// Forwards to Unity's own property, so this value stays live whether or not ENABLE_LOG
			// is defined.
			return UnityEngine.Debug.developerConsoleVisible;
		}
		set
		{
			UnityEngine.Debug.developerConsoleVisible = value;
		}
	}

	public static bool isDebugBuild
	{
		get
		{
			return UnityEngine.Debug.isDebugBuild;
		}
	}

	[Conditional("ENABLE_LOG")]
	public static void Break()
	{
	}

	[Conditional("ENABLE_LOG")]
	public static void ClearDeveloperConsole()
	{
	}

	[Conditional("ENABLE_LOG")]
	public static void DebugBreak()
	{
	}

	[Conditional("ENABLE_LOG")]
	public static void DrawLine(Vector3 start, Vector3 end)
	{
	}

	[Conditional("ENABLE_LOG")]
	public static void DrawLine(Vector3 start, Vector3 end, Color color)
	{
	}

	[Conditional("ENABLE_LOG")]
	public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
	{
	}

	[Conditional("ENABLE_LOG")]
	public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest)
	{
	}

	[Conditional("ENABLE_LOG")]
	public static void DrawRay(Vector3 start, Vector3 dir)
	{
	}

	[Conditional("ENABLE_LOG")]
	public static void DrawRay(Vector3 start, Vector3 dir, Color color)
	{
	}

	[Conditional("ENABLE_LOG")]
	public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
	{
	}

	[Conditional("ENABLE_LOG")]
	public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest)
	{
	}

	[Conditional("ENABLE_LOG")]
	public static void Log(object message)
	{
	}

	[Conditional("ENABLE_LOG")]
	public static void Log(object message, UnityEngine.Object context)
	{
	}

	[Conditional("ENABLE_LOG")]
	public static void LogError(object message)
	{
	}

	/// <summary>
	/// Has no Conditional attribute, so calls and their argument evaluation stay compiled in,
	/// though the body does nothing.
	/// </summary>
	public static void LogErrorFormat(object message, params object[] objects)
	{
	}

	[Conditional("ENABLE_LOG")]
	public static void LogError(object message, UnityEngine.Object context)
	{
	}

	[Conditional("ENABLE_LOG")]
	public static void LogException(Exception exception)
	{
	}

	[Conditional("ENABLE_LOG")]
	public static void LogException(Exception exception, UnityEngine.Object context)
	{
	}

	[Conditional("ENABLE_LOG")]
	public static void LogWarning(object message)
	{
	}

	[Conditional("ENABLE_LOG")]
	public static void LogWarning(object message, UnityEngine.Object context)
	{
	}
}
