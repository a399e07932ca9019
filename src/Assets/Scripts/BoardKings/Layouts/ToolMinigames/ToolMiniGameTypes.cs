/*
 * Serializable data for scenarios: a ScenarioTool names an event and holds an ordered list of
 * ActionItemTool entries. Each entry carries a type, a function name and index, a value, a
 * selection flag, and animation, animator-parameter and sound settings. ToolMiniGameTypes itself
 * has no members.
 */
using System;
using System.Collections.Generic;
using MiniGames;
using UnityEngine;

namespace BoardKings.Layouts.Tool.MiniGames
{
    public class ToolMiniGameTypes
    {
    }

    [Serializable]
    public class ScenarioTool
    {
        public string EventTypeName;
        [HideInInspector] public bool IsUiFold;
        public List<ActionItemTool> Items = new List<ActionItemTool>();

        public ScenarioTool()
        {
            
        }
        
        public ScenarioTool(string eventTypeName)
        {
            this.EventTypeName = eventTypeName;
        }
        
        /// <summary>
        /// Clears isSelected on every item except selectedItem; passing null clears all of them.
        /// </summary>
        public void DisselectAllItems(ActionItemTool selectedItem = null)
        {
            foreach (var item in Items)
            {
                if (item != selectedItem)
                {
                    item.isSelected = false;
                }
            }
        }
    }

    [Serializable]
    public class ActionItemTool
    {
        public ActionItemType Type;
        public string functionName;
        public int functionNameIndex;
        public float value;

        public bool isSelected;
        
        public ActionItemAnimationData AnimationData = new ActionItemAnimationData();

        public ActionItemAnimatorSetParameterData AnimatorParameterData = new ActionItemAnimatorSetParameterData();
        
        public ActionSoundData SoundData = new ActionSoundData();
        
        public ActionItemTool()
        {
            
        }
        
        /// <summary>
        /// Builds a Function item from a choose-one data type: the enum's name becomes functionName
        /// and its integer value becomes functionNameIndex.
        /// </summary>
        public ActionItemTool(ActionItemFunctionChooseOneDataType type, float val = 0f)
        {
            this.Type = ActionItemType.Function;
            this.functionName = type.ToString();
            this.functionNameIndex = (int)type;
            this.value = val;
        }
    }

    [Serializable]
    public class ActionSoundData
    {
        public AudioClip Clip;
        public float Delay;
    }
}
