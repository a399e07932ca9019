/*
 * Byte-backed action codes carried by RemotePlayerMoveMessage.ActionType; zero is NoAction.
 */
namespace BoardKings.RemoteEventService.Messages.Data
{
  public enum RealTimeLandingActionType: byte
  {
    NoAction = 0,
    Cop = 1,
    Treasure = 2,
    Jail = 3,
    NewBuildingWithPath = 4,
  }
}
