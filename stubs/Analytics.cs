// Stand-in for Unity Analytics (UnityEngine.Analytics): no service here, each event is logged on one line with its parameters.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class AnalyticsEvent
	{
		public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null)
		{
			Debug.Log("Analytics " + customEventName + ": " + string.Join(", ", (eventData ?? new Dictionary<string, object>())
				.Select(p => p.Key + "=" + System.Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult LevelComplete(int levelIndex, IDictionary<string, object> eventData = null)
		{
			var d = new Dictionary<string, object> { { "level", levelIndex } };
			if (eventData != null) foreach (var p in eventData) d[p.Key] = p.Value;
			return Custom("level_complete", d);
		}
	}
}
