/*
 * Drives one district's sign: its name, its done/total counter, its colouring and its selection
 * animation. SetupDistrictInfo fills the texts and writes the district's dark and light colours
 * into one material instance per sign, which every image in _imagesToColor then shares. Select
 * plays the selection animation forward from its start, or sets the selected size directly when
 * immediate; Deselect plays the same animation backward from its end. Clicks are re-raised as
 * SignClickedEvent carrying the district type.
 */
using System;
using BoardKings.Path.Data;
using BoardKings.Utils.Extensions;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.MissionPanel
{
    public class DistrictSignController : MonoBehaviour
    {
        private const string SELECTION_ANIMATION_NAME = "DistrictSignSelected";
        private const string MISSIONS_DONE_FORMAT = "{0}/{1}";
        /// <summary>
        /// Shader colour properties on the colouring material; the dark colour goes to _BlackSwap
        /// and the light colour to _WhiteSwap.
        /// </summary>
        private const string DARK_COLOR_SHADER_NAME = "_BlackSwap";
        private const string LIGHT_COLOR_SHADER_NAME = "_WhiteSwap";
        
        [SerializeField]
        private Text _districtNameText = null;

        [SerializeField]
        private Text _missionsDoneText = null;
        
        [SerializeField]
        private Image[] _imagesToColor = null;

        [SerializeField]
        private Image _iconImage = null;

        [SerializeField]
        private Material _imagesColorMaterial = null;

        [SerializeField]
        private RectTransform _signTransform = null;

        [SerializeField]
        private Vector2 _sizeWhenSelected;
        
        [SerializeField]
        private UnityEngine.Animation _selectionAnimation = null;

        private Material _coloringMaterial;
        private DistrictType _districtType;
        private AnimationState _animationState;
        
        public event Action<DistrictType> SignClickedEvent;

        public DistrictType DistrictType { get { return _districtType; } }
        
        private void Start()
        {
            // Until Start caches the state, a non-immediate Select and every Deselect return
            // without animating.
            _animationState = _selectionAnimation[SELECTION_ANIMATION_NAME];
        }

        public void SetupIcon(Sprite iconSprite)
        {
            _iconImage.sprite = iconSprite;
        }

        public void SetupDistrictInfo(DistrictType districtType, DistrictData districtData)
        {
            _districtType = districtType;
            _districtNameText.text = districtData.DistrictName;
            _districtNameText.color = districtData.DarkColor;
            // A district whose done count was never taken shows 0; with 3 done of 10, the counter
            // reads "3/10".
            SetDoneMissions(districtData.DoneMissions ?? 0, districtData.TotalMissions);
            if (_coloringMaterial == null)
            {
                // Copied once per sign, so setting colours here does not change the shared
                // material asset or other signs.
                _coloringMaterial = new Material(_imagesColorMaterial);
            }
            _coloringMaterial.SetColor(DARK_COLOR_SHADER_NAME, districtData.DarkColor);
            _coloringMaterial.SetColor(LIGHT_COLOR_SHADER_NAME, districtData.LightColor);
            for (int i = 0; i < _imagesToColor.Length; i++)
            {
                _imagesToColor[i].material = _coloringMaterial;
            }
        }

        public void SetDoneMissions(int doneMissions, int totalMissions)
        {
            _missionsDoneText.text = string.Format(MISSIONS_DONE_FORMAT, doneMissions, totalMissions);
        }

        public void OnSignClicked()
        {
            SignClickedEvent.SafeInvoke(_districtType);
        }

        public void Select(bool immediate)
        {
            if (immediate)
            {
                // Jumps straight to the selected size without playing the animation.
                _signTransform.sizeDelta = _sizeWhenSelected;
                return;
            }
            if (_animationState == null)
            {
                return;
            }
            _animationState.speed = 1;
            _animationState.time = 0;
            _selectionAnimation.SafePlayStop(true);
        }

        public void Deselect()
        {
            if (_animationState == null)
            {
                return;
            }
            // A negative speed starting at the clip's length plays the selection animation in
            // reverse, back to the unselected look.
            _animationState.speed = -1;
            _animationState.time = _animationState.length;
            _selectionAnimation.SafePlayStop(true);
        }
    }
}
