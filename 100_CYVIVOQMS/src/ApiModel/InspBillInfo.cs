using CYVIVO.Common;
using CYVIVO.Core.Inspections;
using CYVIVO.QMS.ApiModel.Process;
using CYVIVO.QMS.ApiModel.WorkOrder;
using CYVIVO.QMS.Common;
using System;
using System.Collections.Generic;

namespace CYVIVO.QMS.ApiModel
{
    /// <summary>
    /// 质检单Api模型
    /// </summary>
    [Serializable]
    public class InspBillInfo
    {
        /// <summary>
        /// Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 编号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 供应商id
        /// </summary>
        public double SupplierId { get; set; }

        /// <summary>
        /// 供应商编号
        /// </summary>
        public string SupplierCode { get; set; }

        /// <summary>
        /// 供应商名称
        /// </summary>
        public string SupplierName { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 检验数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 检验状态
        /// </summary>
        public InspectionStatus InspectionStatus { get; set; }

        /// <summary>
        /// 检验结果
        /// </summary>
        public InspectionResult? InspectionResult { get; set; }

        /// <summary>
        /// 检验状态描述
        /// </summary>
        public string InspectionStatusLabel { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 拒绝原因
        /// </summary>
        public string RejectedReason { get; set; }

        /// <summary>
        /// 检验特征
        /// </summary>
        public int InspCharacteristics { get; set; }

        /// <summary>
        /// 是否确认通过
        /// </summary>
        public bool IsConfirmPass { get; set; }

        /// <summary>
        /// 是否要求追加检验报告
        /// </summary>
		public bool IsAdditionalReport { get; set; }

        /// <summary>
        /// 检验单类型
        /// </summary>
        public InspectionType InspBillType{ get; set; }

        /// <summary>
        /// 是否加急
        /// </summary>
        public bool IsUrgent { get; set; }

        /// <summary>
        /// 是否超时
        /// </summary>
        public bool IsTimeOut { get; set; }

        /// <summary>
        /// 任务类型
        /// </summary>
        public Enum.BillTaskType TaskType { get; set; }

        /// <summary>
        /// 检验单明细列表
        /// </summary>
        public List<InspBillDetailInfo> DetailList { get; set; }

        /// <summary>
        /// 产品标准Id
        /// </summary>
        public double? ItemStandardId{ get; set; }

        /// <summary>
        /// 产品标准版本
        /// </summary>
        public string ProductStandardVer { get; set; }

        /// <summary>
        /// 大类标准Id
        /// </summary>
        public double? CategoryStandardId { get; set; }

        /// <summary>
        /// 大类标准版本
        /// </summary>
        public string CategoryStandardVer { get; set; }

        /// <summary>
        /// 生产任务单id
        /// </summary>
        public double? WorkOrderId { get; set; }

        /// <summary>
        /// 工单编号
        /// </summary>
        public string WorkOrderNo{ get; set; }

        /// <summary>
        /// 送货单号
        /// </summary>
        public string AsnNo { get; set; }

        /// <summary>
        /// 产线id
        /// </summary>
        public double? LineId { get; set; }

        /// <summary>
        /// 产线名称
        /// </summary>
        public string LineName { get; set; }

        /// <summary>
        /// CustomerId
        /// </summary>
        public double? CustomerId { get; set; }

        /// <summary>
        /// 检验明细配置数量
        /// </summary>
        public int ConfigValueCount { get; set; }

        /// <summary>
        /// 检验方式(抽检/全检)
        /// </summary>
        public double? InspectionModeId { get; set; }

        /// <summary>
        /// 检验方式
        /// </summary>
        public string InspectionModeName { get; set; }

        /// <summary>
        /// 工单编号列表
        /// </summary>
        public List<WorkOrderInfo> WoNoList { get; set; }

        /// <summary>
        /// 工艺列表
        /// </summary>
        public List<ProcessInfo> ProcessList { get; set; }

        /// <summary>
        /// 加工班组Id
        /// </summary>
        public double? WorkGroupId { get; set; }

        /// <summary>
        /// 加工班组
        /// </summary>
        public string WorkGroupName { get; set; }

        /// <summary>
        /// 加工车间Id
        /// </summary>
        public double? WorkShopId { get; set; }

        /// <summary>
        /// 加工车间
        /// </summary>
        public string WorkShopName { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string BatchNo { get; set; }
    }
}
