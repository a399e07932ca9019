/*
 * Wraps the current PlayerData and exposes its fields as properties, so SetPlayerData must be
 * called before any of them is read. Resource changes go through a single-holder lock:
 * LockResources hands out a token, and while it is held any set or modify call without that token
 * is queued. UnlockResources then applies the last queued set, followed by each queued delta in
 * order. Key changes, score changes and resource deltas raise signals or an analytics update.
 * Public player ids seen outside the tutorial are kept in a comma-joined saved string.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.Analytics;
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Data;
using BoardKings.Building.Signals;
using BoardKings.Economy;
using BoardKings.Logs;
using BoardKings.Player.Signals;
using BoardKings.Timing.Timer;
using BoardKings.Utils.Tokens;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.SaveManger;

namespace BoardKings.Player
{
	public class PlayerModel : IPlayerModel
	{
		[Inject]
		public IBKAnalyticsManager BKAnalyticsManager { get; private set; }
		
		[Inject]
		public PlayerDataChangedSignal PlayerDataChangedSignal { get; private set; }

		[Inject]
		public PlayerKeysUpdatedSignal PlayerKeysUpdatedSignal { get; private set; }

		[Inject]
		public PlayerResourcesModifiedSignal PlayerResourcesModifiedSignal { get; private set; }

		[Inject]
		public BuildingDataChangedSignal BuildingDataChangedSignal { get; set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }
		
		/// <summary>
		/// A private token manager, so lock tokens here come only from this model.
		/// </summary>
		private readonly ITokenManager internalTokenManager = new TokenManager();
		
		private PlayerData _playerData;
		private int _highestScore;
		/// <summary>
		/// Null means no lock is held; otherwise it is the token that LockResources returned.
		/// </summary>
		private string _currentLocker = null;

		private const string UNIQUE_PUBLIC_PLAYER_IDS_KEY = "UniquePublicPlayerIds";
		
		/// <summary>
		/// Deltas queued during a lock are applied one by one on unlock; of the whole-resource sets
		/// queued below, only the last is used.
		/// </summary>
		private List<BKResource> _postLockModifications = new List<BKResource>();
		private List<BKResource> _postLockResources = new List<BKResource>();

		public bool IsInitialized
		{
			get { return _playerData != null; }
		}

		public string FacebookId
		{
			get { return _playerData.FacebookId; }
			set { _playerData.FacebookId = value; }
		}

		public string PublicPlayerId
		{
			get { return _playerData.PublicPlayerId; }
		}

		public int AvatarId
		{
			get { return _playerData.Avatar; }
			set { _playerData.Avatar = value; }
		}

		public AvatarType AvatarType
		{
			// Stored as a byte on PlayerData and cast to and from the enum.
			get { return (AvatarType)_playerData.AvatarType; }
			set { _playerData.AvatarType = (byte)value; }
		}

		public AvatarSizeType AvatarSize
		{
			get { return (AvatarSizeType) _playerData.AvatarSize; }
			set { _playerData.AvatarSize = (byte) value; }
		}

		public void SetAvatarType( byte avatarType )
		{
			_playerData.AvatarType = avatarType;
		}

		public void SetAvatarSize( byte avatarSize )
		{
			_playerData.AvatarSize = avatarSize;
		}

		public long Cash
		{
			get { return _playerData.Resources.Cash; }
			set { _playerData.Resources.Cash = value; }
		}

		public long Keys
		{
			get { return _playerData.Resources.Keys; }
			set
			{
				// Listeners get the previous key count, and only when it actually changes,
				// including changes made through ModifyResources.
				var prevKeys = _playerData.Resources.Keys;
				_playerData.Resources.Keys = value;

				if(prevKeys != value)
				{
					PlayerKeysUpdatedSignal.Dispatch( prevKeys );
				}
			}
		}

		public int Score
		{
			get { return _playerData.Score; }
			set
			{
				// The analytics update sees the new value while PlayerData still holds the old
				// one; setting the same score sends nothing.
				if(_playerData.Score != value)
				{
					ReportScoreToAnalytics( value );
				}
				
				_playerData.Score = value;
				
				// HighestScore only rises here; SetHighestScore can set it to any value, lower
				// ones included.
				if( value > _highestScore )
				{
					_highestScore = value;
				}
			}
		}

		public int HighestScore
		{
			get { return _highestScore; }
		}

		public int PremiumCurrency
		{
			get { return _playerData.Resources.PremiumCurrency; }
			set { _playerData.Resources.PremiumCurrency = value; }
		}

		public int Energy
		{
			get { return _playerData.Resources.Energy; }
			set { _playerData.Resources.Energy = value; }
		}

		public int MaxEnergy
		{
			get { return _playerData.MaxEnergy; }
			set { _playerData.MaxEnergy = value; }
		}

		public ICyclicTimer EnergyTimer { get; set; }

		public string Name
		{
			get { return _playerData.Name; }
			set { _playerData.Name = value; }
		}

		public string FirstName
		{
			get { return _playerData.FirstName; }
		}

		public byte CurrentOnBoardIndex
		{
			get { return _playerData.CurrentTile; }
			set { _playerData.CurrentTile = value; }
		}

		public bool IsInJail
		{
			get { return _playerData.IsInJail; }
			set { _playerData.IsInJail = value; }
		}

		public BKResource JailFine
		{
			get { return _playerData.CurrentJailFine; }
			set { _playerData.CurrentJailFine = value; }
		}

		public BKResource JailFinesReceived
		{
			get { return _playerData.JailFinesReceived; }
			set { _playerData.JailFinesReceived = value; }
		}

		// set while the layout transition runs
		public bool IsInTransition { get; private set; }

		/// <summary>
		/// Sets the flag to the passed value rather than flipping it.
		/// </summary>
		public void ToggleIsInTransition( bool isInTransition )
		{
			IsInTransition = isInTransition;
		}

		public bool IsOnTutorial
		{
			get { return _playerData.IsOnTutorial; }
		}

		public bool IsMoving { get; set; }

		// the rolls' capacity of the energy settings (without a perk's timed raise), which a chosen level-up perk updates: the
		// player's MaxEnergy, which the rolls' bar reads
		public int BaseMaxEnergy
		{
			get { return MaxEnergy; }
			set { MaxEnergy = value; }
		}

		// The level-up panels animate the unlocked perks unless this is turned off.
		public bool ShowPerksAfterLevelUp { get; set; } = true;

		// After a layout transition the owned landmarks are placed on the new board unless this is turned off.
		public bool EnableAutoPlaceLandmarksAfterLayoutTransition { get; set; } = true;

		public void SetPlayerData( PlayerData playerData )
		{
			_playerData = playerData;

			// IsOnTutorial reads the data just assigned, so the assignment has to come first.
			if( !IsOnTutorial )
			{
				StoreUniquePublicPlayerId( playerData.PublicPlayerId );
			}
		}

		public string GetAllUniquePublicPlayerIds()
		{
			// Returns the comma-joined saved ids, or an empty string if none were stored.
			return JellySaveManager.Load( UNIQUE_PUBLIC_PLAYER_IDS_KEY, string.Empty );
		}

		public string LockResources()
		{
			// Only one lock can exist at a time; a second request logs an error and gets an empty
			// string instead of a token.
			if(_currentLocker != null)
			{
				BKLoggingService.Log("Unable to lock resources", LogLevelType.Error);
				return string.Empty;
			}

			_currentLocker = internalTokenManager.GetToken();
			return _currentLocker;

		}

		public void UnlockResources(string lockToken)
		{
			// Only the holder's token releases the lock; any other value logs an error and leaves
			// the lock and the queues untouched.
			if(lockToken != _currentLocker)
			{
				BKLoggingService.Log("Unable to unlock resources other locker is in action", LogLevelType.Error);
				return;
			}

			// Queued changes are applied while _currentLocker still holds the token; the Immediate
			// methods do not check the lock, so they apply regardless.
			ApplyPendingResourceChanges();
			internalTokenManager.ReturnToken(lockToken);
			_currentLocker = null;
		}

		public void SetPlayerResources( BKResource resources )
		{
			SetPlayerResources( resources, null );
		}

		public void SetPlayerResources( BKResource resources, string lockToken )
		{
			// Example: while a lock is held, Set(A), Set(B) and a +5 cash delta from other callers
			// end as resources B plus 5 cash once unlocked. Without a lock, or with the holder's
			// token, the resources are replaced at once and no signal is raised.
			if( _currentLocker != null && _currentLocker != lockToken )
			{
				_postLockResources.Add(resources);
				return;
			}

			SetPlayerResourcesImmediate( resources );
		}

		public void ModifyResources( BKResource resourceDelta )
		{
			ModifyResources( resourceDelta, null );
		}

		public void ModifyResources( BKResource resourceDelta, string lockToken )
		{
			// Callers passing the holder's token, or any caller when no lock is held, apply the
			// delta at once.
			if(_currentLocker != null && _currentLocker != lockToken)
			{
				_postLockModifications.Add( resourceDelta );
				return;
			}

			ModifyResourcesImmediate( resourceDelta );
		}

		public void SetHighestScore( int highestScore )
		{
			_highestScore = highestScore;
		}

		public PlayerData GetPlayerDataClone()
		{
			return _playerData.Clone();
		}

		public MinglePlayer GetMinglePlayerClone()
		{
			// Returns a full PlayerData clone typed as MinglePlayer.
			return _playerData.Clone();
		}

		public BasePlayer GetBasePlayerClone()
		{
			return _playerData.CloneAsBasePlayer();
		}

		public bool CanPlayerAffordResource( BKResource price )
		{
			return _playerData.Resources.CanAfford( price );
		}

		private void StoreUniquePublicPlayerId( string id )
		{
			var cachedUniquePlayerIds = JellySaveManager.Load( UNIQUE_PUBLIC_PLAYER_IDS_KEY, string.Empty );

			if( !cachedUniquePlayerIds.IsNullOrEmpty() )
			{
				// The check is a substring test on the whole joined string, so an id contained in
				// the stored text is not appended again. New ids are added after a comma and a
				// space.
				if( !cachedUniquePlayerIds.Contains( id ) )
				{
					JellySaveManager.SaveString( UNIQUE_PUBLIC_PLAYER_IDS_KEY, cachedUniquePlayerIds + ", " + id, false );
				}
			}
			else
			{
				JellySaveManager.SaveString( UNIQUE_PUBLIC_PLAYER_IDS_KEY, id, false );
			}
		}

		private void ModifyResourcesImmediate(BKResource resourceDelta)
		{
			// Going through the properties means a key change raises PlayerKeysUpdatedSignal
			// before the resource-modified and data-changed signals.
			Keys       += resourceDelta.Keys;
			Cash       += resourceDelta.Cash;
			Energy     += resourceDelta.Energy;
			PremiumCurrency += resourceDelta.PremiumCurrency;

			PlayerResourcesModifiedSignal.Dispatch( resourceDelta );
			PlayerDataChangedSignal.Dispatch();
		}

		private void SetPlayerResourcesImmediate(BKResource resources)
		{
			// Stores the given instance itself; no signal is raised here.
			_playerData.Resources = resources;
		}

		public BKResource GetPlayerResourcesClone()
		{
			// Returns Resources.Clone() rather than the stored instance.
			return _playerData.Resources.Clone();
		}

		private void ReportScoreToAnalytics( int value )
		{
			var playersEvent = new BKAnalyticsComplexPeopleUpdateEvent();
			// The score is sent as the PopulationBalance person property with a set action.
			playersEvent.RegisterPersonData( PersonProperty.PopulationBalance, value, MixPanelPeopleActionType.set );
			BKAnalyticsManager.SendPeopleUpdate( playersEvent );
		}

		private void ApplyPendingResourceChanges()
		{
			// Whole-resource sets run before deltas, so queued deltas apply on top of the last
			// queued set. Only this branch raises its own data-changed signal, since each delta
			// raises its own signals.
			if(!_postLockResources.IsNullOrEmpty())
			{
				var lastModification = _postLockResources.Last();
				SetPlayerResourcesImmediate(lastModification);
				_postLockResources.Clear();

				PlayerDataChangedSignal.Dispatch();
			}

			if(!_postLockModifications.IsNullOrEmpty())
			{
				foreach( var resource in _postLockModifications )
				{
					ModifyResourcesImmediate( resource );
				}

				_postLockModifications.Clear();
			}
		}
	}
}
