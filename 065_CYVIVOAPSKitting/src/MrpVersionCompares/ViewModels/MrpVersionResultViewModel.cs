using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Kitting.MrpVersionCompares.ViewModels
{
    /// <summary>
    /// 查看对比明细
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("查看对比明细")]
    public class MrpVersionResultViewModel : ViewModel
    {
    }
}
