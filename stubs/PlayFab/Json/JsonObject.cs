// Stand-in for the PlayFab SDK: PlayFab.Json.JsonObject, a JSON object as a dictionary from
// member name to value, which is what cloud script replies arrive as. ToString gives the object
// back as JSON text, which the game then reads with JsonWrapper.DeserializeObject.

using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PlayFab.Json
{
	/// <summary>
	/// Values are what JSON holds: null, string, bool, long (or BigInteger), double, a nested
	/// JsonObject, or a List&lt;object&gt; for an array. Names are compared exactly.
	/// </summary>
	[JsonConverter(typeof(JsonObjectConverter))]
	public class JsonObject : Dictionary<string, object>
	{
		public JsonObject() : base(StringComparer.Ordinal)
		{
		}

		/// <summary>
		/// The object as compact JSON text.
		/// </summary>
		public override string ToString()
		{
			return JsonWrapper.SerializeObject(this);
		}
	}

	/// <summary>
	/// Reads a JSON object into a JsonObject whose nested objects are JsonObjects too, arrays
	/// List&lt;object&gt;, and strings stay strings (no date guessing). Writing uses Newtonsoft's
	/// ordinary dictionary output.
	/// </summary>
	internal sealed class JsonObjectConverter : JsonConverter
	{
		public override bool CanWrite
		{
			get { return false; }
		}

		public override bool CanConvert(Type objectType)
		{
			return typeof(JsonObject).IsAssignableFrom(objectType);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
				return null;
			DateParseHandling dates = reader.DateParseHandling;
			reader.DateParseHandling = DateParseHandling.None;
			JToken token;
			try
			{
				token = JToken.Load(reader);
			}
			finally
			{
				reader.DateParseHandling = dates;
			}
			JObject obj = token as JObject;
			if (obj == null)
				throw new JsonSerializationException("Expected a JSON object for JsonObject, got " + token.Type);
			JsonObject result = existingValue as JsonObject ?? (JsonObject)Activator.CreateInstance(objectType);
			Fill(result, obj);
			return result;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}

		static void Fill(JsonObject target, JObject source)
		{
			foreach (JProperty property in source.Properties())
				target[property.Name] = Convert(property.Value);
		}

		static object Convert(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object:
					JsonObject obj = new JsonObject();
					Fill(obj, (JObject)token);
					return obj;
				case JTokenType.Array:
					List<object> list = new List<object>();
					foreach (JToken item in (JArray)token)
						list.Add(Convert(item));
					return list;
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					JValue value = token as JValue;
					return value != null ? value.Value : token.ToString(Formatting.None);
			}
		}
	}
}
