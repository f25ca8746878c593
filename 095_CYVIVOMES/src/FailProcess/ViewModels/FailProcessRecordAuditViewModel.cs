using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Query;
using CYVIVO.ManagedProperty;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Items;
using CYVIVO.Core;
using CYVIVO.Warehouses;
using CYVIVO.DataAuth;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.WIP;

namespace CYVIVO.MES.FailProcess.ViewModels {
    /// <summary>
    /// 失效工序记录审核
    /// </summary>
    public class FailProcessRecordAuditViewModel : ViewModel
    {
        /// <summary>
        /// 物料ID
        /// </summary>
        public double? ItemId { get; set; }

        /// <summary>
        /// 生产批次
        /// </summary>
        public string ProductBatch { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
    }
    
}
