/*
 * Routes the framework's JSON through Newtonsoft's JsonConvert with default settings;
 * JellySaveManager stores objects this way.
 */
using System;
using Newtonsoft.Json;

namespace MideRel.Utils {
  /// <summary>
  /// JSON (de)serialization of the framework, over Newtonsoft.Json.
  /// </summary>
  public static class JsonUtil {
    public static string Serialize(object value) {
      return JsonConvert.SerializeObject(value);
    }

    public static T Deserialize<T>(string json) {
      return JsonConvert.DeserializeObject<T>(json);
    }

    /// <summary>
    /// For callers with the target type only at runtime.
    /// </summary>
    public static object Deserialize(string json, Type type) {
      return JsonConvert.DeserializeObject(json, type);
    }
  }
}
