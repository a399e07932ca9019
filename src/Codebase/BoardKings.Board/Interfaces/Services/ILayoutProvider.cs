/*
 * Fetches layout connection assets by string id, exposes a layout map with an Initialize that
 * takes one, and gives the next layout id and the current board's layout as a promise.
 */
using BoardKings.AssetBundles;
using BoardKings.Board.Data;
using BoardKings.Layouts.Definitions;
using BoardKings.LoginSettings;
using RSG;
using UnityEngine;

namespace BoardKings.Board.Services
{
    public interface ILayoutProvider : IAssetGetter<SO_LayoutConnections, string>
	{
		LayoutMap LayoutMap { get; }
		void Initialize(LayoutMap layoutMap);
		string GetNextLayout(string layoutId);
		IPromise<SO_LayoutConnections> GetCurrentBoardLayout();
	}
}
