/*
 * Data asset that bundles the base particle speeds and sizes with per-power effect lists for the
 * dice, the button and the card.
 */
using System.Collections.Generic;
using BoardKings.MultiplierEffects;
using UnityEngine;

[CreateAssetMenu(fileName = "", menuName = "Data/Fx Multiplier Data", order = 1)]
public class SO_MultipliersFxData : ScriptableObject
{
    public StartParticalsParams StartParams;
    public List<DiceFxParametersPerPower> FxDiceParameters = new List<DiceFxParametersPerPower>();
    public List<BtnFxParametersPerPower> FxBtnParams = new List<BtnFxParametersPerPower>();
    public List<CardFxParametersPerPower> FxCardParams = new List<CardFxParametersPerPower>();
}
