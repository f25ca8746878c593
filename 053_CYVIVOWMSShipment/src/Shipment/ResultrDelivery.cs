using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.CSM;
using CYVIVO.CSM.Common;
using CYVIVO.Core.Items;
using CYVIVO.EventMessages;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Task;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Resources;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Shipment.ViewModels;
using CYVIVO.Packages;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Inventory.Strategy;
using CYVIVO.WMS.InvReservations;


namespace CYVIVO.WMS.Shipment.Shipment
{
    /// <summary>
    /// 返写接口需要数据
    /// </summary>
    [Serializable]
    public class ResultrDelivery
    {
        /// <summary>
        /// 出货单行ID
        /// </summary>
        public double InspectionDetailId { get; set; }
        /// <summary>
        /// 小标签条码
        /// </summary>
        public string LabelNo { get; set; }
        /// <summary>
        /// 出货数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 序列号列表
        /// </summary>
        public List<ResultrDeliverySon> SonDatas { get; set; }
    }

    /// <summary>
    /// 返写明细
    /// </summary>
    [Serializable]
    public class ResultrDeliverySon
    {
        /// <summary>
        /// 小标签ID
        /// </summary>
        public double PackingLabelSnId { get; set; }
        /// <summary>
        /// 小标签条码
        /// </summary>
        public string LabelNo { get; set; }
        /// <summary>
        /// 出货数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }
    }
}
