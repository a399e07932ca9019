/*
 * Keeps login session state. After injection, Initialize creates the logger, fixes the device id
 * and reads the previous login time. Initalize(loginResponse) then stores the server's login
 * response and saves its server timestamp for the next run. PlayerKey and SessionNumber need that
 * response.
 */
using System.Globalization;
using BoardKings.Game.Communication;
using BoardKings.Game.Communication.Server;
using BoardKings.Logs;
using BoardKings.Player;
using MideRel;
using MideRel.Configuration.Interfaces;
using MideRel.Logs;
using MideRel.SaveManger;

namespace BoardKings.Game.Session
{
	public class SessionModel : ISessionModel
	{
		private const string LOGGER_PREFIX = "SessionModel";

		private const string CLIENT_SESSION_NUMBER_KEY = "ClientSessionNumber";

		private const string PLAYERPREFS_LAST_LOGIN_TIME = "LastLoginTime";

		private int _clientSessionNumber;

		private IJellyLogger _logger;

		/// <summary>
		/// Read once at startup, so it still holds the previous session's login time after
		/// Initalize saves the new one.
		/// </summary>
		private long? _lastLoginTimeInTicks;

		[Inject]
		public IBKLoggingService BKLoggingService { get; set; }

		[Inject]
		public IConfigurationManager ConfigurationManager { get; private set; }

		public PlayerIdentifierData PlayerIdentifier { get; private set; }

		/// <summary>
		/// Before login, this logs an error and returns an empty string.
		/// </summary>
		public string PlayerKey
		{
			get
			{
				if (!IsInitialized)
				{
					_logger.Log("Retrieving player key out of session", LogLevelType.Error);
					return string.Empty;
				}
				return LastLoginResponse.Key;
			}
		}

		public int TravelNumber { get; set; }

		/// <summary>
		/// Before login, this logs an error and returns -1.
		/// </summary>
		public int SessionNumber
		{
			get
			{
				if (!IsInitialized)
				{
					_logger.Log("Retrieving session number out of session", LogLevelType.Error);
					return -1;
				}
				return LastLoginResponse.SessionNumber;
			}
		}

		/// <summary>
		/// The first read loads the stored count, adds one and saves it back, so a stored 4 gives 5
		/// for this whole run. Later reads skip the reload because the value is then positive.
		/// </summary>
		public int ClientSessionNumber
		{
			get
			{
				if (_clientSessionNumber <= 0)
				{
					LoadClientSessionNumber();
				}
				return _clientSessionNumber;
			}
		}

		public bool IsInitialized => LastLoginResponse != null;

		public ServerResponseLogin LastLoginResponse { get; private set; }

		[PostConstruct]
		public void Initialize()
		{
			_logger = BKLoggingService.GetLogger("SessionModel");
			PlayerIdentifier = new PlayerIdentifierData
			{
				UniqueDeviceId = GetUniqueDeviceId()
			};
			_lastLoginTimeInTicks = GetLastLoginTime();
		}

		/// <summary>
		/// Must run before PlayerKey or SessionNumber are read. TravelNumber starts from the
		/// response and can later change through its setter.
		/// </summary>
		public void Initalize(ServerResponseLogin loginResponse)
		{
			LastLoginResponse = loginResponse;
			TravelNumber = loginResponse.TravelNumber;
			SaveLastLoginTime();
		}

		public long? FetchLastLoginTime()
		{
			return _lastLoginTimeInTicks;
		}

		private void SaveLastLoginTime()
		{
			string value = LastLoginResponse.ServerTimestamp.ToString(CultureInfo.InvariantCulture);
			JellySaveManager.SaveString("LastLoginTime", value);
		}

		private void LoadClientSessionNumber()
		{
			_clientSessionNumber = JellySaveManager.Load("ClientSessionNumber", 0);
			_clientSessionNumber++;
			JellySaveManager.SaveInt("ClientSessionNumber", _clientSessionNumber);
		}

		/// <summary>
		/// A non-empty LoginDeviceId in the server configuration overrides the platform identifier.
		/// </summary>
		private string GetUniqueDeviceId()
		{
			BKServerConfiguration configuration = ConfigurationManager.GetConfiguration<BKServerConfiguration>();
			if (!string.IsNullOrEmpty(configuration.LoginDeviceId))
			{
				return configuration.LoginDeviceId;
			}
			return JellyUniqueIdentifierUtil.GetUniqueIdentifier();
		}

		/// <summary>
		/// Returns null when no time was saved; otherwise it parses the saved timestamp text.
		/// </summary>
		private long? GetLastLoginTime()
		{
			string text = JellySaveManager.Load("LastLoginTime", string.Empty);
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			return long.Parse(text.ToString(CultureInfo.InvariantCulture));
		}
	}
}
