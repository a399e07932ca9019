/*
 * Activates or deactivates the admin panel. The first time it is shown, it loads the proxy prefab
 * from Resources at _proxyLoadPath and parents the instance under this panel.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GUI.AdminPanel
{
    public class AdminPanelView : View
    {
        [SerializeField]
        private string _proxyLoadPath;

        private AdminPanelProxy _proxy;

        public void ShowHide(bool show)
        {
            if(show && _proxy == null)
            {
                InitializeProxy();
            }

            gameObject.SetActive(show);
        }

        private void InitializeProxy()
        {
            AdminPanelProxy proxyPrefab = Resources.Load<AdminPanelProxy>(_proxyLoadPath);
            _proxy = Instantiate(proxyPrefab, transform, false) as AdminPanelProxy;
            // Overrides whatever local scale the prefab carries.
            _proxy.transform.localScale = Vector3.one;
        }
    }
}
