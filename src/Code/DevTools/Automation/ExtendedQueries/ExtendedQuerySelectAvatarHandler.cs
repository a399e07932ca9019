/*
 * Answers the automation query named SelectAvatar by finding the avatar selection panel in the
 * scene and returning its select button's game object as the query's single result.
 */
using UnityEngine;
using BoardKings.GUI.ChooseAvatarPanel;
using JaldeLia.TestingAutomation.Queries.Extended;

namespace BoardKings.Automation.ExtendedQueries
{
    public class ExtendedQuerySelectAvatarHandler : ExtendedQueryHandler
    {
        public override string Name { get { return "SelectAvatar"; } }

        public override ExtendedQueryResult[] GetResults()
        {
            ChooseAvatarPanelView view = GameObject.FindObjectOfType<ChooseAvatarPanelView>();
            var chooseAvatarPanelView = view.GetComponent<ChooseAvatarPanelView>();

            GameObject obj = chooseAvatarPanelView.SelectButton.gameObject;

            var extendedQueryResult = new ExtendedQueryResult(obj);
            // The result is wrapped in a one-element array, so a caller gets exactly one match for
            // this query.
            return new[] { extendedQueryResult };
        }
    }
}
