using UnityEngine;

namespace b3Framework
{
	public static class b3GameObjectExtensions
	{
		/// <summary>
		/// Destroys every T on the object; an object without one is left as it is.
		/// </summary>
		public static void RemoveComponentsIfExists<T> (this GameObject gameObject) where T : Component
		{
			foreach (T component in gameObject.GetComponents<T>()) {
				Object.Destroy (component);
			}
		}
	}
}
