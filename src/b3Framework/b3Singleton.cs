/*
 * Generic base that keeps one component of type T on a shared GameObject named b3Obj, which
 * survives scene loads. Static fields are separate for each T, so each subclass has its own
 * instance, while all of them find the same object by name. The instance getter and Initiliaze
 * create that object and component on demand, and _ForceSingleton strips T from other objects.
 */
using UnityEngine;

namespace b3Framework
{
	public class b3Singleton<T> : MonoBehaviour where T : b3Singleton<T>
	{
		private static GameObject singleton;
		protected static T _instance;
		
		public static T instance {
			get {
				if (_instance == null) {
					_ForceSingleton();
					_instance = singleton.GetComponent<T> ();
					if (_instance == null) {
						singleton.AddComponent<T>();
						_instance = singleton.GetComponent<T> ();
					}
					DontDestroyOnLoad (_instance.gameObject);
				}
				return _instance;
			}
		}
		
		/// <summary>
		/// Initiliaze singleton object.
		/// </summary>
		public static void Initiliaze ()
		{
			_ForceSingleton();
			if (_instance == null) {
				_instance = instance;
			}
		}

		private static void _ForceSingleton ()
		{
			if (singleton == null) {
				singleton = GameObject.Find ("b3Obj");
				if (singleton == null) {
					singleton = new GameObject ();
					singleton.name = "b3Obj";
				}
			}
			foreach (T instance in FindObjectsOfType<T>()) {
				if (instance.gameObject.name != "b3Obj") {
					instance.gameObject.RemoveComponentsIfExists<T>();
				}
			}
		}
		
		// Derived classes override AwakeEx instead of Awake()
		private void Awake () {
			// Only the first component to wake claims the instance; AwakeEx runs for every one.
			if (_instance == null) {
				_instance = this as T;
				DontDestroyOnLoad(_instance);
				Initiliaze ();
			}
			AwakeEx ();
		}
		
		protected virtual void AwakeEx ()
		{
		}
		
		protected virtual void OnDestroyEx ()
		{
		}
		
		private void OnDestroy ()
		{
			OnDestroyEx ();
		}
	}
}
