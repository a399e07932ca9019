/*
 * Spawns a coin above each rewarded tile and later flies every queued coin toward the camera
 * transform it was paired with, destroying it on arrival. InitPassByCoinItem adds coin–camera
 * pairs to the queue, and CollectAll tweens them all and empties the queue. Init runs CollectAll
 * too, so initializing sends off any coins left from before.
 */
using System.Collections.Generic;
using BoardKings.Layouts.Definitions;
using DG.Tweening;
using UnityEngine;

namespace BoardKings.Effects
{
	// The coins shown over the board's tiles (a pass-by reward on each) and collected all at once: they fly to the camera.
	public class PassByCoinsManager : MonoBehaviour
	{
		public GameObject CoinPrefab;
		public float CoinHeight = 1f;
		public float CollectDuration = 0.5f;

		private readonly List<KeyValuePair<GameObject, Transform>> _coins = new List<KeyValuePair<GameObject, Transform>>();

		public void Init()
		{
			CollectAll();
		}

		public void InitPassByCoinItemGame(DefinitionTile tile, long rewardAmount, Transform cameraTransform)
		{
			InitPassByCoinItem(tile, rewardAmount, cameraTransform);
		}

		public void InitPassByCoinItem(DefinitionTile tile, long rewardAmount, Transform cameraTransform)
		{
			// A missing prefab or tile, or a reward of zero or less, spawns nothing.
			if (CoinPrefab == null || tile == null || rewardAmount <= 0)
			{
				return;
			}

			// The coin is parented under this manager, CoinHeight units above the tile.
			GameObject coin = Instantiate(CoinPrefab, tile.transform.position + Vector3.up * CoinHeight, Quaternion.identity, transform);
			_coins.Add(new KeyValuePair<GameObject, Transform>(coin, cameraTransform));
		}

		public void CollectAll()
		{
			foreach (KeyValuePair<GameObject, Transform> coin in _coins)
			{
				GameObject coinObject = coin.Key;
				// A coin already destroyed elsewhere compares equal to null in Unity and is
				// skipped.
				if (coinObject == null)
				{
					continue;
				}

				// Without a camera there is no target, so the coin is removed at once.
				if (coin.Value == null)
				{
					Destroy(coinObject);
					continue;
				}

				Vector3 start = coinObject.transform.position;
				Vector3 target = coin.Value.position;
				// The tween drives progress from 0 to 1 over CollectDuration, lerping from the
				// captured start to where the camera stood when collection began. Camera moves
				// after that are not followed.
				DOTween.To(() => 0f, progress => coinObject.transform.position = Vector3.Lerp(start, target, progress), 1f, CollectDuration)
					.OnComplete(() => Destroy(coinObject));
			}

			// The queue is cleared immediately; each running tween keeps its own coin reference
			// through its closures.
			_coins.Clear();
		}
	}
}
