/*
 * Body of a change-player-state request: optional resource fields and optional mission energy,
 * each left null by the factory when its argument is null.
 */
using Newtonsoft.Json;

namespace BoardKings.GUI.AdminPanel.Communication.ServerObjects
{
	public class ChangeablePlayerFields
	{
		[JsonProperty("Resources")]
		public PlayerResourcesFieldModel Resources{ get; set;}
		
		public int? MissionEnergy{get; set;}

		public static ChangeablePlayerFields CreatePlayerFieldsWithResources(
			PlayerResourcesFieldModel resources = null,
			int? missionEnergy = null)
		{
			var fields = new ChangeablePlayerFields();
			if(resources != null)
			{
				fields.Resources = resources;
			}
			if(missionEnergy.HasValue)
			{
				fields.MissionEnergy = missionEnergy.Value;
			}
			return fields;
		}
	}
}
