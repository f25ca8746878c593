using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.WMS.Shipment
{
    /// <summary>
    /// 入库报检单提交推送发货通知单
    /// </summary>
    [Serializable]
    public class StorageInsp2DeliveryNoteEvent
    {
        /// <summary>
        /// 发货通知单编号
        /// </summary>
        public string DeliveryNo { get; set; }

        /// <summary>
        /// 监管情况。默认待确认，手动选择通过、监管
        /// </summary>
        public string Supervision { get; set; }

        /// <summary>
        /// 监管人员
        /// </summary>
        public string SupervisionPeople { get; set; }

        /// <summary>
        /// 处理方式
        /// </summary>
        public ZENNOTIAProcessMode? DealScenarios { get; set; }

        /// <summary>
        /// 审批结果详情
        /// </summary>
        public List<StorageInsp2DeliveryNoteDetail> Details { get; set; }
    }

    /// <summary>
    /// 报检结果详情
    /// </summary>
    [Serializable]
    public class StorageInsp2DeliveryNoteDetail
    {
        /// <summary>
        /// 箱号
        /// </summary>
        public string PackageNo { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string LabelNo { get; set; }

        /// <summary>
        /// 监管情况
        /// </summary>
        public CYVIVO.ZENNOTIA.BaseData.Enums.ResultJudgmentEnum? Supervision { get; set; }

        /// <summary>
        /// 物料主键
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 工艺通知单单号
        /// </summary>
        public string VolumeNoSortie { get; set; }
    }
}
