/*
 * Field attribute that records a reference type and whether a path is project-relative or
 * Resources-relative, both exposed read-only for a property drawer; the one-argument constructor
 * sets the path type to Project.
 */
using System;
using UnityEngine;

namespace BoardKings.Tools
{
	[AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
	public class AssetPathAttribute : PropertyAttribute {
		public enum PathType {
			Project,
			Resources
		}

		AssetPathAttribute.PathType _pathType;
		Type _referenceType;

		public AssetPathAttribute(Type referenceType) {
			_referenceType = referenceType;
			_pathType = AssetPathAttribute.PathType.Project;
		}

		public AssetPathAttribute(Type referenceType, AssetPathAttribute.PathType pathPathType) {
			_referenceType = referenceType;
			_pathType = pathPathType;
		}

		public AssetPathAttribute.PathType pathType {
			get {
				return _pathType;
			}
		}

		public Type referenceType {
			get {
				return _referenceType;
			}
		}
	}
}
