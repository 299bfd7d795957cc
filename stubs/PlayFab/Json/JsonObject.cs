// Stand-in for the PlayFab SDK: a JSON object as a dictionary from member name to value, the form
// cloud script replies arrive in. ToString gives it back as JSON text.
using System.Collections.Generic;

namespace PlayFab.Json
{
	public class JsonObject : Dictionary<string, object>
	{
		public override string ToString()
		{
			return JsonWrapper.SerializeObject(this);
		}
	}
}
