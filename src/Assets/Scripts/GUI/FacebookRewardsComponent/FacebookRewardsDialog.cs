/*
 * Creates the rewards component from a prefab under this object at Start and relays its
 * before-connect signal through its own signal. SetVisibile shows or hides the instance. OnDestroy
 * unsubscribes from the instance and destroys it. Both return early when no prefab was set,
 * because _prefab then stays null.
 */
using BoardKings.GUI.FacebookRewardsComponent;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.FacebookRewardsComponent
{
    public class FacebookRewardsDialog : MonoBehaviour {

        [SerializeField]
        private FacebookRewardsComponentView _rewardsPrefab;

        public Signal BeforeConnectingToFacebookSignal = new Signal();

        private FacebookRewardsComponentView _prefab;

        public void Start()
        {
            if (!_rewardsPrefab) { return; }
            _prefab = Instantiate(_rewardsPrefab);

            _prefab.transform.position = transform.position;
            // Setting parent keeps the world position set just above, so the instance sits at this
            // object's position; the scale is reset afterwards because parenting keeps world
            // scale.
            _prefab.transform.parent = transform;
            _prefab.transform.localScale = Vector3.one;

            _prefab.BeforeConnectingToFacebookSignal.AddListener(OnBeforeReconnectToFacebookSignal);
        }

        private void OnBeforeReconnectToFacebookSignal()
        {
            BeforeConnectingToFacebookSignal.Dispatch();
        }

        public void SetVisibile(bool visible)
        {
            if (!_prefab) { return; }
            _prefab.gameObject.SetActive(visible);
        }

        public void OnDestroy()
        {
            if (!_prefab) { return; }
            _prefab.BeforeConnectingToFacebookSignal.RemoveListener(OnBeforeReconnectToFacebookSignal);
            Destroy(_prefab);
            _prefab = null;
        }
    }
}
