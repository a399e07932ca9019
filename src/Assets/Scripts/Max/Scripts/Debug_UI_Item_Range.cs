/*
 * An edit-panel row that copies a PopulationResourceRange into four input fields and a slider.
 * Read_Values writes the edited numbers back into that same range object.
 */
using UnityEngine;
using UnityEngine.UI;
public class Debug_UI_Item_Range : MonoBehaviour
{
    public InputField gen_min, gen_max, port_min, port_max;
	public Text mult_txt;
	public Slider Multiplier;
	BoardKings.Population.MaxScripts.Scripts.Classes.PopulationResourceRange my_range;

	public void Init(BoardKings.Population.MaxScripts.Scripts.Classes.PopulationResourceRange _range) {
		my_range = _range;
		gen_min.text = my_range.DebugAddMin.ToString();
		gen_max.text = my_range.DebugAddMax.ToString();

		port_min.text = my_range.PartionMin.ToString();
		port_max.text = my_range.PartionMax.ToString();

        // The slider stores the multiplier times ten, so 0.5 sits at 5 and its label reads "0.5";
        // Read_Values divides by ten again.
        Multiplier.value = my_range.SmallPortionsMultiplier * 10;
		On_Slider(Multiplier.value);
		Multiplier.onValueChanged.AddListener(On_Slider);
	}

	public void Read_Values() {
		// int.Parse throws FormatException on empty or non-numeric text, leaving the fields after
		// the failing one unwritten.
		my_range.DebugAddMin = int.Parse(gen_min.text);
		my_range.DebugAddMax = int.Parse(gen_max.text);

		my_range.PartionMin = int.Parse(port_min.text);
		my_range.PartionMax = int.Parse(port_max.text);

		my_range.SmallPortionsMultiplier = Multiplier.value / 10;
	}

	public void On_Slider(float _val) {
		mult_txt.text = "Portions ScaleDown: " + (_val / 10).ToString("F1");
	}
}
