using System;
using CYVIVO.Domain;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json.Linq;

namespace CYVIVO.ERPInterface.Common.Datas
{
    /// <summary>
    /// The quantities are nullable so a value the source did not send stays distinct from zero;
    /// callers must handle null before summing.
    /// </summary>
    [Serializable]
    public class OutsourcingData
    {
        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 需求数量（订单数量）
        /// </summary>
        public decimal? RequiredQty { get; set; }

        /// <summary>
        /// 已接收数量
        /// </summary>
        public decimal? SendQty { get; set; }

        /// <summary>
        /// 未发料数量
        /// </summary>
        public decimal? UnissuedQty { get; set; }

        /// <summary>
        /// 未付款数量
        /// </summary>
        public decimal? PayableQty { get; set; }

        /// <summary>
        /// 未交货数量
        /// </summary>
        public decimal? QuantityNotQty { get; set; }

    }

    /// <summary>
    /// Carries only an item code; unlike the other carriers it is not marked Serializable.
    /// </summary>
    public class ReplacementItemData
    {
        public string ItemCode { get; set; }

    }

    /// <summary>
    /// InvOrg is a non-nullable int, so an absent organisation id reads as zero.
    /// </summary>
    [Serializable]
    public class DeliveryData
    {
        /// <summary>
        /// 库存组织ID
        /// </summary>
        public int InvOrg { get; set; }
        /// <summary>
        /// 发货单号
        /// </summary>
        public string DeliveryNo { get; set; }
        /// <summary>
        /// 发货单明细
        /// </summary>
        public string DeliveryLine { get; set; }

    }

    /// <summary>
    /// Inherits its common fields from ErpInfoData and adds only the item code.
    /// </summary>
    [Serializable]
    public class SupplierItemData : ErpInfoData
    {
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }



    }

    /// <summary>
    /// LibraryType and State are plain ints, so missing values read as zero and cannot be told
    /// apart from a real zero.
    /// </summary>
    public class WarehouseData : ErpInfoData
    {
        /// <summary>
        /// 有效库位
        /// </summary>
        public int LibraryType { get; set; }

        /// <summary>
        /// 缓存区
        /// </summary>
        public string SimpleCode { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int State { get; set; }


    }

}
