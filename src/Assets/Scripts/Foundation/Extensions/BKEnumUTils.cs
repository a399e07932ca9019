/*
 * Provides enum helpers: reading a custom attribute off one enum value through reflection, and
 * listing, filtering, ranking or randomly picking a type's defined values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BoardKings.Utils
{
	public static class BKEnumUTils
	{
		public static T GetAttributeOfType<T>(this Enum enumVal) where T : Attribute
		{
			var type = enumVal.GetType();
			var memInfo = type.GetMember(enumVal.ToString());
			// Reads the first member found under the value's name, so the value must be a single
			// named member; only the first attribute of type T is returned, or null if there is
			// none.
			var attributes = memInfo[0].GetCustomAttributes(typeof(T), false);
			return (attributes.Length > 0) ? (T) attributes[0] : null;
		}

		public static IEnumerable<T> GetValues<T>()
		{
			return Enum.GetValues(typeof(T)).Cast<T>();
		}

		public static TEnum[] GetEnumValues<TEnum>(params TEnum[] ignoreValues)
			where TEnum : struct, IConvertible, IComparable, IFormattable
		{
			var enumType = typeof(TEnum);
			var enumValues = Enum.GetValues(enumType);
			// Except also drops duplicates, so members sharing one underlying value appear once.
			var filteredEnumValues =
				enumValues.Cast<TEnum>().Except(ignoreValues).ToList();
			return filteredEnumValues.ToArray();
		}

		public static TEnum GetHighestEnumValue<TEnum>(params TEnum[] ignoreValues)
			where TEnum : struct, IConvertible, IComparable, IFormattable
		{
			var enumType = typeof(TEnum);
			var enumValues = Enum.GetValues(enumType);
			var filteredEnumValues =
				enumValues.Cast<TEnum>().Except(ignoreValues).ToList();
			// Sorts by underlying value, so Last yields the largest remaining one; if every value
			// is ignored, Last throws on the empty list.
			filteredEnumValues.Sort();
			return filteredEnumValues.Last();
		}

		public static TEnum GetRandomEnumValue<TEnum>(params TEnum[] ignoreValues)
			where TEnum : struct, IConvertible, IComparable, IFormattable
		{
			var enumType = typeof(TEnum);
			var enumValues = Enum.GetValues(enumType);
			var filteredEnumValues =
				enumValues.Cast<TEnum>().Except(ignoreValues).ToList();
			var random = new Random();
			var randomIndex = random.Next(filteredEnumValues.Count);
			return filteredEnumValues[randomIndex];
		}
	}
}
