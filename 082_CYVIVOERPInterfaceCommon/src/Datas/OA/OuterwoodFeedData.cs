using System;
using System.Collections.Generic;

namespace CYVIVO.ERPInterface.Common.Datas.OA
{
    /// <summary>
    /// Outsourced feed request tied to a purchase order. Factory is an integer code here.
    /// </summary>
    [Serializable]
    public class OutWorkFeedSOData
    {
        /// <summary>
        /// OA单据
        /// </summary>
        public string OAID { get; set; }

        /// <summary>
        /// 采购单
        /// </summary>
        public string OutPurchaseOrderNo { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public string SupplierCode { get; set; }

        /// <summary>
        /// 工厂
        /// </summary>
        public int Factory { get; set; }
        /// <summary>
        /// 库区
        /// </summary>
        public string WarehouseArea { get; set; }


        /// <summary>
        /// 明细列表
        /// </summary>
        public List<OutWorkFeedSOItem> DetailList { get; set; } = new List<OutWorkFeedSOItem>();
    }

    /// <summary>
    /// One purchase order line of the feed. This class has no [Serializable] attribute, unlike its
    /// parent, so binary serialization of the parent would fail on this type.
    /// </summary>
    public class OutWorkFeedSOItem
    {
        /// <summary>
        /// 采购单行号
        /// </summary>
        public string OutPurchaseLineNo { get; set; }

        /// <summary>
        /// 组件编码
        /// </summary>
        public string OutComponentCode { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
