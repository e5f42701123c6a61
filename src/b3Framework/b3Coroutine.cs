using System;
using System.Collections;

namespace b3Framework
{
	public static class b3Coroutine
	{
		/// <summary>
		/// Waits a frame at a time while the condition holds.
		/// </summary>
		public static IEnumerator WaitWhile (Func<bool> condition)
		{
			while (condition ()) {
				yield return null;
			}
		}
	}
}
