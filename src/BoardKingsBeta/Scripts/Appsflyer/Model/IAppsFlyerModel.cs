/*
 * Stores and returns AppsFlyerData, with a flag telling whether it is set.
 */
using BoardKings.Appsflyer.Data;

namespace BoardKings.Appsflyer
{
    public interface IAppsFlyerModel
    {
        bool IsAppsFlyerDataSet { get; }

        void SetAppsFlyerData(AppsFlyerData appsFlyerData);
        AppsFlyerData GetAppsFlyerData();
    }
}
