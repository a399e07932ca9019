/*
 * Inspector-created asset that holds an array of tournament bundles and has no logic of its own.
 */
using UnityEngine;

namespace BoardKings.Scriptables
{
    [CreateAssetMenu(menuName = "Scriptables/Local Tournaments Bundles Collection Data")]
    public class ScriptableTournamentsLocalCollection : ScriptableObject
    {
        public ScriptableTournamentBundle[] TournamentBundles;
    }
}
