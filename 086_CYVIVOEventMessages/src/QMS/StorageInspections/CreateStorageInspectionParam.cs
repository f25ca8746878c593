using System;

namespace CYVIVO.EventMessages.QMS.StorageInspections
{
    /// <summary>
    /// 创建入库报检单参数
    /// </summary>
    [Serializable]
    public class CreateStorageInspectionParam
    {
        /// <summary>
        /// 发货通知单编号
        /// </summary>
        public string DeliveryNo { get; set; }

        /// <summary>
        /// 箱号
        /// </summary>
        public string PackageNo { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string LabelNo { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 生产通知单编号
        /// </summary>
        public string ProductionNoteNo { get; set; }

        /// <summary>
        /// 工艺通知单单号
        /// </summary>
        public string VolumeNoSortie { get; set; }

        /// <summary>
        /// 物料规格型号
        /// </summary>
        public string ItemSpecificationModel { get; set; }

        /// <summary>
        /// 物料主键
        /// </summary>
        public double ItemId { get; set; }
    }
}
