/*
 * Applies tournament action scores; SetScore takes an optional origin position that defaults to
 * null.
 */
using BoardKings.Tournament.Data;
using UnityEngine;

namespace BoardKings.Tournament
{
    public interface ITrialScoreSetter
    {
        void SetScore(TournamentActionData actionData, Vector3? scoreOrigin = null);
        void SetDataScore(TournamentActionData actionData);
    }
}
