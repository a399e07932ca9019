/*
 * Contract for setting a tournament score, with an optional origin point.
 */
using BoardKings.Tournament.Data;
using UnityEngine;

namespace BoardKings.Tournament {
    public interface ITournamentScoreSetter {
        void SetScore(TournamentActionData actionData, Vector3? scoreOrigin = null);
    }
}
