/*
 * A debug button that applies its mood to the population through the connected PopulationFacade.
 */
using UnityEngine;
using UnityEngine.UI;
using BoardKings.Population.MaxScripts;

public class Debug_Set_Mood : Connected
{
	public BoardKings.PopulationMoral.PopulationMoralType mood;

	public void SetMood() {
		Connections.PopulationApi.PopulationSetMood(mood);
	}
}
