/*
 * Loads a UI panel prefab from Resources on demand and manages it in response to four injected
 * signals, each filtered by this loader's UIPanelType. Open and Init create the panel under this
 * transform if it does not exist yet. Creating, opening and closing call an IUIPanel component
 * when the prefab has one; otherwise opening and closing only toggle the GameObject. On each game
 * mode transition the instance is destroyed unless that mode is listed, and the next Open or Init
 * creates it again.
 */
using System;
using System.Linq;
using BoardKings.Services;
using BoardKings.Types;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Utils.GUI
{
	public class LazyUILoader : View
	{
		[SerializeField] [Tooltip("The path in a Resource folder that the UI View prefab resides in")]
		private string _loadPath;

		[SerializeField] [Tooltip("The type of UI that this specific instance is gonna open")]
		private UIPanelType _uiType;

		[SerializeField] [Tooltip("The modes where this UI should NOT be discarded when switching to them")]
		private GameModeType[] _supportedInModes;

		[Inject] public InitUIPanelSignal InitUIPanelSignal { get; set; }
		[Inject] public OpenUIPanelSignal OpenUIPanelSignal { get; set; }
		[Inject] public DestroyUIPanelSignal DestroyUIPanelSignal { get; set; }
		[Inject] public CloseUIPanelSignal CloseUIPanelSignal { get; set; }
		[Inject] public IGameModeTransitionService GameModeTransitionService { get; private set; }

		private GameObject _panelObject;

		/// <summary>
		/// This runs after injection, so the signal properties are already set when the listeners
		/// are added.
		/// </summary>
		[PostConstruct]
		public void Initizlize()
		{
			InitUIPanelSignal.AddListener(TryInitPanel);
			OpenUIPanelSignal.AddListener(TryOpenPanel);
			CloseUIPanelSignal.AddListener(TryClosePanel);
			DestroyUIPanelSignal.AddListener(TryDestroyPanel);

			GameModeTransitionService.OnTransitionSignal.AddListener(OnGameModeTransition);
		}

		protected void OnGameModeTransition(GameModeType gameMode)
		{
			if (_panelObject == null)
			{
				return;
			}

			// A null or empty list means the panel is destroyed on every transition.
			if (!_supportedInModes.IsNullOrEmpty() && _supportedInModes.Contains(gameMode))
			{
				return;
			}

			Destroy(_panelObject);

			_panelObject = null;
		}

		/// <summary>
		/// Unlike the other handlers, this one does not filter out UIPanelType.None, so a loader
		/// whose _uiType is None still opens on a None request.
		/// </summary>
		protected void TryOpenPanel(UIPanelType panelType, object context)
		{
			if (panelType == _uiType)
			{
				OpenPanel(context);
			}
		}

		protected void TryClosePanel(UIPanelType panelType, object context)
		{
			if (panelType == UIPanelType.None || panelType != _uiType)
			{
				return;
			}

			ClosePanel(context);
		}

		protected void TryInitPanel(UIPanelType panelType, object context)
		{
			if (panelType == UIPanelType.None || panelType != _uiType)
			{
				return;
			}

			InitPanel(context);
		}

		protected void TryDestroyPanel(UIPanelType panelType)
		{
			if (panelType == UIPanelType.None || panelType != _uiType)
			{
				return;
			}

			DestroyPanel();
		}

		protected virtual void OpenPanel(object context)
		{
			if (_panelObject == null)
			{
				CreatePanel(context);
			}

			var panel = _panelObject.GetComponent<IUIPanel>();

			if (panel != null)
			{
				panel.Open(context);
			}
			else
			{
				_panelObject.SetActive(true);
			}
		}

		/// <summary>
		/// This creates the panel if needed and leaves it inactive, so a later Open shows a panel
		/// that is already built.
		/// </summary>
		protected virtual void InitPanel(object context)
		{
			if (_panelObject == null)
			{
				CreatePanel(context);
			}

			_panelObject.SetActive(false);
		}

		private void CreatePanel(object context = null)
		{
			// The prefab is placed under this loader with worldPositionStays false. Initialize
			// gets the context only when the panel is first created.
			_panelObject = Instantiate(Resources.Load(_loadPath), transform, false) as GameObject;

			var panel = _panelObject.GetComponent<IUIPanel>();

			if (panel != null)
				panel.Initialize(context);
		}

		/// <summary>
		/// Closing a panel that was never created does nothing; a closed panel stays alive for a
		/// later Open.
		/// </summary>
		private void ClosePanel(object context)
		{
			if (_panelObject != null)
			{
				var panel = _panelObject.GetComponent<IUIPanel>();

				if (panel != null)
					panel.Close(context);
				else
					_panelObject.SetActive(false);
			}
		}

		protected virtual void DestroyPanel()
		{
			if (_panelObject == null)
			{
				return;
			}

			Destroy(_panelObject);
			_panelObject = null;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			InitUIPanelSignal.RemoveListener(TryInitPanel);
			OpenUIPanelSignal.RemoveListener(TryOpenPanel);
			CloseUIPanelSignal.RemoveListener(TryClosePanel);
			DestroyUIPanelSignal.RemoveListener(TryDestroyPanel);
		}
	}
}
