/*
 * Extends IPartyModeManager with a method that registers a manager.
 */
namespace BoardKings.PartyMode {
    public interface IPartyModeService : IPartyModeManager {

	    void RegisterManager(IPartyModeManager manager);
    }
}
