using CYVIVO.ObjectModel;
using CYVIVO.WMS.Shipment.ViewModels;
using System;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.WMS.Shipment.ViewModels
{
    /// <summary>
    /// 批量采购单退货
    /// </summary>
    [Label("批量采购单退货添加")]
    [RootEntity]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(BatchAddPoReturnCritreia))]
    [Serializable]
    public class BatchAddPoReturnViewModel : BatchAddSoDetailViewModel
    {
    }
}
