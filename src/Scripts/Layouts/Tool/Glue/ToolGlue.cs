/*
 * Holds the glue items as children of this transform. It rebuilds them from saved definitions or
 * spawns random ones, then applies theme models and an optional outer glue object. The Glue list
 * mirrors those children. Refresh rebuilds it from the hierarchy, including inactive objects,
 * before a theme is applied, so items added by hand are also themed.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts.Theme;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
	public class ToolGlue : BaseGlue
	{
		public GameObject OuterGlue;
		public GameObject FabGlueItem;
		public List<ToolGlueItem> Glue;

		public IToolThemeHolder ThemeProvider;

		public bool ShowGizmos = true;
		public bool ShowTypes = true;

		public int RandomAreaRange = 6;

		public ThemeGlueData GetThemeData()
		{
			ThemeProvider.ThemeHolder.GetCurrentTheme();
			return ThemeProvider.ThemeHolder.Data.ThemeLayoutData.Glue;
		}

		public void InitOuterGlue(GameObject prefabGlue)
		{
			if (OuterGlue != null)
			{
				DestroyImmediate(OuterGlue);
			}

			if (prefabGlue != null)
			{
				OuterGlue = Instantiate(prefabGlue, Vector3.zero, Quaternion.identity, transform);
			}
		}


		public void Init(DefinitionGlue[] glueDefinitions, ThemeGlueData themeData)
		{
			Clear();

			foreach (var definition in glueDefinitions)
			{
				// Each item copies its definition's world pose after being parented under this
				// object.
				var glueObject = Instantiate(FabGlueItem);
				glueObject.transform.parent = transform;
				glueObject.transform.position = definition.transform.position;
				glueObject.transform.rotation = definition.transform.rotation;

				// The glue type is derived from the saved model name.
				var type = DecoderOfTypes.GlueNameToType(definition.ModelName);
				glueObject.name = $"Glue_{type}";

				var glueItem = glueObject.GetComponent<ToolGlueItem>();
				glueItem.Type = type;
				// The main type index is the type name's position among the enum's declared names;
				// the third declared name gives 2.
				glueItem.indexMainType = System.Enum.GetNames(typeof(GlueItemType)).ToList().IndexOf(type.ToString());
				// The size field receives the enum's numeric value.
				glueItem.GlueTypeSizeResolt = (int) type;
				glueItem.ModelName = definition.ModelName;

				Glue.Add(glueItem);
			}

			// Passing null as the outer glue means any existing outer glue is destroyed and none
			// is created.
			SetTheme(Glue, themeData, null);
		}

		public void Refresh()
		{
			Glue = transform.GetComponentsInChildren<ToolGlueItem>(true).ToList();
		}

		public void Clear()
		{
			LayoutToolHelper.ClearChildren(transform);
			Glue.Clear();
		}

		public List<GameObject> AddNew(int count, GameObject[] models)
		{
			var list = new List<GameObject>();
			for (int i = 0; i < count; i++)
			{
				GameObject glueObject = Instantiate(FabGlueItem);
				glueObject.transform.parent = transform;
				// Unity's integer Random.Range excludes the upper bound. With RandomAreaRange 6, x
				// and z are whole numbers from -6 to 5 on the y = 0 plane.
				glueObject.transform.position = new Vector3(Random.Range(-RandomAreaRange, RandomAreaRange), 0,
					Random.Range(-RandomAreaRange, RandomAreaRange));
				glueObject.transform.localScale = Vector3.one;

				var controller = glueObject.GetComponent<ToolGlueItem>();
				controller.InitRandomGlue(models);

				Glue.Add(controller);
				list.Add(controller.gameObject);
			}

			return list;
		}

		public void SetTheme(ThemeGlueData themeData, GameObject outerGlue = null)
		{
			Refresh();
			SetTheme(Glue, themeData, outerGlue);
		}

		public void SetTheme(List<ToolGlueItem> glues, ThemeGlueData themeData, GameObject outerGlue)
		{
			foreach (var glue in glues)
			{
				if (glue != null)
				{
					glue.SetTheme(themeData.Models);
				}
			}

			InitOuterGlue(outerGlue);
		}
	}
}
