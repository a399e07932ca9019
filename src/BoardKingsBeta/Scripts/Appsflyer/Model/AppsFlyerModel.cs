/*
 * Holds one AppsFlyerData reference in memory. The setter replaces it, the getter returns it, and
 * IsAppsFlyerDataSet tells whether a non-null value is stored.
 */
using BoardKings.Appsflyer.Data;

namespace BoardKings.Appsflyer
{
    public class AppsFlyerModel : IAppsFlyerModel
    {
        private AppsFlyerData _appsFlyerData;

        public AppsFlyerModel()
        {
        }

        public void SetAppsFlyerData(AppsFlyerData appsFlyerData)
        {
            _appsFlyerData = appsFlyerData;
        }

        public AppsFlyerData GetAppsFlyerData()
        {
            return _appsFlyerData;
        }
        
        public bool IsAppsFlyerDataSet
        {
            get { return _appsFlyerData != null; }
        }
    }
}
