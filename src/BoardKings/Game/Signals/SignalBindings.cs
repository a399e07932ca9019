/*
 * Declares strange signal types, each fixing only the payload types that Dispatch and its
 * listeners carry, with no logic of its own. The tutorial startup command uses the instant-login
 * pair by adding a one-time listener and then dispatching.
 */
using BoardKings.Economy;
using BoardKings.Game.Communication;
using BoardKings.GUI.Popup.Signals;
using strange.extensions.signal.impl;

namespace BoardKings.Game.Signals
{
	public class DisplayLoginRewardsSignal : Signal<BKResource>
	{
	}
}
namespace BoardKings.Game.Signals
{
	public class FullStateUpdateSignal : Signal<MockBaseStateResponse>
	{
	}
}
namespace BoardKings.Game.Signals
{
	public class InstantLoginCompletedSignal : Signal
	{
	}
}
namespace BoardKings.Game.Signals
{
	public class LocalTimerFinishedCountingSignal : Signal
	{
	}
}
namespace BoardKings.Game.Signals
{
	public class LogoutToPreloaderData
	{
		/// <summary>
		/// Nullable, so a logout can carry no session type at all.
		/// </summary>
		public BKSessionType? SessionType { get; set; }

		public bool LogOutFacebook { get; set; }
	}
	public class LogoutToPreloaderSignal : Signal<LogoutToPreloaderData>
	{
	}
}
namespace BoardKings.Game.Signals
{
	public class QuickRecoveryActivatedSignal : Signal<Building.BuildingUpgradeData>
	{
	}
}
namespace BoardKings.Game.Signals
{
	public class ReconnectSignal : Signal
	{
	}
}
namespace BoardKings.Game.Signals
{
	public class ResponseLoginSuccessSignal : Signal<ServerResponseLogin>
	{
	}
}
namespace BoardKings.Game.Signals
{
	public class ResponseValidationFailedSignal : Signal<ShowPopupData, bool>
	{
	}
}
namespace BoardKings.Game.Signals
{
	public class SetupLocalNotificationsSignal : Signal
	{
	}
}
namespace BoardKings.Game.Signals
{
	/// <summary>
	/// The flag tells the instant login whether the tutorial is finished: the tutorial check
	/// dispatches true when skipping it and false when entering it.
	/// </summary>
	public class StartInstantLoginSignal : Signal<bool>
	{
	}
}
namespace BoardKings.Game.Signals
{
	public class StartSignal : Signal
	{
	}
}
