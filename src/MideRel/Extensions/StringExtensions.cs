using System;
using System.Text;

namespace MideRel.Extensions {
  public static class StringExtensions {
    public static bool IsNullOrEmpty(this string value) {
      return string.IsNullOrEmpty(value);
    }

    /// <summary>
    /// The Base64 of the string's UTF-8 bytes.
    /// </summary>
    public static string EncodeTo64(this string value) {
      return Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
    }
  }
}
