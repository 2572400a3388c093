// Stand-in for Unity Analytics (UnityEngine.Analytics.Analytics.CustomEvent). Nothing is sent:
// each event is kept, with a copy of its data, in Events (oldest first) for tests to read, and
// logged as one line: "Analytics event: <name> {key: value, ...}". src ignores the result, so
// CustomEvent returns nothing.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events =
			new List<KeyValuePair<string, Dictionary<string, object>>>();

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Dictionary<string, object> data = eventData == null
				? new Dictionary<string, object>()
				: new Dictionary<string, object>(eventData);
			lock (Events)
			{
				Events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, data));
			}
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, object> pair in data)
			{
				pairs.Add(pair.Key + ": " + pair.Value);
			}
			Debug.Log("Analytics event: " + customEventName + " {" + string.Join(", ", pairs) + "}");
		}
	}
}
