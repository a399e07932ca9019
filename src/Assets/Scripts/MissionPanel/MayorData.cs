/*
 * Values a mayor message view reads when it is initialized.
 */
namespace BoardKings.MissionPanel
{
    public class MayorData
    {
        public BasicMissionData MayorMission;
        public bool CanUpgrade;
        public bool ShouldShowTip;
        public string MayorTip;
    }
}
