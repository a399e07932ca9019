using System.Collections.Generic;
using System.Linq;
using BoardKings.Layouts.Tool;
using UnityEngine;

namespace BoardKings.Layouts.Theme
{
    public static class ThemeLoader
    {
        // A glue type's models are the theme's glue models whose name holds the type's name
        public static IEnumerable<GameObject> GetGlueSubVariations(GlueItemType type, GameObject[] models)
        {
            string typeName = type.ToString();
            return models.Where(model => model != null && model.name.Contains(typeName));
        }
    }

    public static class DecoderOfTypes
    {
        // The glue type named in a glue model's name ("Glue_Tall_02" is Tall); the longest name wins
        public static GlueItemType GlueNameToType(string modelName)
        {
            GlueItemType result = default(GlueItemType);
            int length = 0;
            foreach (GlueItemType type in System.Enum.GetValues(typeof(GlueItemType)))
            {
                string typeName = type.ToString();
                if (!string.IsNullOrEmpty(modelName) && modelName.Contains(typeName) && typeName.Length > length)
                {
                    result = type;
                    length = typeName.Length;
                }
            }

            return result;
        }
    }
}
