/*
 * Occupy service contract that reports the current OccupyType and has an Initialize step. It hands
 * out an occupy sign, an occupy minigame view and a take-back minigame view, each through a
 * Provide method paired with a Return method that takes the instance back.
 */
using BoardKings.GUI.Base;
using BoardKings.MiniGames.Occupy;
using BoardKings.Minigames.Occupy.TakeBack;

namespace BoardKings.Occupy
{
    public interface IOccupyService
    {
        OccupyType OccupyType { get; }
        void Initialize();
        
        Player3DProfileView ProvideOccupySign();
        MiniGameOccupyView ProvideOccupyMinigame();
        OccupyTakeBackView ProvideTakebackMinigame();
        
        void ReturnOccupySign(Player3DProfileView occupySign);
        void ReturnOccupyMinigame(MiniGameOccupyView minigame);
        void ReturnTakebackMinigame(OccupyTakeBackView minigame);
    }
}
