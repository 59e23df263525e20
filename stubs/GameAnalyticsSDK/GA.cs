// Stand-in for the GameAnalytics SDK: GA.API.Design.NewEvent prints each design event it receives instead of sending it to the analytics service.
using UnityEngine;

namespace GameAnalyticsSDK
{
	public static class GA
	{
		public static class API
		{
			public static class Design
			{
				public static void NewEvent(string eventName) { Send(eventName, null, null); }
				public static void NewEvent(string eventName, float eventValue) { Send(eventName, eventValue, null); }
				public static void NewEvent(string eventName, Vector3 trackPosition) { Send(eventName, null, trackPosition); }
				public static void NewEvent(string eventName, float eventValue, Vector3 trackPosition) { Send(eventName, eventValue, trackPosition); }
				public static void NewEvent(string eventName, float x, float y, float z) { Send(eventName, null, new Vector3(x, y, z)); }

				static void Send(string eventName, float? value, Vector3? position)
				{
					Debug.Log("GA design event: " + eventName + (value.HasValue ? " value=" + value.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : "")
						+ (position.HasValue ? " at " + position.Value : ""));
				}
			}
		}
	}
}
