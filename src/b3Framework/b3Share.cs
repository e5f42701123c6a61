/*
 * Captures the current screen to a PNG file and, outside the editor, opens the Android share sheet
 * with that image, text and subject. Share fills in a default path and starts the ShareScreenshot
 * coroutine. The coroutine runs optional callbacks around the capture, so UI can be hidden for the
 * shot and restored afterwards.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

namespace b3Framework
{
	public class b3Share : b3Singleton<b3Share>
	{
		public string screenShotName = "screenshot.png";

		public void Share (string shareText, string imagePath, string url, string subject = "",
		                  UnityAction actionBeforeScreenshot = null, UnityAction actionAfterScreenshot = null)
		{
			// Only an exactly empty string triggers the default file under persistentDataPath;
			// null does not.
			if (imagePath == string.Empty) {
				imagePath = Path.Combine (Application.persistentDataPath, screenShotName);
			}

			StartCoroutine (ShareScreenshot (shareText, imagePath, url, subject, actionBeforeScreenshot, actionAfterScreenshot));
		}

		public IEnumerator ShareScreenshot (string shareText, string imagePath, string url, string subject = "",
		                                   UnityAction actionBeforeScreenshot = null, UnityAction actionAfterScreenshot = null)
		{
			if (actionBeforeScreenshot != null) {
				actionBeforeScreenshot ();
			}

			// Waits for two frame ends so changes made by actionBeforeScreenshot are rendered
			// before ReadPixels copies the screen.
			yield return new WaitForEndOfFrame ();
			yield return new WaitForEndOfFrame ();

			// A full-screen RGB24 texture with mipmaps; ReadPixels copies into it from the active
			// render target.
			Texture2D screenTexture = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, true);

			screenTexture.ReadPixels (new Rect (0, 0, Screen.width, Screen.height), 0, 0);
			screenTexture.Apply ();

			if (actionAfterScreenshot != null) {
				actionAfterScreenshot ();
			}

			byte[] dataToSave = screenTexture.EncodeToPNG ();
			Destroy (screenTexture);

			// Any existing file at this path is overwritten.
			File.WriteAllBytes (imagePath, dataToSave);

			if (!Application.isEditor) {
				AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
				AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");

				intentObject.Call<AndroidJavaObject> ("setAction", intentClass.GetStatic<string> ("ACTION_SEND"));

				AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri");
				AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject> ("parse", "file://" + imagePath);

				intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_STREAM"), uriObject);
				intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_TEXT"), shareText);
				intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string> ("EXTRA_SUBJECT"), subject);
				intentObject.Call<AndroidJavaObject> ("setType", "image/png");

				AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");

				currentActivity.Call ("startActivity", intentObject);
			}
		}
	}
}
