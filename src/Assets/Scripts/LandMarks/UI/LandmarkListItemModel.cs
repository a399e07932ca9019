/*
 * Holds one landmark's data for the list UI. The button state, selected flag and enabled flag
 * raise PropertyChanged only when their value changes. The initial button state comes from the
 * landmark's owned and placed flags, and ResetCurrnetButtonState recomputes it later.
 */
using JetBrains.Annotations;
using System.ComponentModel;
using BoardKings.Landmarks.Data;
using RSG;
using BoardKings.Building.BuildingLoader;

namespace BoardKings.Landmarks.UI
{
    public class LandmarkListItemModel : INotifyPropertyChanged
    {
        public const string PROPERTY_ENABLED = "IsEnabled";
        public const string PROPERTY_SELECTED = "IsSelected";
        public const string PROPERTY_BUTTON_STATE = "CurrentButtonState";

        private bool _isSelected;
        private bool _isEnabled;
        private LandmarkCardButtonType _currentButtonState;

        public LandmarkListItemModel(Landmark landmark, int revertPrice, IPromise<ILoadedBuilding> spritePromise)
        {
            Data = landmark;
            SpritePromise = spritePromise;

            // Goes through the setter, but no handler can be attached yet, so no listener receives
            // this change.
            CurrentButtonState = GetInitialButtonState(landmark);
            RevertPrice = revertPrice;

            // Written to the field directly, so no change event is raised for it.
            _isEnabled = true;
        }

        /// <summary>
        /// Both read through Data, so they need a non-null landmark.
        /// </summary>
        public int Id { get { return MetaData.Id; } }
        public Landmark Data { get; private set; }
        public LandmarkData MetaData { get { return Data.Data; } }
        /// <summary>
        /// RevertPrice and IsFocused raise no change event.
        /// </summary>
        public int RevertPrice { get; set; }
        public bool IsFocused { get; set; }
        public IPromise<ILoadedBuilding> SpritePromise { get; private set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Setting the same value is ignored, so listeners see only real changes. IsEnabled
                // and CurrentButtonState follow the same rule.
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                NotifyOnPropertyChanged(PROPERTY_SELECTED);
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled == value)
                {
                    return;
                }

                _isEnabled = value;
                NotifyOnPropertyChanged(PROPERTY_ENABLED);
            }
        }

        public void ResetCurrnetButtonState()
        {
            // With no landmark the current state is left as it is.
            if (Data == null)
            {
                return;
            }

            // Example: a landmark that became owned but is not yet placed now yields Place, which
            // raises a change event if the state was Buy.
            CurrentButtonState = GetInitialButtonState(Data);
        }

        public LandmarkCardButtonType CurrentButtonState
        {
            get { return _currentButtonState; }
            set
            {
                if (_currentButtonState == value)
                {
                    return;
                }

                _currentButtonState = value;
                NotifyOnPropertyChanged(PROPERTY_BUTTON_STATE);
            }
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void NotifyOnPropertyChanged(string propertyName)
        {
            // The delegate is copied to a local, so a listener removed between the null check and
            // the call cannot make the invoke hit null.
            PropertyChangedEventHandler handler = PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private LandmarkCardButtonType GetInitialButtonState(Landmark landmark)
        {
            // Not owned gives Buy whatever the placed flag says. Owned but not placed gives Place,
            // and owned and placed gives Placed.
            if (!landmark.IsOwned)
            {
                return LandmarkCardButtonType.Buy;
            }

            if (!landmark.IsPlaced)
            {
                return LandmarkCardButtonType.Place;
            }

            return LandmarkCardButtonType.Placed;
        }
    }
}
