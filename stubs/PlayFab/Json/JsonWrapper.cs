// Stand-in for the PlayFab SDK: its JSON entry point, handed on to Newtonsoft.Json. (It also makes
// the namespace PlayFab exist, which DailyRewardsMenu.cs names in a using directive.)
using Newtonsoft.Json;

namespace PlayFab.Json
{
	public static class JsonWrapper
	{
		public static T DeserializeObject<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}

		public static string SerializeObject(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}
	}
}
