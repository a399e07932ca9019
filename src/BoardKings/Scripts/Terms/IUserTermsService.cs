/*
 * Initializes from terms-of-use settings and resolves with the player's terms decision, which
 * CurrentTermsDecision also exposes.
 */
using BoardKings.LoginSettings;
using RSG;

namespace BoardKings.Terms
{
    public interface IUserTermsService
    {
        TermsOfUseSettings TermsOfUseSettings { get; }
        TermsOfUseStatusType CurrentTermsDecision { get; }
        IPromise<TermsOfUseStatusType> InitializeAndGetTermsDecision(TermsOfUseSettings settings);
    }
}
