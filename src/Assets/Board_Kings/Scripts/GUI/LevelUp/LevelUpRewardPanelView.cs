/*
 * Shared base and data types for the level-up reward panels. The base view gives subclasses
 * helpers to show an extra perk in whichever of two blueprint slots is free, to look up a perk
 * pack by type, to hide capacity indicators and to shrink the panel on screens whose golden aspect
 * ratio is above 1. Opening and closing are left to subclasses. The serializable classes hold
 * inspector-set perk, pack and indicator data, and the controller base handles hiding and
 * re-parenting a perk panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.LevelUp.Communication;
using BoardKings.Utils;
using BoardKings.Utils.GUI;
using DG.Tweening;
using RSG;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils.GUI;

namespace BoardKings.GUI.LevelUp
{
    public abstract class BaseLevelUpRewardPanelView : View, IUIPanel, IScreenUIAdjustable
    {
        [SerializeField] protected PerkBlueprint _extraPerkOne;
        [SerializeField] protected PerkBlueprint _extraPerkTwo;
        [SerializeField] protected PerkPack _unkownPack;
        [SerializeField] protected ExtraPerkUIDriver _goldPerkDriver;
        [SerializeField] protected BasePerkPack[] _extraPerkPacks;
        [SerializeField] protected CapacityIndicator[] _capacityIndicators;
        [SerializeField] protected Animator _animator;

        /// <summary>
        /// Hash of the animator's OpenSingle state or parameter, computed once per instance for
        /// lookups.
        /// </summary>
        protected readonly int OpenSingleHash = Animator.StringToHash("OpenSingle");

        [SerializeField] protected float _timeToShowCapacity;
        [SerializeField] protected float _timeBeforeShowCapacity;
        [SerializeField] protected float _timeBeforeChoosing;
        [SerializeField] protected float _timeToClose;
        [SerializeField] protected float _timeToSpecialAnimate;
        [SerializeField] protected float _timeForTitleAppear;
        protected List<PerkDataWrapper> _perks;

        protected static string MULTIPLIER_FORMAT = "x{0}";

        public abstract void Open(object context);

        public abstract void Close(object context);

        public void Initialize(object context)
        {
        }

        /// <summary>
        /// Every path returns an already resolved promise, so callers can chain on it without
        /// waiting for the restarted tweens.
        /// </summary>
        protected IPromise HandleExtraPerkAppearDone(IPerkData perkData)
        {
            if (_extraPerkOne.Blueprint.activeSelf && _extraPerkTwo.Blueprint.activeSelf)
            {
                return Promise.Resolved();
            }

            // Fills slot one first. If slot one is already showing, slot two is used instead.
            PerkBlueprint selectPerkBlueprint = _extraPerkOne.Blueprint.activeSelf ? _extraPerkTwo : _extraPerkOne;
            BasePerkPack extraPack = GetExtraPerkPack(perkData.PerkType);

            if (extraPack == null)
            {
                return Promise.Resolved();
            }

            // The gold perk display is hidden only when an extra pack exists, so an unknown perk
            // type leaves the panel as it was.
            _goldPerkDriver.gameObject.SafeSetActive(false);

            selectPerkBlueprint.PerkImage.sprite = extraPack.Sprite;
            selectPerkBlueprint.Blueprint.SafeSetActive(true);
            // Restarts the tweens targeting the blueprint object, including their delays, so the
            // appear animation replays each time a slot fills.
            DOTween.Restart(selectPerkBlueprint.Blueprint, true, -1f);
            return Promise.Resolved();
        }

        /// <summary>
        /// Returns the first pack of that type, or null if the inspector array has none.
        /// </summary>
        protected BasePerkPack GetExtraPerkPack(UpgradePerkType type)
        {
            return _extraPerkPacks.FirstOrDefault(perk => perk.Type == type);
        }

        protected void HideCapacityIndicators()
        {
            foreach (var capacityIndicator in _capacityIndicators)
            {
                capacityIndicator.CapacityIndicatorController.SafeSetActive(false);
            }
        }

        public virtual void AdjustUIToScreenSize(ICanvasScreenManager canvasScreenManager)
        {
            RectTransform panelRect = transform as RectTransform;
            // For example, a ratio of 1.25 gives a scale of 0.8. Ratios of 1 or less keep the
            // panel at full size.
            float newScale = Mathf.Min(1, 1 / canvasScreenManager.GoldenAspectRatio);
            panelRect.localScale = new Vector3(newScale, newScale, 1);
        }
    }

    [Serializable]
    public class BasePerkPack
    {
        public UpgradePerkType Type;
        public Sprite Sprite;
        public string whyFormat;
        public string whatFormat;
        public Color whyColor;
    }

    public class ExtraPerkDataWrapper : IPerkData
    {
        public UpgradePerkType PerkType { get; set; }
        public long Amount { get; set; }
        public string WhatFormat { get; set; }
        public string BackgroundColor;
    }

    public abstract class BasePerkPanelController : MonoBehaviour
    {
        public abstract void ShowWithParameters(PerkData perkData, Action<PerkData> onPerkClicked);

        public void Hide()
        {
            gameObject.SafeSetActive(false);
        }

        /// <summary>
        /// Re-parents only when the parent differs, so repeated calls with the same parent do
        /// nothing.
        /// </summary>
        public void MoveTo(Transform parentTransform)
        {
            if (parentTransform != gameObject.transform.parent)
            {
                gameObject.transform.parent = parentTransform;
            }
        }

        public abstract void PerkClicked();
    }

    /// <summary>
    /// Inspector entry linking a level-up indicator type and perk type to its indicator object and
    /// sprites.
    /// </summary>
    [Serializable]
    public class CapacityIndicator
    {
        public LevelUpCapacityIndicatorType Type;
        public UpgradePerkType PerkType;
        public GameObject CapacityIndicatorController;
        public Sprite CapacityIndicatorBaseSprite;
        public Sprite CapacityIndicatorSprite;
    }
}
