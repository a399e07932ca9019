/*
 * Tracks one enemy's progression value between a start and a target value. Damage moves the value
 * toward the target, and timer refreshes move it back toward the start. IsReverse makes the value
 * count downward, so the clamp bounds and the sign of every step swap. Init must run before any
 * other member, because each member reads Data.
 */
using System;
using MiniGames;
using UnityEngine;
using MideRel.Extensions;

public class MiniGameEnemy : MonoBehaviour
{
    public MiniGameEnemyData Data;

    /// <summary>
    /// Receives the signed damage amount before clamping, so the reported amount can be larger than
    /// the change actually applied.
    /// </summary>
    private Action<int> _onDamageReceived;

    public void Init(MiniGameEnemyData data, Action<int> onDamageReceived)
    {
        Data = data;
        _onDamageReceived = onDamageReceived;
    }

    public void Reset()
    {
        Data.ProgressionData.CurrValue = Data.ProgressionData.StartValue;
    }

    public bool ProgressionReached => Data.ProgressionData.CurrValue == Data.ProgressionData.TargetValue;
    public bool ProgressionNone => Data.ProgressionData.CurrValue == Data.ProgressionData.StartValue;
    public float ProgressionNormalizedValue => NormalizedProgression;

    public float GetProgressionValue()
    {
        return Data.ProgressionData.CurrValue;
    }

    public void ApplyDamage(bool isHighResult)
    {
        int addedValue = isHighResult ? Data.DamageData.HighDamage : Data.DamageData.LowDamage;

        // Example: HighDamage 5 in reverse mode reports -5 even if CurrValue is only 2 above
        // TargetValue and only moves by 2.
        _onDamageReceived.SafeInvoke(Data.ProgressionData.IsReverse ? -addedValue : addedValue);

        if (Data.ProgressionData.IsReverse)
        {
            Data.ProgressionData.CurrValue -= addedValue;
            // In reverse mode TargetValue is the lower bound and StartValue the upper, so the
            // clamp arguments swap with the branch.
            Data.ProgressionData.CurrValue = Mathf.Clamp(Data.ProgressionData.CurrValue, Data.ProgressionData.TargetValue,Data.ProgressionData.StartValue);
        }
        else
        {
            Data.ProgressionData.CurrValue += addedValue;
            Data.ProgressionData.CurrValue = Mathf.Clamp(Data.ProgressionData.CurrValue, Data.ProgressionData.StartValue,Data.ProgressionData.TargetValue);
        }
    }

    /// <summary>
    /// Moves the value back toward StartValue by RefreshPoints. Example: start 0, target 10,
    /// current 3, RefreshPoints 5 gives -2, which is clamped to 0.
    /// </summary>
    public void DecreaseProgression()
    {
        if (Data.ProgressionData.IsReverse)
        {
            int newValue = Data.ProgressionData.CurrValue + Data.UiData.TimerData.RefreshPoints;
            newValue = Mathf.Clamp(newValue, Data.ProgressionData.TargetValue, Data.ProgressionData.StartValue);

            Data.ProgressionData.CurrValue = newValue;
        }
        else
        {
            int newValue = Data.ProgressionData.CurrValue - Data.UiData.TimerData.RefreshPoints;
            newValue = Mathf.Clamp(newValue, Data.ProgressionData.StartValue, Data.ProgressionData.TargetValue);

            Data.ProgressionData.CurrValue = newValue;
        }
    }

    public float NormalizedProgression
    {
        get
        {
            // Dividing two offsets from StartValue works in both directions. Example: start 10,
            // target 0, current 4 gives (4-10)/(0-10) = 0.6.
            return Mathf.Clamp((float) (Data.ProgressionData.CurrValue - Data.ProgressionData.StartValue) /
                               (float) (Data.ProgressionData.TargetValue - Data.ProgressionData.StartValue), 0f, 1f);
        }
    }
}
