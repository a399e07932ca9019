using System;
using System.Reflection;

namespace BoardKings.Utils
{
	public static class BKReflectionUtils
	{
		public static object GetInstanceField<T>(this T type, object instance, string fieldName) where T : Type
		{
			var bindFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			var field = type.GetField(fieldName, bindFlags);
			return field.GetValue(instance);
		}
	}
}
