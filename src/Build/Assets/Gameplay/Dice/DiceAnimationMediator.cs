/*
 * Connects the dice animation view to game signals. Inventory changes on the player's own board
 * and dice id changes apply a dice skin, and prefab changes swap the dice model. A throw signal
 * starts the view's throw animation, whose promise is announced through
 * DiceAnimationStartedSignal. While dice bounce, hits numbered 0 and 1 play a sound and a particle
 * burst that shrinks with each hit. When the dice land, each one gets a landing effect, plus a
 * sound if all dice match.
 */
using System;
using BoardKings.Audio.SFX;
using BoardKings.Board;
using BoardKings.Dice.Signals;
using BoardKings.Effects;
using BoardKings.Inventory;
using BoardKings.Inventory.Signals;
using BoardKings.Logs;
using BoardKings.Themes;
using BoardKings.Themes.Data;
using strange.extensions.mediation.impl;
using strange.extensions.promise.api;
using UnityEngine;

namespace BoardKings.Dice
{
    public class DiceAnimationMediator : Mediator
    {
        private const string DIE_FINISH_EFFECT_NAME = "DieLand";
        private const string DIE_BOUNCE_EFFECT_NAME = "DieBounce";
        private const int MAX_BOUNCE_EFFECTS_PER_DIE = 2;
        /// <summary>
        /// Particles per remaining bounce step; see GetParticleCounteForDiceHit.
        /// </summary>
        private const int DICE_HIT_BASE_PARTICLE_COUNT = 4;
        private const string LOGGER_PREFIX = "DiceAnimation";

        /// <summary>
        /// The last selected theme and dice id, null until the first inventory change on the
        /// player's own board; they let OnInventoryChanged skip repeats.
        /// </summary>
        private int? _currentTheme;
        private int? _currentDiceId;
        /// <summary>
        /// Results of the latest throw, kept for GetIsDouble because the landing data carries only
        /// positions.
        /// </summary>
        private System.Collections.Generic.IList<byte> _lastResults; 

        [Inject]
        public IInventoryModel InventoryModel { get; private set; }

        [Inject]
        public IThemeAssetsLoader ThemeAssetsLoader { get; private set; }

        [Inject]
        public IEffectManager EffectManager { get; private set; }

        [Inject]
        public IBoardModel BoardModel { get; private set; }

        [Inject]
        public DicePrefabChangedSignal DicePrefabChangedSignal { get; set; }

        [Inject]
        public DiceIdChangedSignal DiceIdChangedSignal { get; set; }

        [Inject]
        public ShowDiceThrowSignal ShowDiceThrowSignal { get; set; }

        [Inject]
        public InventoryDataChangedSignal InventoryDataChangedSignal { get; private set; }

        [Inject]
        public DieHitGroundSignal DieHitGroundSignal { get; private set; }

        [Inject]
        public DiceAnimationView MediatedDiceAnimationView { get; set; }

        [Inject]
        public ISFXManager SFXManager { get; private set; }

        [Inject]
        public DiceAnimationStartedSignal DiceAnimationStartedSignal { get; set; }

        [Inject]
        public IBKLoggingService BKLoggingService { get; private set; }

        [PostConstruct]
        public void Initialize()
        {
            MediatedDiceAnimationView.Initialize(BKLoggingService.GetLogger(LOGGER_PREFIX));
        }

        public override void OnRegister()
        {
            base.OnRegister();
            InventoryDataChangedSignal.AddListener(OnInventoryChanged);
            DicePrefabChangedSignal.AddListener(ChangeDicePrefab);
            DiceIdChangedSignal.AddListener(SetDiceSkin);
            ShowDiceThrowSignal.AddListener(ThrowDice);
            DieHitGroundSignal.AddListener(OnDieHitGround);
        }

        public override void OnRemove()
        {
            base.OnRemove();
            DieHitGroundSignal.RemoveListener(OnDieHitGround);
            InventoryDataChangedSignal.RemoveListener(OnInventoryChanged);
            DiceIdChangedSignal.RemoveListener(SetDiceSkin);
            DicePrefabChangedSignal.RemoveListener(ChangeDicePrefab);
            ShowDiceThrowSignal.RemoveListener(ThrowDice);
        }

        private void OnInventoryChanged()
        {
            // Inventory changes on other players' boards leave the dice unchanged.
            if (!BoardModel.IsOwnBoard)
                return;

            if (_currentDiceId.HasValue && _currentDiceId.Value == InventoryModel.SelectedDiceId)
                return;

            // The player skin is cleared only on a theme switch; on the first call _currentTheme
            // is null, so nothing is cleared.
            if (_currentTheme.HasValue && _currentTheme.Value != InventoryModel.SelectedDiceThemeId)
            {
                MediatedDiceAnimationView.ClearPlayerSkin();
            }

            _currentDiceId = InventoryModel.SelectedDiceId;
            _currentTheme = InventoryModel.SelectedDiceThemeId;
            SetDiceSkin(_currentDiceId ?? 0);
        }

