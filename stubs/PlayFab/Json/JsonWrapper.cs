// Stand-in for the PlayFab SDK: PlayFab.Json.JsonWrapper, the SDK's JSON entry point, handing the
// work on to Newtonsoft.Json with its default settings. (Declaring PlayFab.Json also makes the
// namespace PlayFab exist, which DailyRewardsMenu.cs names in a using directive.)

using Newtonsoft.Json;

namespace PlayFab.Json
{
	public static class JsonWrapper
	{
		/// <summary>
		/// Reads JSON into a T (fields and properties matched by name, ignoring case). Returns
		/// default(T) for empty text or "null"; throws on null text or malformed JSON.
		/// </summary>
		public static T DeserializeObject<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}

		/// <summary>
		/// Writes an object as compact JSON. Used by JsonObject.ToString.
		/// </summary>
		public static string SerializeObject(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}
	}
}
