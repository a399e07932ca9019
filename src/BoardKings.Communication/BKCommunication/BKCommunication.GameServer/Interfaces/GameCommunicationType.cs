using BKCommunication.GameServer;
using BoardKings.Cookies;
using BoardKings.Game.Companion.StickerBook;
using BoardKings.Player;
using BoardKings.Platformer;
using BoardKings.Tournament;
using GameServerPlayer.BKCommunication;
using GameServerPlayer.Communication.FullState;
using GameServerPlayer.Communication.Login;
using MideRel.ServerComms.GameServerComms;
using QuickSocial;
using Soomla.Highway;

namespace BoardKings.Communication
{
    public enum GameCommunicationType
    {
        Main,
        Mission,
        StickerBook
    }
}
