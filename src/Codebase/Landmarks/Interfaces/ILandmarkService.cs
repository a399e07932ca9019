/*
 * Landmark service that holds landmark data, owned ids, the cap, the next cap score and the revert
 * price. It has two Initialize overloads: one from owned ids and landmark settings, and one from
 * the cap, the next cap score and the player's own board data. Buying, placing, removing, placing
 * all and collecting rewards each return a promise, and feature lock, cap and bar flags can be
 * read.
 */
using BoardKings.Analytics.Events.Landmarks;
using BoardKings.Board.Data;
using BoardKings.Economy;
using BoardKings.Landmarks.Data;
using BoardKings.Landmarks.UI;
using BoardKings.LoginSettings;
using RSG;
using System;
using System.Collections.Generic;

namespace BoardKings.Landmarks
{
	public interface ILandmarkService
	{
		ICollection<Landmark> Landmarks { get; }
		List<int> OwnedLandmarks { get; }
		BKResource RevertPrice { get; }
		/// <summary>
		/// The cap is a byte, so it ranges from 0 to 255.
		/// </summary>
		byte LandmarksCap { get; }
		Nullable<int> NextLandmarksCapScore { get; }

		IPromise BuyLandmark(int landmarkId);
		IPromise RemoveLandmark(int landmarkId, byte buildingIndex, BKAnalyticsLandmarkRemoveTriggerType removeTrigger);
		IPromise PlaceLandmark(int landmarkId, byte buildingIndex);
		IPromise PlaceAllLandmarks();
		IPromise CollectLandmarkReward(int landmarkId);
		Landmark GetLandmarkData(int landmarkId);
		void Initialize(IList<int> ownedLandmarkIds, LandmarkSettings landmarkSettings);
		void Initialize(Nullable<byte> cap, Nullable<int> nextCapScore, BoardData ownBoardData);
		void SetLandmarkAsOwned(LandmarkData landmarkData);

		bool IsLandmarksFeatureLock { get; }
		bool IsLandmarksFeatureCapReached { get; }
		bool IsLandmarksBarOpen { get; }
		int NumberOfOwnedLandmarks { get; }
	}
}
