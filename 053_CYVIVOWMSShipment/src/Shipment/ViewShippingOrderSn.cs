using System;
using CYVIVO.Services;
using CYVIVO.Resources;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EventMessages;
using CYVIVO.WMS.Common;
using CYVIVO.Core.Items;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Strategy;
using CYVIVO.WMS.InvReservations;

namespace CYVIVO.WMS.Shipment.Shipment
{
    /// <summary>
    /// 出库单序列号表
    /// </summary>
    [Serializable]
    public class ViewShippingOrderSn
    {
        /// <summary>
        /// 条码
        /// </summary>
        public string LabelNo { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 出库单编号
        /// </summary>
        public string VolumeNoSortie { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }
    }
}
