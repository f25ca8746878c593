using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// 库存属性变更单的单据类型（单据的 OrderType 取这些值）
    /// </summary>
    public static class OnhandAdjustOrderType
    {
        /// <summary>库存状态变更</summary>
        public const OrderType Onhand = OrderType.库存状态变更;

        /// <summary>货主变更</summary>
        public const OrderType Storer = OrderType.货主变更;

        /// <summary>项目号变更</summary>
        public const OrderType ProjectNo = OrderType.项目号变更;

        /// <summary>任务号变更</summary>
        public const OrderType TaskNo = OrderType.任务号变更;
    }
}
