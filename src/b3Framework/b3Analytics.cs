/*
 * Wraps a GoogleAnalyticsV3 component kept on this singleton's GameObject. AwakeEx loads and
 * configures it when online and enabled. Each public Log method drops the call while offline and
 * otherwise starts a coroutine. The coroutine reloads the component if the static reference is
 * null, checks the arguments are non-null, and forwards them to the plugin. Settings come from
 * GameData.Config under the Analytics section.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using b3Framework;

namespace b3Framework
{
	/// <summary>
	/// Easy to use GoogleAnalytics wrapper, allows logging of screen view, event and transaction.
	/// </summary>
	public class b3Analytics : b3Singleton<b3Analytics>
	{
		#region Variables
		/// <summary>
		/// Static and shared; it stays null until LoadGoogleAnalytics runs, and every log coroutine
		/// reloads it on demand.
		/// </summary>
		public static GoogleAnalyticsV3 googleAnalytics;

		public bool EnableGoogleAnalytics = true;
		#endregion
		
		#region General
		/// <summary>
		/// Suffix for the bundle id key, so with "Android" the key read is "BundleIDAndroid".
		/// </summary>
		public static string platformID = "Android";
		/// <summary>
		/// The base AwakeEx runs first, then analytics is set up.
		/// </summary>
		protected override void AwakeEx ()
		{
			base.AwakeEx ();
			
			SetupAnalytics();
		}
		#endregion
		
		#region GoogleAnalytics Setup
		public void SetupAnalytics()
		{
			if(b3Core.connectedToInternet && EnableGoogleAnalytics)
			{
				LoadGoogleAnalytics();
			}
		}
		
		void LoadGoogleAnalytics()
		{
			// Removes a scene object named GAv3, so the component on this singleton's own object
			// is the one configured and referenced.
			if(GameObject.Find("GAv3") != null)
				Destroy(GameObject.Find("GAv3"));
			// Adds a component only if missing, so repeated loads reuse and reconfigure the same
			// one.
			if(instance.GetComponent<GoogleAnalyticsV3>() == null) instance.gameObject.AddComponent<GoogleAnalyticsV3>();
			
			googleAnalytics = instance.GetComponent<GoogleAnalyticsV3>();
			
			// Each setting uses the first entry of its config list.
			googleAnalytics.androidTrackingCode = GameData.Config["Analytics", "GoogleAnalytics", "Android"][0];
			googleAnalytics.IOSTrackingCode =  GameData.Config["Analytics", "GoogleAnalytics", "iOS"][0];
			googleAnalytics.otherTrackingCode =  GameData.Config["Analytics", "GoogleAnalytics", "Other"][0];
			googleAnalytics.productName =  GameData.Config["Analytics", "GoogleAnalytics", "ProductName"][0];
			googleAnalytics.bundleIdentifier =  GameData.Config["Analytics", "GoogleAnalytics", "BundleID" + platformID][0];
			googleAnalytics.bundleVersion =  GameData.Config["Analytics", "GoogleAnalytics", "BundleVersion"][0];
			
			// Fixed plugin settings, applied on every load and not read from config.
			googleAnalytics.dispatchPeriod = 5;
			googleAnalytics.sampleFrequency = 100;
			googleAnalytics.logLevel = GoogleAnalyticsV3.DebugMode.ERROR;
			googleAnalytics.anonymizeIP = false;
			googleAnalytics.UncaughtExceptionReporting = false;
			googleAnalytics.sendLaunchEvent = false;
			googleAnalytics.dryRun = false;
			googleAnalytics.sessionTimeout = 1800;
			// Called last, so the session starts with every field above already set.
			googleAnalytics.StartSession();
		}
		#endregion
		
		#region Screen Logging
		/// <summary>
		/// Connectivity is checked when called; offline calls are dropped, not queued.
		/// </summary>
		public void LogScreen (string screenName)
		{
			if(b3Core.connectedToInternet)
				StartCoroutine(ScreenLog(screenName));
		}
		
		/// <summary>
		/// Logs before the first yield, so the hit is sent when StartCoroutine is called, and the
		/// wait only ends the coroutine.
		/// </summary>
		IEnumerator ScreenLog(string screenName)
		{
			if(EnableGoogleAnalytics)
			{
				if(googleAnalytics == null) LoadGoogleAnalytics();
				b3Log.Log ("Logging screen: " + screenName);
				googleAnalytics.LogScreen(screenName);
			}
			yield return new WaitForEndOfFrame();
		}
		#endregion
		
		#region Event Logging
		/// <summary>
		/// A null builder is ignored inside the coroutine.
		/// </summary>
		public void LogEvent(EventHitBuilder builder)
		{
			if(b3Core.connectedToInternet)
				StartCoroutine(EventLog(builder));
		}
		
		IEnumerator EventLog(EventHitBuilder builder)
		{
			if(EnableGoogleAnalytics)
			{
				if(googleAnalytics == null) LoadGoogleAnalytics();
				if(builder != null)
				{
					b3Log.Log ("Event logged: " + builder);
					googleAnalytics.LogEvent(builder);
				}
			}
			yield return new WaitForEndOfFrame();
		}

		public void LogEvent(string category, string action, string label, long value)
		{
			if(b3Core.connectedToInternet)
				StartCoroutine(EventLog(category, action, label, value));
		}
		
		IEnumerator EventLog(string category, string action, string label, long value)
		{
			if(EnableGoogleAnalytics)
			{
				if(googleAnalytics == null) LoadGoogleAnalytics();
				// All three strings must be non-null; value is passed as is, and b3Ads always
				// sends 1.
				if(category != null && action != null && label != null)
				{
					b3Log.Log ("Event logged: " + category + "," + action + "," + label);
					googleAnalytics.LogEvent(category, action, label, value);
				}
			}
			yield return new WaitForEndOfFrame();
		}
		#endregion

		#region Social Logging
		public void LogSocialInteraction (string socialNetwork, string socialAction, string socialTarget)
		{
			if(b3Core.connectedToInternet)
				StartCoroutine(SocialInteractionLog(socialNetwork, socialAction, socialTarget));
		}
		
		IEnumerator SocialInteractionLog (string socialNetwork, string socialAction, string socialTarget)
		{
			if(EnableGoogleAnalytics)
			{
				if(googleAnalytics == null) LoadGoogleAnalytics();
				if(socialNetwork != null && socialAction != null && socialTarget != null)
				{
					b3Log.Log ("Social logged: " + socialNetwork + "," + socialAction + "," + socialTarget);
					googleAnalytics.LogSocial(socialNetwork, socialAction, socialTarget);
				}
			}
			yield return new WaitForEndOfFrame();
		}
		#endregion

		#region Transaction Logging
		/// <summary>
		/// Only transID and affiliation are checked; revenue, tax and shipping are forwarded
		/// unchanged.
		/// </summary>
		public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping)
		{
			if(b3Core.connectedToInternet)
				StartCoroutine(TransactionLog(transID, affiliation, revenue, tax, shipping));
		}
		
		IEnumerator TransactionLog(string transID, string affiliation, double revenue, double tax, double shipping)
		{
			if(EnableGoogleAnalytics)
			{
				if(googleAnalytics == null) LoadGoogleAnalytics();
				if(transID != null && affiliation != null)
				{
					b3Log.Log ("Transaction logged: " + transID + "," + affiliation);
					googleAnalytics.LogTransaction(transID, affiliation, revenue, tax, shipping);
				}
			}
			yield return new WaitForEndOfFrame();
		}
		#endregion
	}
}
