using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Kitting.ForecastReports.ViewModels
{
    /// <summary>
    /// 预测冲销报表
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("预测冲销报表")]
    public class ForecastReportViewModel : ViewModel
    {

    }
}
