/*
 * Serializable holder for an array of automation path and ID pairs, null until assigned or
 * deserialized.
 */
using System;
using UnityEngine;

namespace BoardKings.Automation
{
    [Serializable]
    public class AutomationPathsCollection
    {
        [SerializeField] private AutomationPathIDPair[] paths = null;

        public AutomationPathIDPair[] Paths
        {
            get { return paths; }
            set { paths = value; }
        }
    }
}
