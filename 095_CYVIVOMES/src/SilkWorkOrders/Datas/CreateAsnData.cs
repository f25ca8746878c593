using System;
using CYVIVO.Core.Enums;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.EventMessages.Receipt;

namespace CYVIVO.MES.SilkWorkOrders.Datas
{
    /// <summary>
    /// 生成ASN单据参数对象
    /// </summary>
    [Serializable]
    public class CreateAsnData
    {
        /// <summary>
        /// 生产通知单
        /// </summary>
        public SilkWOProdNote SilkWOProdNote { get; set; }
        /// <summary>
        /// 物料标签
        /// </summary>
        public ItemLabel ItemLabel { get; set; }
        /// <summary>
        /// 单据类型
        /// </summary>
        public OrderType OrderType { get; set; }
        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId { get; set; }
        /// <summary>
        /// 储位
        /// </summary>
        public double? StorageLocationId { get; set; }
        /// <summary>
        /// UpdateMesSnInfo
        /// </summary>
        public UpdateMesSnInfo UpdateMesSnInfo { get; set; }
        /// <summary>
        /// 是否自动收货
        /// </summary>
        public bool IsAutotCollectAsn { get; set; }
        /// <summary>
        /// TransactionCode
        /// </summary>
        public string TransactionCode { get; set; }
        /// <summary>
        /// Nullable shipper; null means no shipper is passed with the ASN.
        /// </summary>
        public double? ShipperId { get; set; }
        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }
        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo { get; set; }
    }
}
