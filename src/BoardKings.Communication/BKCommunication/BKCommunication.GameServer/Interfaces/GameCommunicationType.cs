/*
 * Names the three game communication contexts: the main game, missions and the sticker book.
 */
using BoardKings.Player;
using BoardKings.Platformer;
using BoardKings.Tournament;
using MideRel.ServerComms.GameServerComms;

namespace BoardKings.Communication
{
    public enum GameCommunicationType
    {
        Main,
        Mission,
        StickerBook
    }
}
