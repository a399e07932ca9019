/*
 * Places theme glue models at positions taken from glue definitions. SetData clears this object's
 * children and stores the definitions. SetTheme clears the children again, then spawns one model
 * per definition. It picks the first theme model whose name contains the definition's model name,
 * or else the first whose name contains the prefix before the first underscore. SetData has to
 * come first, since SetTheme only walks the stored list.
 */
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts.Theme;
using MideRel.Extensions;
using System.Linq;
using UnityEngine;

namespace BoardKings.Layouts.InGame
{
    public class InGameGlueController : BaseGlue
    {
        public System.Collections.Generic.List<DefinitionGlue> Glue = new System.Collections.Generic.List<DefinitionGlue>();

        public void SetData(DefinitionGlue[] glue)
        {
            // Clear destroys every child GameObject under this transform, not only the instances
            // spawned here.
            Clear();

            Glue = glue.ToList();            
        }

        public void SetTheme(ThemeGlueData themeData)
        {
            // clear before init new
            Clear();

            foreach (var glueItem in Glue)
            {
                bool isFind = false;
                foreach (var model in themeData.Models)
                {
                    // Matching is by substring in theme list order. A definition named "Rock_02"
                    // matches a model named "Rock_02_big" if that model comes first.
                    if (model.name.Contains(glueItem.ModelName))
                    {
                        InitModelInGame(model, glueItem.transform);
                        isFind = true;
                        break;
                    }
                }

                if (!isFind)
                {
                    // The split is capped at two parts, so "Rock_02_A" gives "Rock". A name with
                    // no underscore gives the whole name back, which repeats the first search. If
                    // neither search matches, nothing is spawned for that definition.
                    string prefixName = glueItem.ModelName.Split("_".ToCharArray(), 2)[0];

                    foreach (var model in themeData.Models)
                    {
                        if (model.name.Contains(prefixName))
                        {
                            InitModelInGame(model, glueItem.transform);
                            break;
                        }
                    }
                }
            }
        }

        public GameObject InitModelInGame(GameObject fab, Transform transformData)
        {
            var item = Object.Instantiate(fab);

            // Setting the parent keeps the world pose. The world position and rotation are then
            // copied from the definition, and local scale is forced to one, so the instance
            // follows the parent's scale.
            item.transform.parent = transform;
            item.transform.position = (transformData.position);
            item.transform.rotation = (transformData.rotation);
            item.transform.localScale = Vector3.one;
            return item;
        }

        private void Clear()
        {
            // Children are gathered first because DestroyImmediate detaches each child at once,
            // which would shift the indices of a loop over GetChild.
            var children = new System.Collections.Generic.List<GameObject>();
            for (int i = 0; i < transform.childCount; i++)
            {
                children.Add(transform.GetChild(i).gameObject);
            }

            var childrenArray = children.ToArray();
            foreach (var item in childrenArray)
            {
                DestroyImmediate(item);
            }
        }
    }
}
