using System;
using System.Collections.Generic;
using System.Linq;

namespace MideRel.Extensions {
  /// <summary>
  /// Helpers on collections: emptiness, random and positional access that removes, iteration.
  /// </summary>
  public static class CollectionExtensions {
    public static bool IsNullOrEmpty(this string value) {
      return string.IsNullOrEmpty(value);
    }

    public static bool IsNullOrEmpty<T>(this IEnumerable<T> source) {
      return source == null || !source.Any();
    }

    public static T GetRandom<T>(this IList<T> list) {
      return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static T PopRandom<T>(this IList<T> list) {
      int index = UnityEngine.Random.Range(0, list.Count);
      T item = list[index];
      list.RemoveAt(index);
      return item;
    }

    public static T PopFirst<T>(this IList<T> list) {
      T item = list[0];
      list.RemoveAt(0);
      return item;
    }

    public static T GetLast<T>(this IList<T> list) {
      return list[list.Count - 1];
    }

    /// <summary>
    /// The element at the index, or the default value when the index is out of range.
    /// </summary>
    public static T GetElementAt<T>(this IEnumerable<T> source, int index) {
      return source.ElementAtOrDefault(index);
    }

    public static T GetFirstOrDefault<T>(this IEnumerable<T> source) {
      return source == null ? default(T) : source.FirstOrDefault();
    }

    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action) {
      foreach(T item in source) {
        action(item);
      }
    }

    public static void SafeClear<T>(this ICollection<T> collection) {
      if(collection != null) {
        collection.Clear();
      }
    }
  }
}
