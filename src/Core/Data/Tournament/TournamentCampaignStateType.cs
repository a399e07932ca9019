namespace BoardKings.Tournament.Data
{
    /// <summary>
    /// Tournament state indicates the current state of the tournament campaign, ie. Running, Finished or NotAvaliable.
    /// </summary>
    public enum TournamentCampaignStateType
    {
        Running,
        Finished,
        NotAvailable
    }
}
