/*
 * Holds the message contract for a real-time inventory service. It has a query interface, an enum
 * that tells warehouse stock from line-side stock, and a serializable row type the query returns.
 * All three are nested in a static class, so callers refer to them through EventMessageServices.
 */
using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.RealTimeInventory
{
    /// <summary>
    /// 实时库存服务的消息定义
    /// </summary>
    public static class EventMessageServices
    {
        /// <summary>
        /// 实时库存查询：物料、仓库、车间为空时不按该项过滤
        /// </summary>
        public interface IRealTimeInventory
        {
            List<RealTimeInvInfo> GetRealTimeInvInfos(List<double> itemIds, List<double> warehouseIds, List<double> workShopIds);
        }

        /// <summary>
        /// 实时库存类型
        /// </summary>
        public enum RealTimeInvType
        {
            /// <summary>
            /// 在库
            /// </summary>
            Inventory = 0,

            /// <summary>
            /// 线边（在线）
            /// </summary>
            Online = 1,
        }

        /// <summary>
        /// 一条实时库存
        /// </summary>
        [Serializable]
        public class RealTimeInvInfo
        {
            public RealTimeInvType RealTimeInvType { get; set; }

            public double ItemId { get; set; }

            public string ItemExtProp { get; set; }

            public string ItemExtPropName { get; set; }

            /// <summary>
            /// WarehouseId and WorkShopId are nullable, so a row can carry neither location, one of
            /// them, or both.
            /// </summary>
            public double? WarehouseId { get; set; }

            public double? WorkShopId { get; set; }

            public string WorkOrderNo { get; set; }

            public decimal Qty { get; set; }

            public decimal AvailableQty { get; set; }

            public decimal AllottedQty { get; set; }

            public decimal FreezingQty { get; set; }
        }
    }
}
