/*
 * Unity view that holds inspector-assigned scene references for the tutorial: five spawn
 * transforms for particle effects and thirteen camera shots, each a CameraDirectionData pair. It
 * does no work of its own. TutorialEffectsManagerMediator reads these through the read-only
 * properties and passes them on to commands and effects, so adding a shot means a field here, a
 * property here and a matching property on the mediator.
 */
using UnityEngine;
using strange.extensions.mediation.impl;

namespace BoardKings.Tutorial.Effects
{
	public class TutorialEffectsManagerView : View
    {
        /// <summary>
        /// Spawn points for the tutorial particle effects. A field left unassigned in the inspector
        /// is null, and the mediator reading its position would then throw.
        /// </summary>
        [SerializeField] private Transform _starsRisingPiggyTransform;
        [SerializeField] private Transform _starsRisingPoliceTransform;
        [SerializeField] private Transform _carrotsToPoliceTransform;
        [SerializeField] private Transform _carrotsToPiggyBankTransform;
        [SerializeField] private Transform _cashToPiggyBankTransform;

        /// <summary>
        /// Camera shots, one per tutorial moment. Each is a [Serializable] class, so Unity's
        /// serializer creates the instance even if it is never edited, but its two transforms stay
        /// null until assigned.
        /// </summary>
        [SerializeField] private CameraDirectionData _startTutorialCamera;
        [SerializeField] private CameraDirectionData _firstUpgradeCamera;
        [SerializeField] private CameraDirectionData _policeBuyCamera;
        [SerializeField] private CameraDirectionData _trainBuyCamera;
        [SerializeField] private CameraDirectionData _firstVisitorCamera;
        [SerializeField] private CameraDirectionData _takeBackCamera;
        [SerializeField] private CameraDirectionData _policeCarCamera;
        [SerializeField] private CameraDirectionData _fixCamera;
        [SerializeField] private CameraDirectionData _jailCamera;
        [SerializeField] private CameraDirectionData _jailFineCamera;
        /// <summary>
        /// Exposed under the name TownHallCamera.
        /// </summary>
        [SerializeField] private CameraDirectionData _townhallBuyCamera;
        [SerializeField] private CameraDirectionData _piggyBankCamera;
        [SerializeField] private CameraDirectionData _noCashPiggyBankCamera;

        /// <summary>
        /// Properties give read access only. The CameraDirectionData returned is the serialized
        /// instance, not a copy.
        /// </summary>
        public CameraDirectionData StartTutorialCamera
        {
            get
            {
                return _startTutorialCamera;
            }
        }
        
        public CameraDirectionData FirstUpgradeCamera
        {
            get
            {
                return _firstUpgradeCamera;
            }
        }
        
        public CameraDirectionData PoliceBuyCamera
        {
            get
            {
                return _policeBuyCamera;
            }
        }
        
        public CameraDirectionData TrainBuyCamera
        {
            get
            {
                return _trainBuyCamera;
            }
        }
        
        public CameraDirectionData FirstVisitorCamera
        {
            get
            {
                return _firstVisitorCamera;
            }
        }

        public CameraDirectionData TakeBackCamera
        {
            get
            {
                return _takeBackCamera;
            }
        }

        public CameraDirectionData PoliceCarCamera
        {
            get
            {
                return _policeCarCamera;
            }
        }

        public CameraDirectionData FixCamera
        {
            get
            {
                return _fixCamera;
            }
        }
        
        public CameraDirectionData JailCamera
        {
            get
            {
                return _jailCamera;
            }
        }
        
        public CameraDirectionData JailFineCamera
        {
            get
            {
                return _jailFineCamera;
            }
        }

        public CameraDirectionData TownHallCamera
        {
            get
            {
                return _townhallBuyCamera;
            }
        }

        public CameraDirectionData PiggyBankCamera
        {
            get
            {
                return _piggyBankCamera;
            }
        }

        public CameraDirectionData NoCashPiggyBankCamera
        {
            get
            {
                return _noCashPiggyBankCamera;
            }
        }

        /// <summary>
        /// The mediator reads position and rotation from these at the moment an effect plays.
        /// </summary>
        public Transform StarsRisingPiggyTransform
        {
            get
            {
                return _starsRisingPiggyTransform;
            }
        }

        public Transform StarsRisingPoliceTransform
        {
            get
            {
                return _starsRisingPoliceTransform;
            }
        }

        public Transform CarrotsToPoliceTransform
        {
            get
            {
                return _carrotsToPoliceTransform;
            }
        }

        public Transform CarrotsToPiggyBankTransform
        {
            get
            {
                return _carrotsToPiggyBankTransform;
            }
        }

        /// <summary>
        /// The _cashToPiggyBankTransform field is exposed under the name
        /// CashTileToPiggyBankTransform.
        /// </summary>
        public Transform CashTileToPiggyBankTransform
        {
            get
            {
                return _cashToPiggyBankTransform;
            }
        }
    }
}
