using System;
using CYVIVO.WMS.Enums;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt.Labels
{
    /// <summary>
    /// 成品入库标签参数类
    /// </summary>
    [Serializable]
    public class IsNotAsnGeneration
    {

        /// <summary>
        /// 标签主要数据类型的标识。
        /// </summary>
        public const string LabelSourceType = "IsNotAsn";
        /// <summary>
        /// 物料ID
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// ASN单号
        /// </summary>
        public string AsnNo { get; set; }
        /// <summary>
        /// 扩展属性块是否启用
        /// </summary>
        public bool EnableExtPro { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal ItemQty { get; set; }
        /// <summary>
        /// 是否是手工点击的打印
        /// </summary>
        public bool IsManual { get; set; }
        /// <summary>
        /// 标签来源类型
        /// </summary>
        public string SourceType { get; set; } = "IsNotAsn";
        /// <summary>
        /// 包装规则ID
        /// </summary>
        public double PackageRuleId { get; set; }
        /// <summary>
        /// 包装规则行id
        /// </summary>
        public double ItemPackageRuleDetailId { get; set; }
        /// <summary>
        /// 规则明细中的序列项是否序列号
        /// </summary>
        public bool RuleDetailIsSequence { get; set; }
        /// <summary>
        /// 包装数量
        /// </summary>
        public decimal PackageQty { get; set; }
        /// <summary>
        /// 打印数
        /// </summary>
        public int GenerationQty { get; set; }
        /// <summary>
        /// 批次生成标记
        /// </summary>
        public string GenerateLotFlag { get; set; }
        /// <summary>
        /// 提示信息
        /// </summary>
        public string TipMessage { get; set; }
        /// <summary>
        /// 扩展属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }
        /// <summary>
        /// 扩展属性值
        /// </summary>
        public string ItemExtProp { get; set; }
        /// <summary>
        /// 供应商ID
        /// </summary>
        public double? SupplierId { get; set; }
        /// <summary>
        /// 客户ID
        /// </summary>
        public double? CustomerId { get; set; }

        /// <summary>
        /// 保质期
        /// </summary>
        public decimal? ShelfLife { get; set; }
        /// <summary>
        /// 保质期单位
        /// </summary>
        public ShelfLifeUnitEnum ShelfLifeUnit { get; set; }
        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? LotAtt01 { get; set; }
        /// <summary>
        /// 失效日期
        /// </summary>
        public DateTime? LotAtt02 { get; set; }
        /// <summary>
        /// 采集日期
        /// </summary>
        public DateTime? LotAtt03 { get; set; }
        /// <summary>
        /// 生产批号
        /// </summary>
        public string LotAtt04 { get; set; }
        /// <summary>
        /// 高频率自定义批号1
        /// </summary>
        public decimal? LotAtt05 { get; set; }
        /// <summary>
        /// 高频率自定义批号2
        /// </summary>
        public string LotAtt06 { get; set; }
        /// <summary>
        /// 高频率自定义批号3
        /// </summary>
        public string LotAtt07 { get; set; }
        /// <summary>
        /// 高频率自定义批号4
        /// </summary>
        public string LotAtt08 { get; set; }
        /// <summary>
        /// 高频率自定义批号5
        /// </summary>
        public string LotAtt09 { get; set; }
        /// <summary>
        /// 高频率自定义批号6
        /// </summary>
        public string LotAtt10 { get; set; }
        /// <summary>
        /// 低频率自定义批号
        /// </summary>
        public string LotAtt11 { get; set; }
        /// <summary>
        /// 低频率自定义批号2
        /// </summary>
        public DateTime? LotAtt12 { get; set; }
        /// <summary>
        /// 生产日期是否采集
        /// </summary>
        public InputType? IsProductDate { get; set; }
        /// <summary>
        /// 失效日期是否采集
        /// </summary>
        public InputType? IsInvalidDate { get; set; }
        /// <summary>
        /// 采集日期是否采集
        /// </summary>
        public InputType? IsCollectTime { get; set; }
        /// <summary>
        /// 生产批号是否采集
        /// </summary>
        public InputType? IsProductBatch { get; set; }
        /// <summary>
        /// 高频自定义批号1是否采集
        /// </summary>
        public InputType? IsBatchArr05 { get; set; }
        /// <summary>
        /// 高频自定义批号2是否采集
        /// </summary>
        public InputType? IsBatchArr06 { get; set; }
        /// <summary>
        /// 高频自定义批号3是否采集
        /// </summary>
        public InputType? IsBatchArr07 { get; set; }
        /// <summary>
        /// 高频自定义批号4是否采集
        /// </summary>
        public InputType? IsBatchArr08 { get; set; }
        /// <summary>
        /// 高频自定义批号5是否采集
        /// </summary>
        public InputType? IsBatchArr09 { get; set; }
        /// <summary>
        /// 高频自定义批号6是否采集
        /// </summary>
        public InputType? IsBatchArr10 { get; set; }
        /// <summary>
        /// 低频自定义批号是否采集
        /// </summary>
        public InputType? IsBatchArr11 { get; set; }
        /// <summary>
        /// 低频自定义批号2是否采集
        /// </summary>
        public InputType? IsBatchArr12 { get; set; }

        /// <summary>
        /// 任务号 
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 源数据标识
        /// </summary>
        public double? SourceId { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo { get; set; }
        /// <summary>
        /// 来源单据ID
        /// </summary>
        public double? PurchaseOrderId { get; set; }
        /// <summary>
        /// 来源单据明细ID
        /// </summary>
        public double? PurchaseOrderDetailId { get; set; }

        /// <summary>
        /// 每箱数量
        /// </summary>
        public decimal BatchQty { get; set; }
        /// <summary>
        /// 每箱小盒数量
        /// </summary>
        public decimal? BoxQty { get; set; }
        /// <summary>
        /// 客户部番
        /// </summary>
        public string FKH { get; set; }


    }
}
