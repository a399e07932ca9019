/*
 * Numbered tournament action types and tournament lifecycle states.
 */
using System;

namespace BoardKings.Tournament.Data
{
    /// <summary>
    /// Values run from 1 to 33 without gaps. No member is 0, so default(TournamentActionType)
    /// matches no named action. Changing a number changes which action a stored or transmitted
    /// integer means.
    /// </summary>
    public enum TournamentActionType
    {
        Occupy                      = 1,
        Damage                      = 2,
        Destroy                     = 3,
        Cop                         = 4,
        Release                     = 5,
        LandmarkLocalLand           = 6,
        LandmarkMingleLand          = 7,
        PayFine                     = 8,
        PiggyLocalLand              = 9,
        PiggyMingleLand             = 10,
        TownhallLocalLand           = 11,
        VendingMachineLocalLand     = 12,
        StealLandLocked             = 13,
        StealLandUnlocked           = 14,
        PoliceStationLocalLand      = 15,
        CardLand                    = 16,
        TrainStationLocalLand       = 17,
        TravelToFriend              = 18,
        TravelToRandom              = 19,
        TravelToRevenge             = 20,
        Roll                        = 21,
        BuyBox                      = 22,
        StealSuccessfully           = 23,
        Build                       = 24,
        BuildTownhall               = 25,
        Fix                         = 26,
        QuickRecoveryStartTimer     = 27,
        QuickRecoveryFinish         = 28,
        QuickRecoveryFinishWithGems = 29,
        MoveBoard                   = 30,
        ApproveFriendshipReceiver   = 31,
        ApproveFriendshipSender     = 32,
        RollDouble                  = 33
    }

    /// <summary>
    /// Serializable, unlike the action enum. None is 0, so a default or unset value reads as None.
    /// </summary>
    [Serializable]
    public enum TournamentStateType
    {
        None = 0,
        Coming = 1,
        Active = 2,
        Complete = 3,
        Exit = 4
    }
}
