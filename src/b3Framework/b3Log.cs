using UnityEngine;

namespace b3Framework
{
	/// <summary>
	/// Log wrappers that print only when the core singleton is in debug mode; each call reads
	/// b3Core.instance, which creates it if needed.
	/// </summary>
	public class b3Log : MonoBehaviour
	{
		public static void Log (object message)
		{
			// only output for debugging, not in release mode
			if (b3Core.instance.mode == Mode.DebugMode) {
				Debug.Log (message);
			}
		}
		public static void Log (object message, Object context)
		{
			// only output for debugging, not in release mode
			if (b3Core.instance.mode == Mode.DebugMode) {
				Debug.Log (message, context);
			}
		}
		
		public static void LogError (object message)
		{
			// only output for debugging, not in release mode
			if (b3Core.instance.mode == Mode.DebugMode) {
				Debug.LogError (message);
			}
		}
		public static void LogError (object message, Object context)
		{
			// only output for debugging, not in release mode
			if (b3Core.instance.mode == Mode.DebugMode) {
				Debug.LogError (message, context);
			}
		}

		public static void LogWarning (object message)
		{
			// only output for debugging, not in release mode
			if (b3Core.instance.mode == Mode.DebugMode) {
				Debug.LogWarning (message);
			}
		}
		public static void LogWarning (object message, Object context)
		{
			// only output for debugging, not in release mode
			if (b3Core.instance.mode == Mode.DebugMode) {
				Debug.LogWarning (message, context);
			}
		}
	}
}
