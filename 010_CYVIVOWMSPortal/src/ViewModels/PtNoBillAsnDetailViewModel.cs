using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Receipt;
using System;
namespace CYVIVO.WMS.Portal.ViewModels
{
    /// <summary>
    /// 无单据的收货通知单行ViewModel
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(NoBillAsnDetailViewModelCriteria))]
    [Label("批量添加VMI入库收货明细ViewModel(门户)")]
    public class PtNoBillAsnDetailViewModel : NoBillAsnDetailViewModel
    { }
}
