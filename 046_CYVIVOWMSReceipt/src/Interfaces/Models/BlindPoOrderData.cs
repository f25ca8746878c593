using System;

namespace CYVIVO.Resources.Interfaces.Models
{
    /// <summary>
    /// 盲收：采购订单行
    /// </summary>
    [Serializable]
    public class BlindPoOrderData
    {
        /// <summary>采购订单明细Id</summary>
        public double PODtlId { get; set; }
        /// <summary>采购订单号</summary>
        public string PONo { get; set; }
        /// <summary>行号</summary>
        public string LineNo { get; set; }
        /// <summary>物料编码</summary>
        public string ItemCode { get; set; }
        /// <summary>物料名称</summary>
        public string ItemName { get; set; }
        /// <summary>未建单未收数</summary>
        public decimal UnDeliveredQty { get; set; }
        /// <summary>供应商编码</summary>
        public string SupplierCode { get; set; }
        /// <summary>供应商名称</summary>
        public string SupplierName { get; set; }
        /// <summary>物料最小包装量</summary>
        public decimal? ItemSPQ { get; set; }
        /// <summary>参考采购单号</summary>
        public string RefPONo { get; set; }
        /// <summary>单位</summary>
        public string Unit { get; set; }
        /// <summary>交货日期</summary>
        public DateTime DelDate { get; set; }
        /// <summary>是否可堆叠（是/否）</summary>
        public string ItemIsStack { get; set; }
        /// <summary>长</summary>
        public decimal? ItemLength { get; set; }
        /// <summary>宽</summary>
        public decimal? ItemWidth { get; set; }
        /// <summary>高</summary>
        public decimal? ItemHeight { get; set; }
        /// <summary>包装规则Id</summary>
        public double? PackageRuleId { get; set; }
        /// <summary>净重</summary>
        public decimal? PONetWeight { get; set; }
        /// <summary>备注</summary>
        public string Remark { get; set; }
        /// <summary>总净重</summary>
        public decimal? POTotalNetWeight { get; set; }
        /// <summary>包装规则名称</summary>
        public string PackageRuleName { get; set; }
    }
}
