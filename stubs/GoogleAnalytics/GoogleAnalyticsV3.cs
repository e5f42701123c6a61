// Stand-in for the analytics plug-in (GoogleAnalyticsV3, EventHitBuilder): keeps the session
// settings and every hit, in order. Nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This builder is empty here, so LogEvent records only its type name. The plug-in's builder
/// carries an event's category, action, label and value.
/// </summary>
public class EventHitBuilder { }

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public enum DebugMode { ERROR }

	public string androidTrackingCode, IOSTrackingCode, otherTrackingCode, productName, bundleIdentifier, bundleVersion;
	public int dispatchPeriod, sampleFrequency;
	public long sessionTimeout;
	public DebugMode logLevel;
	public bool anonymizeIP, UncaughtExceptionReporting, sendLaunchEvent, dryRun;
	public bool sessionStarted;

	/// <summary>Every hit, as "kind: fields".</summary>
	public List<string> hits = new List<string>();

	public void StartSession() { sessionStarted = true; }
	public void LogScreen(string title) { hits.Add("screen: " + title); }
	public void LogEvent(EventHitBuilder builder) { hits.Add("event: " + builder); }
	public void LogEvent(string category, string action, string label, long value) { hits.Add("event: " + category + "," + action + "," + label + "," + value); }
	public void LogSocial(string network, string action, string target) { hits.Add("social: " + network + "," + action + "," + target); }
	public void LogTransaction(string id, string affiliation, double revenue, double tax, double shipping) { hits.Add("transaction: " + id + "," + affiliation + "," + revenue + "," + tax + "," + shipping); }
}
