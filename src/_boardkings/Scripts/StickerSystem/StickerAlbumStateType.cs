namespace BoardKings.StickerSystem
{
    public enum StickerAlbumStateType
    {
        /// <summary>
        /// player doesn't have the Sticker Pack Mini Game unlocked
        /// </summary>
        Closed,
        
        /// <summary>
        /// player has the mini game unlocked and the mini game is active
        /// </summary>
        Active,

        /// <summary>
        /// mini game icon should be visible, but the pop up opens with a generic "coming soon" artwork
        /// </summary>
        ComingSoon
    }
}
