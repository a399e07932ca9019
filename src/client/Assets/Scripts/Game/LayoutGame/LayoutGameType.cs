namespace BoardKings.LayoutGame
{
    public enum LayoutGameType
    {
        ChooseOne = 0, //When UI takes place just like in Mingle (3 choose 1)
        HitOrMiss = 1, //When mini-game takes place within a level 
        Shuffle = 2, //When mini-game providing something and player should track
    }
}
