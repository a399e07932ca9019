/*
 * Reads field or property values off a named component through reflection, and builds a readable
 * "root -> ... -> child" path for a GameObject. The query engine uses both helpers when it turns
 * found objects into results.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace JaldeLia.TestingAutomation
{
    public class ComponentPropertyGetter
    {
        /// <summary>
        /// Covers public and non-public, instance and static members, so tests can read private
        /// backing fields as well as public properties.
        /// </summary>
        public static readonly BindingFlags DEFAULT_BIND_FLAGS = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance
            | BindingFlags.Static;

        /// <summary>
        /// Returns null when the component is absent or when no member of that name exists; a field
        /// wins over a property of the same name.
        /// </summary>
        public object GetComponentMemberValue(GameObject gameObject, string componentTypeString, string memberName)
        {
            Component component = gameObject.GetComponent(componentTypeString);
            if (component == null)
            {
                return null;
            }

            Type componentType = component.GetType();
            FieldInfo fieldInfo = componentType.GetField(memberName, DEFAULT_BIND_FLAGS);
            PropertyInfo propertyInfo = componentType.GetProperty(memberName, DEFAULT_BIND_FLAGS);

            if (fieldInfo != null)
            {
                return fieldInfo.GetValue(component);
            }

            if (propertyInfo != null)
            {
                return propertyInfo.GetValue(component, null);
            }

            return null;
        }
    }

    public static class GameObjectExtensions
    {
        /// <summary>
        /// Recurses up the parent chain, so a child "Button" under "Canvas" gives "Canvas -&gt;
        /// Button". An exception while walking parents prefixes the name with an error note instead
        /// of propagating.
        /// </summary>
        public static string GetHierarchyString(this GameObject gameObject)
        {
            string fullName = gameObject.name;
            try
            {
                if (gameObject.transform.parent != null)
                {
                    fullName = gameObject.transform.parent.gameObject.GetHierarchyString() + " -> " + fullName;
                }
            }
            catch
            {
                fullName = "Error finding parent of: " + fullName;
            }

            return fullName;
        }
    }
}
