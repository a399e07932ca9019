// Replacement for LitJson (JsonMapper, JsonWriter, IJsonWrapper): JSON to and from objects by Newtonsoft.Json.
using Newtonsoft.Json;

namespace LitJson
{
	public static class JsonMapper
	{
		public static T ToObject<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}

		public static string ToJson(object obj)
		{
			return JsonConvert.SerializeObject(obj);
		}
	}

	// Named by the game's LitJson helper delegates (exporters); nothing writes through it.
	public class JsonWriter { }

	// Named by the game's LitJson WrapperFactory delegate.
	public interface IJsonWrapper { }
}
