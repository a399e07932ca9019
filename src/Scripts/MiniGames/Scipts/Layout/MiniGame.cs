/*
 * Serializable data holders: a component grouping a variation's connections, values and
 * not-available object, and a Scenario holding ordered action items.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGames
{
    public class MiniGameExportData : MonoBehaviour
    {
        public string Variation;

        public MiniGameDataConnections Connections;

        public MiniGameDataValues Values;
        public GameObject NotAvailableState;
    }

    [Serializable]
    public class Scenario
    {
        public string EventTypeName;

        public List<ActionItem> Items = new List<ActionItem>();
    }
}
