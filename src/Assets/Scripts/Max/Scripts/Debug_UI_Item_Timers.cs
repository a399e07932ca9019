/*
 * An edit-panel row for a PopulationTimerData. Init fills the min and max fields and the slider
 * from it, and Read_Values writes them back to the same object.
 */
using UnityEngine;
using UnityEngine.UI;
using BoardKings.Population.MaxScripts.Scripts.Classes;
using BoardKings.Population.MaxScripts;
public class Debug_UI_Item_Timers : Connected
{
    public InputField min, max;
    public Slider Multiplier;
    public Text mult_txt;
    PopulationTimerData TimerData;

    public void Init(PopulationTimerData _timer_data)
    {
        TimerData = _timer_data;

        min.text = TimerData.Min.ToString();
        max.text = TimerData.Max.ToString();

        // Unlike the range rows, this slider holds the multiplier directly, with no scaling.
        Multiplier.value = TimerData.SmallPortionsTimerMultiplier;
        On_Slider(Multiplier.value);
        Multiplier.onValueChanged.AddListener(On_Slider);
    }

    public void Read_Values() {
        // float.Parse throws on text that is not a number in the current culture's format,
        // stopping before later fields are written.
        TimerData.Min = float.Parse(min.text);
        TimerData.Max = float.Parse(max.text);
        TimerData.SmallPortionsTimerMultiplier = Multiplier.value;
    }

    public void On_Slider(float _val)
    {
        mult_txt.text = "Slow timers: " + Multiplier.value.ToString("F1");
    }
}
