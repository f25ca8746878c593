using CYVIVO.Domain;
using CYVIVO.MES.LoadingCollections.Datas;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.LoadingCollections
{
    /// <summary>
    /// 生产通知单标签
    /// </summary>
    [Serializable]
    public class SilkWOProdNoteModel
    {
        /// <summary>
        /// Held as double to match the entity ids elsewhere; compare with care, since equality on
        /// doubles is exact.
        /// </summary>
        public double SilkWOProdNoteId { get; set; }

        public string ContractNo { get; set; }
        /// <summary>
        /// 生产通知单编号
        /// </summary>
        public string ProductNoteNo { get; set; }
        /// <summary>
        /// 工单编号
        /// </summary>
        public string WorkOrderNo { get; set; }  
        /// <summary>
        /// 服务物料编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 服务物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 1:可以打印 2:不能打印 
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// Not tied to Type; the two flags are set separately.
        /// </summary>
        public int ProdNoteType { get; set; }
    }

    /// <summary>
    /// 采集公共类
    /// </summary>
    public class ReturnCollectionProdNoteLabel
    {
        /// <summary>
        /// Label number scanned during collection.
        /// </summary>
        public string LabelNo { get; set; }

        public string ItemName { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// Quantity on the label, counted in UnitName.
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 生产通知单号
        /// </summary>
        public string ProductionNoteNo { get; set; }
        /// <summary>
        /// 卷号段
        /// </summary>
        public string ProductNoteVolume { get; set; }
        /// <summary>
        /// 报工单号
        /// </summary>
        public string ReportVolumeNo { get; set; }
        /// <summary>
        /// 线束：2；产品：1；
        /// </summary>
        public int Type { get; set; }
    }

}
