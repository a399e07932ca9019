/*
 * Creates one milestone prefab instance per visual data entry under this object, configures each
 * one, and returns them in input order.
 */
namespace BoardKings.GUI.MissionQuest
{
    using System.Collections.Generic;
    using UnityEngine;

    public class BasicMissionQuestMilestoneController : MonoBehaviour
    {
        [SerializeField] GameObject _milestonePrefab = null;

        public List<BasicMissionQuestMilestone> CreateUIMilestones(List<MilestoneVisualData> milestones, int totalTiles)
        {
            var list = new List<BasicMissionQuestMilestone>();
            foreach (var milestone in milestones)
            {
                // The instance is parented here before SetMilestone runs, because SetLocation
                // reads its parent's rect width.
                var milestoneGO = Instantiate(_milestonePrefab, transform);
                var ui = milestoneGO.GetComponent<BasicMissionQuestMilestone>();
                ui.SetMilestone(milestone, totalTiles);
                list.Add(ui);
            }
            return list;
        }
    }
}