        /// <summary>
        /// Also called directly from DiceIdChangedSignal, which bypasses the cached id and theme.
        /// </summary>
        private void SetDiceSkin(int diceId)
        {
            var diceThemeId = InventoryModel.InventoryData.GetDiceTheme(diceId).ThemeId;
            var diceStyleName = InventoryModel.InventoryData.GetDiceName(diceId);
            var diceThemeAssets = ThemeAssetsLoader.GetDiceSkinData(diceThemeId, diceId);

            MediatedDiceAnimationView.ApplyDiceSkin(diceThemeAssets, diceStyleName);
        }

        private void ThrowDice(System.Collections.Generic.IList<byte> result)
        {
            _lastResults = result;
            // The view's throw promise is chained with DiceFinishedRolling, and the chained
            // promise is what listeners receive.
            IPromise<DiceLandData> throwPromise = MediatedDiceAnimationView.ThrowDice(result).Then(DiceFinishedRolling);
            DiceAnimationStartedSignal.Dispatch(throwPromise);
        }

        private void OnDieHitGround(DieBounceData bounceData)
        {
            if (bounceData.HitSequence >= MAX_BOUNCE_EFFECTS_PER_DIE)
                return;

            // Random.Range with int bounds excludes the maximum, so it returns 0 or 1 and picks
            // either bounce sound with equal chance.
            string soundName = UnityEngine.Random.Range(0, 2) == 1 ? "DieBounce2" : "DieBounce1";
            SFXManager.Play(soundName, false);

            BasicEmitterEffect hitEffect = EffectManager.BorrowEffect<BasicEmitterEffect>(DIE_BOUNCE_EFFECT_NAME);
            // The pooled effect is returned to the manager once its particles finish.
            hitEffect.OnParticlesFinish += () => EffectManager.ReturnBorrowedEffect(hitEffect);

            int particleCount = GetParticleCounteForDiceHit(bounceData.HitSequence);

            // The vertical part of the hit direction is dropped and an up vector is added, so
            // particles spray upward along the die's travel. A hit direction of (1, -1, 0) becomes
            // (1, 1, 0), which is 45 degrees above horizontal.
            Vector3 hitEmitDirection =
                new Vector3(bounceData.HitInDirection.x, 0, bounceData.HitInDirection.z) + Vector3.up;
            Quaternion emitRotation = Quaternion.LookRotation(hitEmitDirection, Vector3.up);
            hitEffect.Emit(particleCount, bounceData.HitPosition, emitRotation);
        }

        private int GetParticleCounteForDiceHit(int diceHitSequenceNumber)
        {
            // Example: hit 0 gives 4 × 2 = 8 particles, and hit 1 gives 4 × 1 = 4.
            int diceHitNumber = MAX_BOUNCE_EFFECTS_PER_DIE - diceHitSequenceNumber;
            return (DICE_HIT_BASE_PARTICLE_COUNT * diceHitNumber);
        }

        private void ChangeDicePrefab(GameObject dicePrefab)
        {
            MediatedDiceAnimationView.ChangeDicePrefab(dicePrefab);
        }

        private bool GetIsDouble()
        {
            // A single die or no dice never counts as a double; otherwise every die must match its
            // neighbour, so [4, 4] is a double and [4, 4, 2] is not.
            if (_lastResults.Count < 2)
            {
                return false;
            }

            for (int diceIndex = 1; diceIndex < _lastResults.Count; diceIndex++)
            {
                if (_lastResults[diceIndex - 1] != _lastResults[diceIndex])
                {
                    return false;
                }
            }

            return true;
        }

        private void DiceFinishedRolling(DiceLandData diceLandData)
        {
            foreach (Vector3 landPosition in diceLandData.LandPositions)
            {
                PlayFinishParticleForDice(landPosition);
            }

            if (GetIsDouble())
            {
                SFXManager.Play("DiceDouble", false);
            }
        }

        private void PlayFinishParticleForDice(Vector3 position)
        {
            BasicParticleSystemEffect hitEffect = EffectManager.BorrowEffect<BasicParticleSystemEffect>(DIE_FINISH_EFFECT_NAME);
            hitEffect.OnParticlesFinish += () => EffectManager.ReturnBorrowedEffect(hitEffect);

            hitEffect.Play(position, Quaternion.identity);
        }
    }

    /// <summary>
    /// Landing data the view resolves its throw promise with: the positions where the dice came to
    /// rest.
    /// </summary>
    public class DiceLandData
    {
        public System.Collections.Generic.List<Vector3> LandPositions;
    }
}
