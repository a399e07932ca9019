using System;
using System.Collections.Generic;
using System.Linq;

namespace MideRel.Extensions {
  /// <summary>
  /// Helpers on collections: emptiness, random and positional access that removes, iteration.
  /// </summary>
  public static class CollectionExtensions {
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

    /// <summary>
    /// Shuffles the list in place (Fisher-Yates).
    /// </summary>
    public static void ShuffleList<T>(this IList<T> list) {
      for(int i = list.Count - 1; i > 0; i--) {
        int j = UnityEngine.Random.Range(0, i + 1);
        T item = list[i];
        list[i] = list[j];
        list[j] = item;
      }
    }

    /// <summary>
    /// The items in a random order (the source is left as it was).
    /// </summary>
    public static IEnumerable<T> RandomShuffle<T>(this IEnumerable<T> source) {
      List<T> list = source.ToList();
      list.ShuffleList();
      return list;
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

    public static bool Contains<T>(this T[] array, T item) {
      return Array.IndexOf(array, item) >= 0;
    }

    /// <summary>
    /// Index of the first item equal to the given one, or -1.
    /// </summary>
    public static int GetIndexOf<T>(this IEnumerable<T> source, T item) {
      int index = 0;
      foreach(T current in source) {
        if(EqualityComparer<T>.Default.Equals(current, item)) {
          return index;
        }
        index++;
      }
      return -1;
    }

    /// <summary>
    /// Index of the first item that matches, or -1.
    /// </summary>
    public static int IndexOf<T>(this IEnumerable<T> source, Func<T, bool> predicate) {
      int index = 0;
      foreach(T current in source) {
        if(predicate(current)) {
          return index;
        }
        index++;
      }
      return -1;
    }

    public static T GetFirstOrDefault<T>(this IEnumerable<T> source) {
      return source == null ? default(T) : source.FirstOrDefault();
    }

    public static void ForEach<T>(this IEnumerable<T> source, Action<T> action) {
      foreach(T item in source) {
        action(item);
      }
    }

    /// <summary>
    /// Calls the action with each item's index and the item.
    /// </summary>
    public static void ForEach<T>(this IEnumerable<T> source, Action<int, T> action) {
      int index = 0;
      foreach(T item in source) {
        action(index++, item);
      }
    }

    /// <summary>
    /// The sequence followed by the given items.
    /// </summary>
    public static IEnumerable<T> ConcatItems<T>(this IEnumerable<T> source, params T[] items) {
      return source.Concat(items);
    }

    /// <summary>
    /// Replaces the float values of the dictionary by doubles.
    /// </summary>
    public static void FloatsToDoubles(this Dictionary<string, object> dictionary) {
      foreach(string key in dictionary.Keys.ToList()) {
        if(dictionary[key] is float) {
          dictionary[key] = (double)(float)dictionary[key];
        }
      }
    }

    public static void SafeClear<T>(this ICollection<T> collection) {
      if(collection != null) {
        collection.Clear();
      }
    }
  }
}
