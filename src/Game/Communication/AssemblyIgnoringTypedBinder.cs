/*
 * Serialization binder that resolves types by name alone and ignores the assembly name. It can
 * strip the namespace, then maps the name through registered prefix translations and resolves it
 * with Type.GetType. The result is cached per incoming name, and null results are cached too.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BoardKings.Game.Communication
{
	class AssemblyIgnoringTypedBinder : SerializationBinder
	{
		private readonly bool _ignoreNamespace;

		Dictionary<string, Type> _typeCache;
		private Dictionary<string, string> _namespaceTranslation;

		public AssemblyIgnoringTypedBinder(bool ignoreNamespace)
		{
			_ignoreNamespace = ignoreNamespace;
			_typeCache = new Dictionary<string, Type>();
			_namespaceTranslation = new Dictionary<string, string>();
		}

		public void RegisterNamespaceTranslation(string source, string target)
		{
			_namespaceTranslation[source] = target;
		}

		public override Type BindToType(string assemblyName, string typeName)
		{
			if (_ignoreNamespace)
			{
				var lastIndexOfDot = typeName.LastIndexOf(".");
				if (lastIndexOfDot != -1)
				{
					// Example: "A.B.Item" becomes "Item" when namespaces are ignored.
					typeName = typeName.Substring(lastIndexOfDot + 1);
				}
			}
			
			Type targetType;
			if (!_typeCache.TryGetValue(typeName, out targetType))
			{
				var fullTypeNamespaceName = GetTranlaterTypeNamespaceName(typeName);
				targetType = Type.GetType(fullTypeNamespaceName);
				_typeCache[typeName] = targetType;
			}

			return targetType;
		}

		private string GetTranlaterTypeNamespaceName(string fullTypeName)
		{
			foreach (var pair in _namespaceTranslation)
			{
				// The first matching prefix in dictionary order wins. Replace swaps every
				// occurrence of the source text, not only the prefix.
				if (fullTypeName.StartsWith(pair.Key))
				{
					return fullTypeName.Replace(pair.Key, pair.Value);
				}
			}

			return fullTypeName;
		}
	}
}
