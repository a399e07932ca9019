/*
 * Typed wrapper over PlayerPrefs: int and bool live as ints, strings and enum names as strings,
 * anything else as JSON through JsonUtil. Each save flushes to disk unless saveToDisk is false.
 */
using System;
using MideRel.Utils;
using UnityEngine;

namespace MideRel.SaveManger {
  /// <summary>
  /// Saves values and objects (as JSON) in PlayerPrefs. saveToDisk writes the prefs to disk at once.
  /// </summary>
  public static class JellySaveManager {
    public static T Load<T>(string key, T defaultValue = default(T)) {
      // Missing keys return defaultValue, so no branch below reads an absent key.
      if(!PlayerPrefs.HasKey(key)) {
        return defaultValue;
      }

      Type type = typeof(T);
      object value;
      if(type == typeof(int)) {
        value = PlayerPrefs.GetInt(key);
      } else if(type == typeof(bool)) {
        // Any nonzero int reads as true, matching SaveBool's 1 and 0.
        value = PlayerPrefs.GetInt(key) != 0;
      } else if(type == typeof(string)) {
        value = PlayerPrefs.GetString(key);
      } else {
        string json = PlayerPrefs.GetString(key);
        // An empty stored string gives defaultValue instead of deserializing nothing.
        if(string.IsNullOrEmpty(json)) {
          return defaultValue;
        }
        // Types not covered above, including float, go through JSON, so they must have been stored
        // with SaveObject.
        value = JsonUtil.Deserialize<T>(json);
      }
      return (T)value;
    }

    public static T LoadEnum<T>(string key, T defaultValue) where T : struct {
      T value;
      // A name that fails to parse yields defaultValue.
      return PlayerPrefs.HasKey(key) && Enum.TryParse(PlayerPrefs.GetString(key), out value) ? value : defaultValue;
    }

    public static void SaveInt(string key, int value, bool saveToDisk = true) {
      PlayerPrefs.SetInt(key, value);
      Save(saveToDisk);
    }

    public static void SaveBool(string key, bool value, bool saveToDisk = true) {
      SaveInt(key, value ? 1 : 0, saveToDisk);
    }

    public static void SaveString(string key, string value, bool saveToDisk = true) {
      PlayerPrefs.SetString(key, value);
      Save(saveToDisk);
    }

    public static void SaveObject(string key, object value, bool saveToDisk = true) {
      SaveString(key, JsonUtil.Serialize(value), saveToDisk);
    }

    /// <summary>
    /// Saves the enum value by name; null deletes the key.
    /// </summary>
    public static void SaveEnum<T>(string key, T? value, bool saveToDisk = true) where T : struct {
      if(value.HasValue) {
        // ToString stores the member name, which LoadEnum parses back.
        SaveString(key, value.Value.ToString(), saveToDisk);
      } else {
        DeleteKey(key, saveToDisk);
      }
    }

    public static void DeleteKey(string key, bool saveToDisk = true) {
      PlayerPrefs.DeleteKey(key);
      Save(saveToDisk);
    }

    private static void Save(bool saveToDisk) {
      if(saveToDisk) {
        PlayerPrefs.Save();
      }
    }
  }
}
