/*
 * Carries one PDA scan for a work-order feed: the work order, item, process, label and quantity
 * that CreateWorkFeedSO turns into a single shipping order with one line.
 */
using System;
using CYVIVO.Core;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Resources;
using CYVIVO.Services;
using CYVIVO.CSM;
using CYVIVO.WMS.Common;
using System.Timers;
using System.Security.Policy;
using CYVIVO.Packages;
using CYVIVO.WMS.InvReservations;

namespace CYVIVO.WMS.Shipment.Shipment.WorkFeedSO.Datas
{
    /// <summary>
    /// PDA工单发料获取条码数据
    /// </summary>
    [Serializable]
    public class WorkFeedSOData
    {
        /// <summary>
        /// 工单ID
        /// </summary>
        public double? WorkOrderId
        {
            // Nullable; copied unchanged to the order header's WorkOrderId and to the line's WoId.
            get;
            set;
        }
        /// <summary>
        /// 工单编码
        /// </summary>
        public string WorkOrderNo
        {
            get;
            set;
        }
        /// <summary>
        /// 物料ID
        /// </summary>
        public double ItemId
        {
            get;
            set;
        }
        /// <summary>
        /// 工序ID
        /// </summary>
        public double ProcessId
        {
            // Used only for items that are not serial-numbered, to find the lineside warehouse the
            // goods ship from.
            get;
            set;
        }
        /// <summary>
        /// 条码数量
        /// </summary>
        public decimal Qty
        {
            // Becomes the line's expected quantity and, for serial-numbered items, the serial
            // record's quantity.
            get;
            set;
        }
        /// <summary>
        /// 预留单号
        /// </summary>
        public string ReservationNo
        {
            get;
            set;
        }
        /// <summary>
        /// 预留单行号
        /// </summary>
        public string ReservationLineNo
        {
            get;
            set;
        }
        /// <summary>
        /// 批次号
        /// </summary>
        public string LotCode
        {
            // When empty, no lot is appointed on the line.
            get;
            set;
        }
        /// <summary>
        /// 生产批次
        /// </summary>
        public string ProductLot
        {
            get;
            set;
        }

        /// <summary>
        /// 标签
        /// </summary>
        public string ItemLabelNo
        {
            // Matched against the packing label number and stored as the order's source number and
            // the serial record's SN. It is also used to find the serial label that gets marked
            // removed.
            get;
            set;
        }

        /// <summary>
        /// 储位
        /// </summary>
        public double? AppointStorageLocationId
        {
            get;
            set;
        }

    }
}
