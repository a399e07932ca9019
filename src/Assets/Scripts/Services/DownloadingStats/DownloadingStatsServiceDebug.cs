/*
 * On-screen tool for testing the downloading notice in debug builds: a button toggles a list of
 * content types, and Start sends one HEAD request for each ticked entry. Each response's
 * Content-Length header is passed to DownloadingStatsService.RegisterDownloading, so the notice is
 * exercised without fetching bundle bodies. It queues only if the service's login switch is on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace BoardKings.DownloadingStats
{
	public class DownloadingStatsServiceDebug : MonoBehaviour
	{
		private int _selectionIndex;
		private bool _showListDownloads;
		private int _selectedIndex;

		private class Entry
		{
			public ContentType Type;
			public bool Selected;
			public string Url;
		}

		private void OnGUI()
		{
			// Nothing is drawn in non-debug builds.
			if (!Debug.isDebugBuild) return;

			if (GUILayout.Button("Test Downloads", GUILayout.MinWidth(Screen.width * 0.25f), GUILayout.MinHeight(Screen.height * 0.1f)))
			{
				_showListDownloads = !_showListDownloads;
			}

			if (!_showListDownloads) return;

			GUILayout.BeginVertical("Box");
			foreach (var entry in entries)
			{
				entry.Selected = GUILayout.Toggle(entry.Selected, entry.Type.ToString());
			}
			if(GUILayout.Button("Start"))
			{
				foreach (var entry in entries)
				{
					if (!entry.Selected) continue;
					
					StartCoroutine(Download(entry.Type, entry.Url));
				}
			}
			GUILayout.EndVertical();
		}
	        
		/// <summary>
		/// Sample entries; Building and Landmark have no label of their own in the service and show
		/// as its Default label.
		/// </summary>
		private static Entry[] entries = new[]{
			new Entry{Type = ContentType.Layout, Url="https://assets-qa.example/2.8.0/AssetBundles_2017.2.2p4/IPhonePlayer/Layouts/28tilescircle"},
			new Entry{Type = ContentType.StickerBook, Url="https://assets-qa.example/2.8.0/AssetBundles_2017.2.2p4/IPhonePlayer/StickerBooks/Christmas_Book/christmas"},
			new Entry{Type = ContentType.Theme, Url="https://assets-qa.example/2.8.0/AssetBundles_2017.2.2p4/IPhonePlayer/Themes/01_basic_bundle"},
			
			new Entry{Type = ContentType.Platformer, Url="https://assets-qa.example/2.8.0/AssetBundles_2017.2.2p4/IPhonePlayer/Platformers/1_dragontrail"},
			new Entry{Type = ContentType.Tournament, Url="https://assets-qa.example/2.8.0/AssetBundles_2017.2.2p4/IPhonePlayer/Tournaments/carrotking"},
			new Entry{Type = ContentType.Map, Url="https://assets-qa.example/2.8.0/AssetBundles_2017.2.2p4/IPhonePlayer/Maps/28tilescircle"},
			
			new Entry{Type = ContentType.Building, Url="https://assets-qa.example/2.8.0/AssetBundles_2017.2.2p4/IPhonePlayer/Dependency/w01_d01_t1_lv04"},
			new Entry{Type = ContentType.Landmark, Url="https://assets-qa.example/2.8.0/AssetBundles_2017.2.2p4/IPhonePlayer/Landmarks/l02_01_t4"},
		};

		private IEnumerator Download(ContentType type, string url)
		{
			// HEAD fetches headers only; a missing or unparsable Content-Length leaves the length
			// at 0, which RegisterDownloading drops.
			using (var uwr = UnityWebRequest.Head(url))
			{
				yield return uwr.SendWebRequest();
					
				ulong contentLength = 0;
				ulong.TryParse(uwr.GetResponseHeader("Content-Length"), out contentLength);
					
				ContentLengthCallback(type, url, contentLength);
			}
		}

		private void ContentLengthCallback(ContentType content, string bundleUrl, ulong length)
		{
			DownloadingStatsService.RegisterDownloading(content, length);
		}
	}
}
