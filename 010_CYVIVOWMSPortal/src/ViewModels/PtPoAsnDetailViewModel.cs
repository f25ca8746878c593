using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Receipt;
using System;
namespace CYVIVO.WMS.Portal.ViewModels
{
    /// <summary>
    /// 采购类型的收货通知单行ViewModel
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(PoAsnDetailViewModelCriteria))]
    [Label("批量添加采购类型收货明细ViewModel(门户)")]
    public class PtPoAsnDetailViewModel : PoAsnDetailViewModel
    { }
}
