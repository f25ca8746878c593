using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    /// <summary>
    /// 查看结果明细
    /// </summary>
    [Serializable, RootEntity]
    [Label("查看结果明细")]
    public class MrpCheckHisResultViewModel : ViewModel
    {

    }
}
