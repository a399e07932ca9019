/*
 * Serializable payloads for each kind of scenario action: animation trigger data, animator
 * parameter data with float and bool values, and function data with a type and a value. Most of
 * these fields also appear in ActionItem's single flat class. ActionItemChooseOne uses the
 * animation and function shapes.
 */
using System;
using UnityEngine;

namespace MiniGames
{
    [Serializable]
    public class ActionItemAnimationData
    {
        public Animator Anim;
        public string AnimTriggerName;
        public int ClipNameIndex;
        public int AnimNameIndex;
        public bool PlayParalel;
    }
    
    [Serializable]
    public class ActionItemAnimatorSetParameterData
    {

        public Animator Anim;
        public int AnimNameIndex;
        public AnimatorParameterType ParameterType;
        public ValueSourceType SourceType;
        public InnerValueType ValueType;
        public string ParameterName;
        public float ValueFoat;
        public bool ValueBool;

    }
    
    [Serializable]
    public class ActionItemFunctionData
    {
        public ActionItemFunctionType Type;
        public float Value;
    }
}
