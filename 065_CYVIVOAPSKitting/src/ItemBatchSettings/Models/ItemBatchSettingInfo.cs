/*
 * Plain serializable copy of one item's batch settings, filled field by field from the
 * ItemBatchSetting entity and detached from it.
 */
using System;

namespace CYVIVO.APS.Kitting.ItemBatchSettings.Models
{
    /// <summary>
    /// 物料批量设置（齐套计算用的内存副本）
    /// </summary>
    [Serializable]
    public class ItemBatchSettingInfo
    {
        public double ItemId { get; set; }

        public ReplenishType ReplenishType { get; set; }

        public decimal MinProductBatch { get; set; }

        public decimal MaxProductBatch { get; set; }

        public decimal MinPurchaseBatch { get; set; }

        public decimal MaxPurchaseBatch { get; set; }
    }
}
