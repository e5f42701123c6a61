/*
 * Central static access point for screen sizes read from the tk2d camera, sprite bounds, network
 * reachability and a global speed factor, and its Awake starts the framework's singletons. Each
 * screen getter reads tk2dCamera.Instance on every call and returns 0 when no camera exists, so
 * layout code that runs before the camera is ready gets zero sizes.
 */
using UnityEngine;

namespace b3Framework
{
	[ExecuteInEditMode]
	public class b3Core :  b3Singleton<b3Core> {

		public static float screenWidth;
		public static float screenHeight;

		public static float gameSpeed = 1;
		public Mode mode;
	
		public static Vector3 topLeftCorner;
		public static Vector3 bottomLeftCorner;
		public static Vector3 topRightCorner;
		public static Vector3 bottomRightCorner;

		public static float actualScreenWidth {
			get {
				if (tk2dCamera.Instance != null) {
					return tk2dCamera.Instance.ScreenExtents.size.x;
				} else {
					return 0;
				}
			}
		}
		
		public static float actualScreenHeight {
			get {
				if (tk2dCamera.Instance != null) {
					return tk2dCamera.Instance.ScreenExtents.size.y;
				} else {
					return 0;	
				}
			}
		}
		
		public static float nativeScreenWidth {
			get {
				if (tk2dCamera.Instance != null) {
					return tk2dCamera.Instance.nativeResolutionWidth;
				} else {
					return 0;
				}
			}
		}
		
		public static float nativeScreenHeight {
			get {
				if (tk2dCamera.Instance != null) {
					return tk2dCamera.Instance.nativeResolutionHeight;
				} else {
					return 0;
				}
			}
		}

		/// <summary>
		/// Because of ExecuteInEditMode this also runs in the editor, so the singletons below are
		/// created in edit mode too, in this order.
		/// </summary>
		private void Awake () {
			b3Core.Initiliaze();
			GameData.Initiliaze();
			b3Analytics.Initiliaze();
			b3Ads.Initiliaze();
			b3Audio.Initiliaze();
		}

		/// <summary>
		/// Checks the object's own MeshRenderer first, then the first one found among its children.
		/// With neither, it returns a zero-size Bounds at the origin, so layout code treats the
		/// sprite as a single point.
		/// </summary>
		public static Bounds GetSpriteBounds(GameObject o) {			
			if (o.GetComponent<MeshRenderer>()) {
				return o.GetComponent<MeshRenderer>().bounds;
			} else if (o.GetComponentInChildren<MeshRenderer>()) {
				return o.GetComponentInChildren<MeshRenderer>().bounds;
			}
			return new Bounds();
		}
		
		public static bool connectedToInternet {
			get {
				// This is true for carrier or local-network reachability; it reports the device's
				// network status, not whether any server answers.
				return !(Application.internetReachability == NetworkReachability.NotReachable);
			}
		}
	}
}
