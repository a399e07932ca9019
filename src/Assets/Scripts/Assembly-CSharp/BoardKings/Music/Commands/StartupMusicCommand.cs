/*
 * Chooses the opening music for the current board: Local on the player's own board, Mingle on any
 * other. It dispatches ChangeMusicSignal rather than calling the music manager, so playback is
 * handled by whatever is bound to that signal.
 */
using BoardKings.Board;
using BoardKings.Music.Signals;
using strange.extensions.command.impl;

namespace BoardKings.Music.Commands
{
    public class StartupMusicCommand : Command
    {
        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public ChangeMusicSignal ChangeMusicSignal { get; private set; }
        
        public override void Execute()
        {
            MusicType musicType = BoardModel.IsOwnBoard ? MusicType.Local : MusicType.Mingle;

            ChangeMusicSignal.Dispatch(musicType);
        }
    }
}
