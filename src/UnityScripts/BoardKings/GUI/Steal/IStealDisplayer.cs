/*
 * StartSelection takes theme bytes and promises an int; ShowResult takes the victims, chosen
 * index, king index and resources, and promises completion.
 */
using BoardKings.Economy;
using BoardKings.Game.DisplayManager;
using BoardKings.Player;
using strange.extensions.promise.api;

namespace BoardKings.GUI.Steal
{
    public interface IStealDisplayer : IDisplayer
    {
        IPromise<int> StartSelection(byte[] themeSelection);

        IPromise ShowResult(MinglePlayer[] victims, byte selectedIndex, byte kingIndex, BKResource gainedResources);

        void Hide();
    }
}
