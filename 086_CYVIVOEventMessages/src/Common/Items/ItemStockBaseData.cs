using System;

namespace CYVIVO.EventMessages.Common.Items
{
    /// <summary>
    /// 物料库存基础资料（批次、序列号管理方式）
    /// </summary>
    [Serializable]
    public class ItemStockBaseData
    {
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 是否批次管理
        /// </summary>
        public bool? IsBatch { get; set; }

        /// <summary>
        /// 是否序列号管理
        /// </summary>
        public bool? IsSerialNumber { get; set; }

        /// <summary>
        /// 序列号管理模式
        /// </summary>
        public CYVIVO.WMS.Common.SerialModel SerialModel { get; set; }

        /// <summary>
        /// 批次方案Id
        /// </summary>
        public double? ItemBatchProgramId { get; set; }

        /// <summary>
        /// 是否SN管理
        /// </summary>
        public bool IsSnManage { get; set; }
    }
}
