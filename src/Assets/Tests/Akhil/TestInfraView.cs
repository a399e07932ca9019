/*
 * A view that replaces the content of its inspector-assigned UI Text with whatever string it is
 * given.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Tests.Simon.Scripts
{
    public class TestInfraView : View
    {
        [SerializeField]
        private Text _textLog;

        public void DisplayText(string text)
        {
            _textLog.text = text;
        }
    }
}
