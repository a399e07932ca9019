/*
 * Trial states; Active aliases Running, so both equal 0.
 */
namespace BoardKings.PlayerTrial.Data {
    public enum TrialStateType {
        Running = 0,
        Finished = 1,
        NotAvailable = 2,
        Active = Running
    }
}
