using System;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 库位在巷道路线上的顺序（分配库存时按它取货）
    /// </summary>
    [Serializable]
    public class StorageLocationSort
    {
        public double StorageLocationId { get; set; }

        /// <summary>
        /// 库位在路线上的序号，从 0 起
        /// </summary>
        public int SortNo { get; set; }

        /// <summary>
        /// 库位所在巷道的巷道号，不在巷道里时为 0
        /// </summary>
        public int RouteNo { get; set; }

        /// <summary>
        /// 是否最大深度库位
        /// </summary>
        public bool IsMaxDeep { get; set; }
    }
}
