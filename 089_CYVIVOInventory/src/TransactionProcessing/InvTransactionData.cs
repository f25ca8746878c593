using System;
using System.Collections.Generic;

namespace CYVIVO.Inventory.TransactionProcessing
{
    /// <summary>
    /// 库存交易的单据信息，另带采购与ERP上传所需的字段
    /// </summary>
    [Serializable]
    public class InvTransactionData : BaseTransactionData
    {
        /// <summary>特殊标记</summary>
        public SpecialTransMark SpecialTransMark { get; set; }

        /// <summary>订单号</summary>
        public string OrderNo { get; set; }

        /// <summary>来源单号</summary>
        public string SourceBillNo { get; set; }

        /// <summary>采购订单ID</summary>
        public double? PoId { get; set; }

        /// <summary>采购订单号</summary>
        public string PoNo { get; set; }

        /// <summary>采购订单行ID</summary>
        public double? PoLineId { get; set; }

        /// <summary>采购订单行号</summary>
        public string PoLineNo { get; set; }

        /// <summary>采购订单发运行ID</summary>
        public double? PoLinelocationId { get; set; }

        /// <summary>采购订单分配ID</summary>
        public double? PodistributionId { get; set; }

        /// <summary>供应商地址</summary>
        public string SupplierAddress { get; set; }

        /// <summary>前置ERP单号</summary>
        public string PreErpNo { get; set; }

        /// <summary>前置ERP单据ID</summary>
        public string PreErpId { get; set; }

        /// <summary>序列号</summary>
        public List<string> SnList { get; set; } = new List<string>();
    }
}
