namespace BoardKings.LevelUp
{
    using UnityEngine;
    using BoardKings.Utils;

    /// <summary>
    /// Level Up Town Hall Office
    /// </summary>
    public class TownHallOffice : MonoBehaviour
    {
        /// <summary>
        /// In the building in unity drop the purchase animator
        /// </summary>
        [SerializeField]
        private Animator _sequenceAnimator;
        /// <summary>
        /// In the building in unity drop the office camera
        /// </summary>
        [SerializeField]
        private Camera _officeCamera;
        /// <summary>
        /// The holder of the mayors
        /// </summary>
        [SerializeField]
        private GameObject _mayorHolder;
        /// <summary>
        /// The default mayor
        /// </summary>
        [SerializeField]
        private GameObject _defaultMayor;

        /// <summary>
        /// the current mayor visual, stored in order to improve performance
        /// </summary>
        private GameObject _currentMayorPrefab;
        /// <summary>
        /// The current actual mayor
        /// </summary>
        private GameObject _currentMayor;

        /// <summary>
        /// In the building in unity drop the purchase animator
        /// </summary>
        public Animator SequenceAnimator => this._sequenceAnimator;
        /// <summary>
        /// In the building in unity drop the office camera
        /// </summary>
        public Camera OfficeCamera => this._officeCamera;

        /// <summary>
        /// Shows the default mayor and removes the old one
        /// </summary>
        public void ShowDefaultMayor()
        {
            this._defaultMayor.SafeSetActive(true);
            this.RemoveOldMayor();
        }
        /// <summary>
        /// Sets the mayor visual
        /// </summary>
        /// <param name="mayorPrefab">The mayor visual prefab</param>
        public void SetMayor(GameObject mayorPrefab)
        {
            this._defaultMayor.SafeSetActive(false);

            if (this._currentMayorPrefab == mayorPrefab)
            {
                this._currentMayor.SafeSetActive(true);
                return;
            }

            this.RemoveOldMayor();
            this._currentMayor = GameObject.Instantiate(mayorPrefab, this._mayorHolder.transform, false);
            this._currentMayor.transform.localPosition = Vector3.zero;
            this._currentMayor.transform.localRotation = Quaternion.identity;
            this._currentMayor.transform.localScale = Vector3.one;
            this._currentMayorPrefab = mayorPrefab;
        }
        /// <summary>
        /// Destroys the old mayor
        /// </summary>
        private void RemoveOldMayor()
        {
            if (this._currentMayor != null)
            {
                this._currentMayor.SafeSetActive(false);
                GameObject.Destroy(this._currentMayor);
                this._currentMayorPrefab = null;
            }
        }
    }
}
