/*
 * Contract for the local player's state: identity, avatar, currencies, energy with a cyclic timer,
 * board index, jail data and several flow flags. SetPlayerResources and ModifyResources each have
 * an overload that takes the string token returned by LockResources, and UnlockResources takes
 * that token back. Getters return the player as PlayerData, BasePlayer or MinglePlayer, and
 * CanPlayerAffordResource checks a price against the player.
 */
using BoardKings.Building;
using BoardKings.Economy;
using BoardKings.Timing.Timer;

namespace BoardKings.Player
{
	public interface IPlayerModel
	{
		bool IsInitialized { get; }

		string FacebookId { get; set; }

		int AvatarId { get; set; }

		AvatarType AvatarType { get; set; }

		AvatarSizeType AvatarSize { get; set; }

		/// <summary>
		/// Byte overloads for avatar type and size; both enums are byte-backed, so these overloads
		/// match the property types directly.
		/// </summary>
		void SetAvatarType( byte avatarType );

		void SetAvatarSize( byte avatarSize );

		long Cash { get; set; }

		string PublicPlayerId { get; }

		long Keys { get; set; }

		int Score { get; set; }

		int HighestScore { get; }

		int PremiumCurrency { get; set; }

		ICyclicTimer EnergyTimer { get; set; }

		int Energy { get; set; }

		int MaxEnergy { get; set; }
		int BaseMaxEnergy { get; set; }

		string Name { get; set; }

		string FirstName { get; }

		byte CurrentOnBoardIndex { get; set; }

		bool IsInJail { get; set; }

		BKResource JailFine { get; set; }

		BKResource JailFinesReceived { get; set; }

		bool IsOnTutorial { get; }

		bool IsInTransition { get; }

		void ToggleIsInTransition( bool isInTransition );

		bool IsMoving { get; set; }

		bool ShowPerksAfterLevelUp { get; set; }

		bool EnableAutoPlaceLandmarksAfterLayoutTransition { get; set; }

		void SetPlayerData( PlayerData playerData );

		/// <summary>
		/// The returned token is what UnlockResources and the token-taking overloads of
		/// SetPlayerResources and ModifyResources expect.
		/// </summary>
		string LockResources();

		void UnlockResources(string lockToken);

		void SetPlayerResources( BKResource resources );

		void SetPlayerResources( BKResource resources, string lockToken );

		PlayerData GetPlayerDataClone();

		BasePlayer GetBasePlayerClone();

		MinglePlayer GetMinglePlayerClone();

		bool CanPlayerAffordResource( BKResource price );

		void ModifyResources( BKResource resourceDelta );

		void ModifyResources( BKResource resourceDelta, string lockToken );

		void SetHighestScore( int highestScore );

		BKResource GetPlayerResourcesClone();

		string GetAllUniquePublicPlayerIds();
	}
}
