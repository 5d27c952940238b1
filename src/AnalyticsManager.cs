/*
 * Sends failed Photon connections to Firebase Analytics with their cause.
 */
using Firebase.Analytics;
using UnityEngine;

public static class AnalyticsManager {

	public static void LogUnableToConnectToPhoton(string cause) {
		FirebaseAnalytics.LogEvent ("NotConnectedToPhoton", "cause", cause);
	}
}
