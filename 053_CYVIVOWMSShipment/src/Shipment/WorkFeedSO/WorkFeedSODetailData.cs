using System;
using CYVIVO.Core;
using CYVIVO.WMS.Common;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Shipment.Shipment.WorkFeedSO
{
    /// <summary>
    /// 工单发料出库单行。
    /// </summary>
    [Serializable]
    public class  WorkFeedSODetailData
    {
        /// <summary>
        /// 物料ID
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// 物料代号
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 物料名称。
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 实体规格型号
        /// </summary>
        public string ItemSpecificationModel { get; set; }
        /// <summary>
        /// 存储单位
        /// </summary>
        public string ItemUnitName { get; set; }
        /// <summary>
        /// 是否启用扩展属性
        /// </summary>
        public bool ItemEnableExtendProperty { get; set; }
        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtPropName { get; set; }
        /// <summary>
        /// 翻包规则
        /// </summary>
        public double TurnOverRuleId { get; set; }
        /// <summary>
        /// 分配规则ID
        /// </summary>
        public double AssignRuleId { get; set; }
        /// <summary>
        /// 翻包规则名称
        /// </summary>
        public string TurnOverRuleName { get; set; }
        /// <summary>
        /// 分配规则名称
        /// </summary>
        public string AssignRuleName { get; set; }
        /// <summary>
        /// 包装尺寸
        /// </summary>
        public double ItemPackageRuleId { get; set; }
        /// <summary>
        /// 包装尺寸名称
        /// </summary>
        public string ItemPackageRuleName { get; set; }
        /// <summary>
        /// 包装尺寸明细ID
        /// </summary>
        public double ItemPackageRuleDetailId { get; set; }
        /// <summary>
        /// 包装尺寸单位名称
        /// </summary>
        public string ItemPackageRuleUnitName { get; set; }
        /// <summary>
        /// 物料生产日期输入控制
        /// </summary>
        public InputType IsProductDate { get; set; }
        /// <summary>
        /// 物料有效期日期输入控制
        /// </summary>
        public InputType IsInvalidDate { get; set; }
        /// <summary>
        /// 物料采购日期输入控制
        /// </summary>
        public InputType IsCollectDate { get; set; }
        /// <summary>
        /// 物料批次输入控制
        /// </summary>
        public InputType IsProductBatch { get; set; }
        /// <summary>
        /// 物料自定义属性1输入控制
        /// </summary>
        public InputType IsBatchArr05 { get; set; }
        /// <summary>
        /// 物料自定义属性2输入控制
        /// </summary>
        public InputType IsBatchArr06 { get; set; }
        /// <summary>
        /// 物料自定义属性3输入控制
        /// </summary>
        public InputType IsBatchArr07 { get; set; }
        /// <summary>
        /// 物料自定义属性4输入控制
        /// </summary>
        public InputType IsBatchArr08 { get; set; }
        /// <summary>
        /// 物料自定义属性5输入控制
        /// </summary>
        public InputType IsBatchArr09 { get; set; }
        /// <summary>
        /// 物料自定义属性6输入控制
        /// </summary>
        public InputType IsBatchArr10 { get; set; }
        /// <summary>
        /// 物料自定义属性7输入控制
        /// </summary>
        public InputType IsBatchArr11 { get; set; }
        /// <summary>
        /// 物料自定义属性8输入控制
        /// </summary>
        public InputType IsBatchArr12 { get; set; }
        /// <summary>
        /// 数量。
        /// </summary>
        public decimal ExpectQty { get; set; }
        /// <summary>
        /// 预留单号
        /// </summary> 
        public string ReservationNo { get; set; }
        /// <summary>
        /// 预留单行号
        /// </summary>
        public string ReservationLineNo { get; set; }
        /// <summary>
        /// 客户订单ID
        /// </summary>
        public double? SaleOrderId { get; set; }
        /// <summary>
        /// 客户订单明细ID
        /// </summary>
        public double? SaleOrderDetailId { get; set; }
        /// <summary>
        /// 客户订单号
        /// </summary>
        public string SaleOrderNo { get; set; }
        /// <summary>
        /// 客户订单明细号
        /// </summary>
        public string SaleOrderDetailNo { get; set; }
        /// <summary>
        /// 已发料数
        /// </summary>
        public Decimal IssuedQty { get; set; }
    }
}
