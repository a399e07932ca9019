/*
 * Drives a platformer scene. It builds a view model with one equal-length section per milestone in
 * the bundle, then initializes the world and the mock UI, passing itself as progress updator,
 * reward resolver and SFX manager. Attack and jump presses share a single action lock, released
 * when the world's animation promise resolves. A jump stops at the last tile. If a milestone lies
 * inside the move, the jump stops there, the prize is shown, and the jump then continues with the
 * remaining steps. The Play overloads ignore their arguments and return tokens over a new
 * AudioSourceProxy.
 */
using System;
using System.Collections.Generic;
using BoardKings.Audio.Channel;
using BoardKings.Audio.PlaybackToken;
using BoardKings.Audio.SFX;
using BoardKings.Board;
using BoardKings.MissonQuest;
using BoardKings.MissonQuest.Service;
using BoardKings.Platformer.TaskHandlers;
using BoardKings.Utils;
using RSG;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.Platformer
{
    public class PlatfomerSceneController : MonoBehaviour, IMissionVisualProgressUpdator, IMissionTileRewardResolver, ISFXManager
    {
        private const string FILL = "Fill : ";
        private const string HEALTH = "Health : ";
        private const string TILE_COUNTER_FORMAT = "{0}{1} / {2}";
        
        [SerializeField] private PlatformerWorldDriver _platformerWorld;
        [SerializeField] private int _stepsPerSection;

        [SerializeField] private int _bossMaxHP;
        [SerializeField] private int _bossCurrentHP;

        [SerializeField] private int _currentTile;

        [SerializeField] private PlatformerBundle _platformerBundle;

        [SerializeField] private ToolsPlatformerMockUI ui;
        
        /// <summary>
        /// The world reaches these signals through IMissionVisualProgressUpdator; the avatar
        /// dispatches one per tile stepped and the boss dispatches one per hit.
        /// </summary>
        private Signal _onTileStepped = new Signal();
        private Signal<int> _onBossHit = new Signal<int>();
        
        [SerializeField] private int _damageMultiplier = 5;

        private PlatformerViewModel _viewModel;
        
        /// <summary>
        /// True while an attack or jump is animating; presses during that time are dropped, not
        /// queued.
        /// </summary>
        private bool _actionLock;
        
        public Signal OnTileStepped => _onTileStepped;

        public Signal<int> OnBossHit => _onBossHit;

        public PlatformerViewModel ViewModel => _viewModel;

        private void Start()
        {
            List<MilestoneData> milestoneData = new List<MilestoneData>();
            
            // One section per milestone, each _stepsPerSection long and typed Intermediate.
            foreach (var milestone in _platformerBundle.PlatformerWorld.MilestonesDefinition.Milestones)
            {
                milestoneData.Add(new MilestoneData()
                {
                    Steps = _stepsPerSection,
                    Type = MilestoneType.Intermediate
                });
            }
            
            // Total tiles is steps per section times milestone count, for example 10 x 3 = 30.
            _viewModel = new PlatformerViewModel(_stepsPerSection * _platformerBundle.PlatformerWorld.MilestonesDefinition.Milestones.Length, 
                _currentTile, _bossCurrentHP, _bossMaxHP, milestoneData);
            
            _platformerWorld.Initialize(_viewModel, this, _platformerBundle, this, this);
            ui.Initialize(this, _platformerWorld.RenderTexture, _platformerBundle);
            // Counts stepped tiles for the UI separately from the view model's
            // CurrentTilePosition.
            _onTileStepped.AddListener(() =>
            {
                _currentTile++;
                ui.UpdateCurrentPosition(_currentTile);
            });

        }
        
        /// <summary>
        /// Cycles through reward values 0 to 4: location 0 gives 1, 3 gives 4, 4 gives 0.
        /// </summary>
        public MissionRewardType GetMissionRewardForLocation(int location)
        {
            return (MissionRewardType)((location + 1) % 5);
        }

        public void SetBundle(PlatformerBundle bundle)
        {
            _platformerBundle = bundle;
        }
        
        public void PressedAttack(WheelSlotType wheelSlotType)
        {
            if (_actionLock)
            {
                return;
            }

            _actionLock = true;
            // Damage is the slot's numeric value times the multiplier, for example 2 x 5 = 10. The
            // view model's HP drops before the animation plays.
            int damage = (int) wheelSlotType * _damageMultiplier;
            _viewModel.BossCurrentHP -= damage;

            _platformerWorld.Attack(damage, wheelSlotType).Then(() =>
            {
                _actionLock = false;
            });
            
            // The counter is updated at once, not when the attack animation resolves.
            ui.UpdateDamageCounter();
        }

        public void PressedJump(int steps)
        {
            if (_actionLock)
            {
                return;
            }
            
            // No jump is made from the last tile, and the lock stays free.
            if (_viewModel.CurrentTilePosition < _viewModel.AmountOfTiles - 1)
            {
                _actionLock = true;
                steps = ClampSteps(steps);
                int stepsForChestProgress;
                int milestoneId = StepsToNearestChest(steps, out stepsForChestProgress);
                if (milestoneId >= 0)
                {
                    steps -= stepsForChestProgress;
                    _viewModel.CurrentTilePosition += stepsForChestProgress;
                    // Jumps only to the milestone tile and shows its prize. It then frees the lock
                    // and calls PressedJump again with the leftover steps, which are clamped and
                    // checked for milestones once more.
                    _platformerWorld.Jump(stepsForChestProgress, (MissionRewardType)(_viewModel.CurrentTilePosition%5), 100).Then(() =>
                    {
                        ui.ShowPrize(milestoneId).Then(() =>
                        {
                            _actionLock = false;
                            PressedJump(steps);
                        });
                    });
                }
                else
                {
                    _viewModel.CurrentTilePosition += steps;
                    _platformerWorld.Jump(steps, (MissionRewardType)(_viewModel.CurrentTilePosition%5), 100).Then(() =>
                    {
                        _actionLock = false;
                        
                        // After landing on the final tile, the damage counter is refreshed.
                        if (_viewModel.CurrentTilePosition >= _viewModel.AmountOfTiles - 1)
                        {
                            ui.UpdateDamageCounter();
                        }
                    });
                }
            }
            
        }

        /// <summary>
        /// Milestone tiles are cumulative section lengths minus one, so sections of 10 end at 9, 19
        /// and 29. Returns the index of the first milestone strictly ahead of the current tile and
        /// strictly short of the landing tile, and puts its distance in the out value; returns -1
        /// if none. Example: at 5 moving 6 lands on 11, so tile 9 matches with distance 4. Moving
        /// exactly 4 lands on 9, and that does not count.
        /// </summary>
        private int StepsToNearestChest(int stepsToGoThisTurn, out int stepsToGoToMilestone)
        {
            int currentTile = -1;
            stepsToGoToMilestone = 0;
            for (int i = 0; i < _viewModel.MilestoneSections.Count; i++)
            {
                var milestone = _viewModel.MilestoneSections[i];
                currentTile += milestone.Steps;
                if (currentTile > _viewModel.CurrentTilePosition && currentTile < _viewModel.CurrentTilePosition + stepsToGoThisTurn)
                {
                    stepsToGoToMilestone = currentTile - _viewModel.CurrentTilePosition;
                    return i;
                }
            }

            return -1;
        }
        
        /// <summary>
        /// Caps the move so it lands at most on the last tile (AmountOfTiles - 1); with 30 tiles,
        /// at tile 27, a move of 5 becomes 2.
        /// </summary>
        private int ClampSteps(int steps)
        {
            if (steps + _viewModel.CurrentTilePosition >= _viewModel.AmountOfTiles)
            {
                steps = _viewModel.AmountOfTiles - _viewModel.CurrentTilePosition - 1;
            }

            return steps;
        }

        public IAudioPlaybackToken Play(string sfxName, bool loop, float startTime, float volume, Action onEnd)
        {
            return new AudioPlaybackToken(new AudioSourceProxy());
        }

        public IAudioPlaybackToken Play(string sfxName, bool loop, Action onEnd)
        {
            return new AudioPlaybackToken(new AudioSourceProxy());
        }

        public IAudioPlaybackToken Play(string sfxName, bool loop)
        {
            return new AudioPlaybackToken(new AudioSourceProxy());
        }

        public IAudioPlaybackToken Play(string sfxName, bool loop, float volume)
        {
            return new AudioPlaybackToken(new AudioSourceProxy());
        }

        public IAudioPlaybackToken Play(string sfxName, float startTime)
        {
            return new AudioPlaybackToken(new AudioSourceProxy());
        }

        public IAudioPlaybackToken Play(string sfxName)
        {
            return new AudioPlaybackToken(new AudioSourceProxy());
        }

        public IAudioChannel Channel { get; }
    }
}
