using CYVIVO.ObjectModel;
using System;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.WMS.Shipment.ViewModels
{
    /// <summary>
    /// 批量收货单退货
    /// </summary>
    [Label("批量原收货单退货添加")]
    [RootEntity]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(BatchAddAsnDtlReturnCritreia))]
    [Serializable]
    public class BatchAddAsnDtlReturnViewModel : BatchAddSoDetailViewModel
    {
    }
}
