using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The "2X points" reward: a multiplier that lasts timeInMinutesFor2X minutes from when it is set.
/// The expiry is saved, so it survives a restart.
/// </summary>
public static class PointsMultiplayerController {

	public static int timeInMinutesFor2X = 30;

	const string multiplierKey = "pointsMultiplier";
	const string expiryKey = "pointsMultiplierExpiry";

	public static void SetReskinDetails (int bonus2XTimeInMinutes) {
		timeInMinutesFor2X = bonus2XTimeInMinutes;
	}

	public static void SetMultiplayer (int multiplier) {
		PlayerPrefs.SetInt (multiplierKey, multiplier);
		PlayerPrefs.SetString (expiryKey, DateTime.Now.AddMinutes (timeInMinutesFor2X).ToString ("o", CultureInfo.InvariantCulture));
		PlayerPrefs.Save ();
	}

	public static DateTime GetExpiryDateTime () {
		string expiry = PlayerPrefs.GetString (expiryKey, "");
		if (expiry == "") {
			return DateTime.MinValue;
		}
		return DateTime.Parse (expiry, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
	}

	/// <summary>
	/// 1 when no multiplier is set or it has expired.
	/// </summary>
	public static int GetMultiplayer () {
		if (DateTime.Now >= GetExpiryDateTime ()) {
			return 1;
		}
		return PlayerPrefs.GetInt (multiplierKey, 1);
	}
}
