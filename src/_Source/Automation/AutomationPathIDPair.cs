/*
 * Serializable pair of a path string and an ID string for automation, exposed through read-write
 * properties; both start as null until set or deserialized.
 */
using System;
using UnityEngine;

namespace BoardKings.Automation
{
    [Serializable]
    public class AutomationPathIDPair
    {
        [SerializeField] private string path = null;
        [SerializeField] private string id = null;

        public string Path
        {
            get { return path; }
            set { path = value; }
        }
        public string ID
        {
            get { return id; }
            set { id = value; }
        }
    }
}
