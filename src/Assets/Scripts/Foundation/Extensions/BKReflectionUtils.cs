/*
 * Reflection helpers: read a field by name regardless of visibility or static-ness, find every
 * loaded type assignable to a given type, and test assignability with null guards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace BoardKings.Utils
{
	public static class BKReflectionUtils
	{
		public static object GetInstanceField<T>(this T type, object instance, string fieldName) where T : Type
		{
			var bindFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			var field = type.GetField(fieldName, bindFlags);
			// If no field matches fieldName, field is null and this call throws.
			return field.GetValue(instance);
		}

		public static IEnumerable<Type> FindDerivedTypes<T>()
		{
			Type baseType = typeof(T);
			// Assemblies that fail to load fully still contribute the types that did load, and the
			// base type itself is excluded.
			return AppDomain.CurrentDomain.GetAssemblies()
				.SelectMany(assembly => { try { return assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
				.Where(type => type != baseType && baseType.IsAssignableFrom(type));
		}

		public static bool IsDerivingFrom(Type type, Type baseType)
		{
			return type != null && baseType != null && baseType.IsAssignableFrom(type);
		}
	}
}
