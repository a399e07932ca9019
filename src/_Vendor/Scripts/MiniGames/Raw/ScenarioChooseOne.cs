/*
 * Choose-one variant of a scenario: an ordered list of items. Each item has a type, animation data
 * and function data, and its initializers create both data objects, so neither is null on a new
 * item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames
{
    [Serializable]
    public class ScenarioChooseOne
    {
        [HideInInspector] public bool IsUiFold;
        public List<ActionItemChooseOne> Items = new List<ActionItemChooseOne>();
    }

    [Serializable]
    public class ActionItemChooseOne
    {
        public ActionItemType Type;
        public ActionItemAnimationData AnimationData = new ActionItemAnimationData();
        public ActionItemFunctionChooseOneData FunctionData = new ActionItemFunctionChooseOneData();

    }

    [Serializable]
    public class ActionItemFunctionChooseOneData
    {
        public ActionItemFunctionChooseOneDataType Type;
        public float Value;
        
    }
}
