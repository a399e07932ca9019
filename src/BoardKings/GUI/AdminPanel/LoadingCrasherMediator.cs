/*
 * After injection, fills the crasher dropdown with the admin model's failable startup command
 * names, and it forwards each dropdown selection index to AdminModel.SetStartupCommandToFail.
 */
using BoardKings.Admin;
using BoardKings.Utils.StrangeIOC;

namespace BoardKings.GUI.AdminPanel
{
    public class LoadingCrasherMediator : BaseMediator<LoadingCrasherView>
    {
        [Inject]
        public IAdminModel AdminModel { get; private set; }

        /// <summary>
        /// PostConstruct runs after injection, so AdminModel is set before it is read here.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            MediatedView.Initalize(AdminModel.FailableStartupCommands);
        }

        public override void OnRegister()
        {
            base.OnRegister();

            MediatedView.SelectionChanged.AddListener(OnSelectionChanged);
        }

        private void OnSelectionChanged(int selectionIndex)
        {
            AdminModel.SetStartupCommandToFail(selectionIndex);
        }
    }
}
