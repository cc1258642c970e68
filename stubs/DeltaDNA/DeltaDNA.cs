// Stand-in for the DeltaDNA analytics SDK: it records and prints each event and sends nothing.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DeltaDNA
{
	public class Singleton<T> where T : new()
	{
		static T instance;
		public static T Instance => instance ??= new T();
	}

	public class EventBuilder
	{
		internal readonly List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
		public EventBuilder AddParam(string key, object value)
		{
			parameters.Add(new KeyValuePair<string, object>(key, value));
			return this;
		}
	}

	public class DDNA : Singleton<DDNA>
	{
		public const string AUTO_GENERATED_USER_ID = null;
		public string ClientVersion { get; set; }
		public bool HasStarted { get; private set; }
		public readonly List<string> RecordedEvents = new List<string>();

		public void StartSDK(string envKey, string collectURL, string engageURL, string userID)
		{
			HasStarted = true;
			Debug.Log("DDNA started, client version " + ClientVersion);
		}

		public void RecordEvent(string eventName, EventBuilder eventParams)
		{
			// Events are only stored and logged here; the real DDNA SDK queues them for upload to
			// its collect service.
			string line = eventName + " {" + string.Join(", ", eventParams.parameters.Select(p => p.Key + "=" + p.Value)) + "}";
			RecordedEvents.Add(line);
			Debug.Log("DDNA event: " + line);
		}
	}
}
