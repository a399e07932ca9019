/*
 * One serializable scenario step as read by MiniGameManager. Type selects animation or function.
 * Name is the trigger or function name. Value is an extra wait or a float, and the parameter
 * fields are used by SetAnimatorParameter.
 */
using System;
using UnityEngine;

namespace MiniGames
{
    [Serializable]
    public class ActionItem
    {
        public ActionItemType Type;
        public Animator Anim;
        public string Name;
        public float Value;
        public bool ValueBool;
        public bool PlayParalel;
        public AnimatorParameterType ParameterType;
        public ValueSourceType SourceType;
        public InnerValueType ValueType;
        public string ParameterName;
        [HideInInspector] public int ClipNameIndex;
        [HideInInspector] public int AnimNameIndex;
    }
}
