/*
 * Inspector-created asset that holds an array of tournament bundle assets.
 */
using UnityEngine;

namespace BoardKings.Scriptables
{
    [CreateAssetMenu(menuName = "Scriptables/Tournaments Collection Data")]
    public class ScriptableTournamentsCollection : ScriptableObject
    {
        public ScriptableTournamentBundle[] Tournaments;
    }
}
