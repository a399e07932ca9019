/*
 * Shares an invite through an Android share manager, building the message from the invite data's
 * format string and share URL.
 */
using BoardKings.Logs;
using MideRel.Logs;
using MideRel.ShareGame;

namespace BoardKings.Services
{
    public class ShareGameService : IShareGameService
    {
        private const string SERVICE_INIT_ERROR = "ShareGameService preconditions not met";

        private IShareGameManager _shareManager;

        private IJellyLogger _logger;

        [Inject] public IBKLoggingService BKLoggingService { get; private set; }

        [PostConstruct]
        public void Initialize() 
        {
            _shareManager = new AndroidShareGameManager();
            _logger = BKLoggingService.GetLogger(ToString());
        }

        public bool ShareGame(LoginSettings.InviteMetaData friendshipData)
        {
            // A null invite and a missing manager are both logged as the same precondition error
            // and report false.
            if (_shareManager == null || friendshipData == null)
            {
                _logger.Log(SERVICE_INIT_ERROR, LogLevelType.Error);
                return false;
            }

            // InviteMessageFormat is a format string whose {0} receives ShareURL, while
            // InviteTitle is passed unchanged.
            return _shareManager.ShareMessage(friendshipData.InviteTitle, string.Format(friendshipData.InviteMessageFormat, friendshipData.ShareURL));
        }
    }
}
