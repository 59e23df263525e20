using UnityEngine;
using System.Globalization;

/// <summary>
/// The session log. Its web service is not available, so each entry goes to the game's log as
/// "WebLogger key=value".
/// </summary>
public static class WebLogger {
	public static void Log(string key, string value) {
		Debug.Log("WebLogger " + key + "=" + value);
	}

	public static void Log(string key, float value) {
		Log(key, value.ToString(CultureInfo.InvariantCulture));
	}

	public static void Log(string key, int value) {
		Log(key, value.ToString(CultureInfo.InvariantCulture));
	}
}
