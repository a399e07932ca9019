/*
 * A single glue item that picks its visible model from a model array. It collects the variations
 * of its type, instantiates one of them as Body and records its short name in ModelName.
 * OnTypeChanged keeps the current subTypeIndex, and InitRandomGlue picks a random type and
 * variant. SetTheme finds a model by ModelName, or by the part of that name before its first
 * underscore. Each path destroys the old Body before building a new one.
 */
using System;
using System.Linq;
using BoardKings.Layouts.Theme;
using UnityEngine;
using System.Collections.Generic;

namespace BoardKings.Layouts.Tool
{
	public class ToolGlueItem : BaseGlue
	{
		private const string FORMATOR_GLUE_NAME = "Glue_{0}";

		public GameObject Body;
		public string ModelName;
		public GlueItemType Type;

		public float glueTypeSize;
		public float GlueTypeSizeResolt;
		public int indexMainType;
		public int subTypeIndex;

		public List<GameObject> subTypeModels = new List<GameObject>();
		public List<string> subTypeNames = new List<string>();

		public void OnTypeChanged(GlueItemType type, GameObject[] models)
		{
			GetSubVariations(type, models);

			gameObject.name = string.Format(FORMATOR_GLUE_NAME, Type);

			if (Body != null)
			{
				DestroyImmediate(Body);
			}

			// If the saved index is past the new variation list, Body stays destroyed and
			// ModelName keeps its old value.
			if (subTypeModels.Count > subTypeIndex)
			{
				Body = InitModel(subTypeModels[subTypeIndex], transform);
				ModelName = subTypeNames[subTypeIndex];
			}
		}

		public void InitRandomGlue(GameObject[] models)
		{
			var values = Enum.GetNames(typeof(GlueItemType));
			// The type is drawn evenly from the enum's declared names.
			Type = (GlueItemType) Enum.Parse(typeof(GlueItemType), values[UnityEngine.Random.Range(0, values.Length)]);
			indexMainType = values.ToList().IndexOf(Type.ToString());

			GetSubVariations(Type, models);

			gameObject.name = string.Format(FORMATOR_GLUE_NAME, Type);

			if (Body != null)
			{
				DestroyImmediate(Body);
			}

			if (subTypeModels.Count > 0)
			{
				subTypeIndex = UnityEngine.Random.Range(0, subTypeModels.Count);
				Body = InitModel(subTypeModels[subTypeIndex], transform);
				ModelName = subTypeNames[subTypeIndex];
			}
		}

		public void GetSubVariations(GlueItemType type, GameObject[] models)
		{
			subTypeModels.Clear();
			subTypeNames.Clear();


			if (models == null)
			{
				Debug.LogError("No Glue Models");
				return;
			}

			// Variation models come from ThemeLoader for this type and replace the lists cleared
			// above.
			subTypeModels = ThemeLoader.GetGlueSubVariations(type, models).ToList();

			// getting subtype names (trying to make them look good in inspector
			foreach (var subTypeModel in subTypeModels)
			{
				string subTypeName = subTypeModel.name;
				string[] splittedName = subTypeName.Split('_');
				for (int i = 0; i < splittedName.Length; i++)
				{
					// The match uses the Type field, not the type argument. The part containing it
					// plus the next part becomes the name; with Type Rock, "Set_Rock_02" gives
					// "Rock_02". When several parts match, the last one wins.
					if (splittedName[i].Contains(Type.ToString()))
					{
						subTypeName = splittedName[i];
						if (i + 1 <= splittedName.Length - 1)
						{
							subTypeName += "_" + splittedName[i + 1]; // get subtype also
						}
					}
				}

				subTypeNames.Add(subTypeName);
			}
		}

		public void SetTheme(GameObject[] models)
		{
			if (Body != null)
			{
				DestroyImmediate(Body);
			}

			foreach (var model in models)
			{
				// The first model whose name contains ModelName is used, and the index is then
				// looked up among the short names. It is -1 if none of them equals ModelName.
				if (model.name.Contains(ModelName))
				{
					Body = InitModel(model, transform);
					GetSubVariations(Type, models);
					subTypeIndex = subTypeNames.ToList().IndexOf(ModelName);
					break;
				}
			}

			if (Body == null)
			{
				// The fallback takes the part before the first underscore, so "Rock_02" becomes
				// "Rock", and it resets the subtype index to 0.
				var modelNameWithoutCounterPost = ModelName.Split("_".ToCharArray(), 2)[0];

				foreach (var model in models)
				{
					if (model.name.Contains(modelNameWithoutCounterPost))
					{
						Body = InitModel(model, transform);
						subTypeIndex = 0;
						GetSubVariations(Type, models);
						break;
					}
				}
			}
		}
	}
}
