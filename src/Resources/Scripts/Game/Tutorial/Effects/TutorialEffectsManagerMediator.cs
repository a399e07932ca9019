/*
 * Connects the tutorial effects view to tutorial commands. After injection it registers itself
 * with the display manager as ITutorialEffectsManagerDisplayer, which is how commands reach it
 * through UseDisplayer. It moves the view to the board's world position after each board creation,
 * passes the view's camera shots through as CameraDirectionData, and plays named particle effects
 * at the view's spawn transforms. Each effect call returns a promise that is dispatched when the
 * particles finish, after the pooled effect has been returned.
 */
using BoardKings.Board;
using BoardKings.Effects;
using strange.extensions.mediation.impl;
using UnityEngine;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using BoardKings.Game.DisplayManager;
using BoardKings.Board.Signals;

namespace BoardKings.Tutorial.Effects
{
	public class TutorialEffectsManagerMediator : Mediator, IDisplayer, ITutorialEffectsManagerDisplayer
    {
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public IEffectManager EffectManager { get; private set; }
        [Inject] public IDisplayManager DisplayManager { get; private set; }
        [Inject] public TutorialEffectsManagerView MediatedEffectsManagerView { get; private set; }
        [Inject] public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }

        /// <summary>
        /// PostConstruct runs after all [Inject] properties are set, so DisplayManager is available
        /// here.
        /// </summary>
        [PostConstruct]
        public void Initialize()
        {
            DisplayManager.RegisterDisplayer<ITutorialEffectsManagerDisplayer>(this);
        }

        /// <summary>
        /// OnRegister and OnRemove add and remove the same listener, so a removed mediator no
        /// longer moves the view.
        /// </summary>
        public override void OnRegister()
        {
            BoardCreationFinishedSignal.AddListener(OnBoardCreated);
        }

        public override void OnRemove()
        {
            BoardCreationFinishedSignal.RemoveListener(OnBoardCreated);
        }

        private void OnBoardCreated()
        {
            // Runs on every board creation; without it the view keeps whatever scene position it
            // had.
            MediatedEffectsManagerView.transform.position = BoardModel.BoardWorldPosition;
        }

        /// <summary>
        /// Each camera property returns the view's serialized instance itself. CameraDirectionData
        /// is a class, so a caller changing its transforms changes the view's data.
        /// </summary>
        public CameraDirectionData StartTutorialCameraDirectionData
        {
            get
            {
                return MediatedEffectsManagerView.StartTutorialCamera;
            }
        }
        
        public CameraDirectionData FirstUpgradeCameraDirectionData
        {
            get
            {
                return MediatedEffectsManagerView.FirstUpgradeCamera;
            }
        }
        
        public CameraDirectionData PoliceBuyCameraDirectionData
        {
            get
            {
                return MediatedEffectsManagerView.PoliceBuyCamera;
            }
        }
        
        public CameraDirectionData TrainBuyCameraDirectionData
        {
            get
            {
                return MediatedEffectsManagerView.TrainBuyCamera;
            }
        }
        
        public CameraDirectionData FirstVisitorCameraDirectionData
        {
            get
            {
                return MediatedEffectsManagerView.FirstVisitorCamera;
            }
        }

        public CameraDirectionData TakeBackCameraDirectionData
        {
            get
            {
                return MediatedEffectsManagerView.TakeBackCamera;
            }
        }

        public CameraDirectionData PoliceCarCameraDirectionData
        {
            get
            {
                return MediatedEffectsManagerView.PoliceCarCamera;
            }
        }

        public CameraDirectionData FixCameraDirectionData
        {
            get
            {
                return MediatedEffectsManagerView.FixCamera;
            }
        }
        
        public CameraDirectionData JailCameraDirectionData
        {
            get
            {
                return MediatedEffectsManagerView.JailCamera;
            }
        }
        
        public CameraDirectionData JailFineCameraDirectionData
        {
            get
            {
                return MediatedEffectsManagerView.JailFineCamera;
            }
        }

        public CameraDirectionData TownHallCameraDirectionData
        {
            get
            {
                return MediatedEffectsManagerView.TownHallCamera;
            }
        }

        public CameraDirectionData PiggyBankCameraDirectionData
        {
            get
            {
                return MediatedEffectsManagerView.PiggyBankCamera;
            }
        }

        public CameraDirectionData NoCashPiggyBankCameraDirectionData
        {
            get
            {
                return MediatedEffectsManagerView.NoCashPiggyBankCamera;
            }
        }

        public IPromise ShowPiggyRisingStarsEffect()
        {
            // Both star effects use the same effect name and differ only by the spawn transform
            // taken from the view.
            return PlayEffectOnBakedTransform("TutorialRisingStars", MediatedEffectsManagerView.StarsRisingPiggyTransform);
        }

        public IPromise ShowPoliceRisingStarsEffect()
        {
            return PlayEffectOnBakedTransform("TutorialRisingStars", MediatedEffectsManagerView.StarsRisingPoliceTransform);
        }

        public IPromise ShowCarrotsToPiggyBankEffect()
        {
            return PlayEffectOnBakedTransform("TutorialCarrotsTownHallToPiggy", MediatedEffectsManagerView.CarrotsToPiggyBankTransform);
        }
        
        public IPromise ShowCarrotsJailToPoliceEffect()
        {
            return PlayEffectOnBakedTransform("TutorialCarrotsJailToPolice", MediatedEffectsManagerView.CarrotsToPoliceTransform);
        }
        
        public IPromise ShowCashJailToPoliceEffect()
        {
            return PlayEffectOnBakedTransform("TutorialCashJailToPolice", MediatedEffectsManagerView.CarrotsToPoliceTransform);
        }

        public IPromise ShowCashToPiggyBankEffect()
        {
            return PlayEffectOnBakedTransform("TutorialCashTileToPiggy", MediatedEffectsManagerView.CashTileToPiggyBankTransform);
        }

        /// <summary>
        /// Borrows a pooled BasicParticleSystemEffect by name and plays it at the target. On
        /// OnParticlesFinish it returns the effect to the pool before dispatching the promise, so
        /// promise listeners run after the effect is back. The handler is attached before Play so
        /// that no finish event is missed.
        /// </summary>
        private IPromise PlayEffectOnBakedTransform(string effectName, Transform targetTransform)
        {
            IPromise resultPromise = new Promise();
            
            BasicParticleSystemEffect effect = EffectManager.BorrowEffect<BasicParticleSystemEffect>(effectName);
            effect.OnParticlesFinish += () =>
            {
                EffectManager.ReturnBorrowedEffect(effect);
                resultPromise.Dispatch();
            };
            // Only the transform's current position and rotation values are passed, not the
            // transform, so moving it later does not move this effect.
            effect.Play(targetTransform.position, targetTransform.rotation);

            return resultPromise;
        }
    }
}
