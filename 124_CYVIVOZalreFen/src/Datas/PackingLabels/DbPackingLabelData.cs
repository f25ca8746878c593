using CYVIVO.Items;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Recheck.Common;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CYVIVO.ZalreFen.Datas.PackingLabels
{
    /// <summary>
    /// Carries one packing label between the warehouse system and the ERP side, with its
    /// quantities, lot, dates, print state, source document, packing rules and lot attributes. It
    /// is a plain property bag with no validation, so rules on ranges or required values must be
    /// kept by whoever fills it.
    /// </summary>
    public class DbPackingLabelData
    {
        #region Properties

        /// <summary>
        /// Identifiers here are double rather than an integer type, so very large ids lose
        /// exactness past 2^53; compare them as received rather than doing arithmetic on them.
        /// </summary>
        public double Id { get; set; }


        /// <summary>
        /// 预留，是否虚包装，用于区分真包装和替代料包装的情况，以解决替代料条码序列化之后导致打印白板条码的问题
        /// </summary>
        public bool IsPhantom { get; set; }

        public string No { get; set; }

        /// <summary>
        /// Quantity is decimal so fractional amounts keep exact values across transfer.
        /// </summary>
        public decimal Qty { get; set; }

        public string Lot { get; set; }

        public DateTime? ProductionDate { get; set; }

        public DateTime? InvalidDate { get; set; }

        /// <summary>
        /// 包装批次:组包标准中配置
        /// </summary>
        public string ProductBatch { get; set; }

        /// <summary>
        /// 原包装箱号
        /// </summary>
        public string PackageNo { get; set; }

        public string ItemCode { get; set; }

        public string AsnNo { get; set; }

        public string OrderNo { get; set; }

        /// <summary>
        /// 生成时间
        /// </summary>
        public DateTime GenerateDate { get; set; }

        public bool IsPrinted { get; set; }

        /// <summary>
        /// Plain int starting at 0, kept separately from IsPrinted, so the two fields can disagree
        /// unless the producer updates both together.
        /// </summary>
        public int PrintTimes { get; set; }



        /// <summary>
        /// 报废标记
        /// </summary>
        public bool IsScrapped { get; set; }



        /// <summary>
        /// 打印时间
        /// </summary>
        public DateTime? PrintDate { get; set; }

        /// <summary>
        /// 来源单据类型
        /// </summary>
        public string SourceType { get; set; }
        /// <summary>
        /// 来源单据
        /// </summary>
        public string SourceData { get; set; }
        /// <summary>
        /// 来源Id
        /// </summary>
        public double? SourceId { get; set; }
        /// <summary>
        /// 采集时间
        /// </summary>
        public DateTime? CollectTime { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get; set; }
        /// <summary>
        /// 供应商编码
        /// </summary>
        public string SupplierCode { get; set; }

        /// <summary>
        /// 客户编码
        /// </summary>
        public string CustomerCode { get; set; }
        /// <summary>
        /// 包装方式编码
        /// </summary>
        public string PackingTypeCode { get; set; }
        /// <summary>
        /// 物料包装标准编码
        /// </summary>
        public string ItemPackageRuleCode { get; set; }

        /// <summary>
        /// ItemPackageRuleType 组包标签流水或明细；true: 流水，false: 明细
        /// </summary>
        public bool IsSequence { get; set; }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 当包装物料标签，能创建批次时，使用TimeSerial类型的标识还是具体批次
        /// </summary>
        public string GenerateLotFlag { get; set; }

        /// <summary>
        /// 采购单位
        /// </summary>
        public string PurchaseUnit { get; set; }

        /// <summary>
        /// 采购数量
        /// </summary>
        public decimal? PurchaseQty { get; set; }


        /// <summary>
        /// 已组包数量
        /// </summary>
        public decimal PackedQty { get; set; }

        /// <summary>
        /// 是否混包装
        /// </summary>
        public bool IsMixPacking { get; set; }

        /// <summary>
        /// 主项目号
        /// </summary>
        public string InitProjectNo { get; set; }
        /// <summary>
        /// 主Task号
        /// </summary>
        public string InitTaskNo { get; set; }

        /// <summary>
        /// 一车上线物料数
        /// </summary>
        public int SetQty { get; set; }

        /// <summary>
        /// 一板数量
        /// </summary>
        public int XPlateQty { get; set; }
        /// <summary>
        /// 是否尾单
        /// </summary>
        public bool IsTail { get; set; }

        /// <summary>
        /// Root label id, held as a non-nullable double, so a label with no root reads as 0 unless
        /// the producer sets it.
        /// </summary>
        public double RootId { get; set; }

        /// <summary>
        /// Nullable, so an absent status stays distinct from any defined LabelStatus value.
        /// </summary>
        public LabelStatus? LabelStatus { get; set; }

        /// <summary>
        /// 标识外部系统数据唯一的key，接口接收时使用
        /// </summary>
        public string ErpKey { get; set; }

        /// <summary>
        /// 批次数量
        /// </summary>
        public decimal BatchQty { get; set; }

        /// <summary>
        /// 盒标签号
        /// </summary>
        public string BoxNo { get; set; }

        /// <summary>
        /// 盒标签号PN总量
        /// </summary>
        public decimal? BoxQty { get; set; }

        /// <summary>
        /// Unlike the other lot attributes this one is a nullable decimal, so it holds a number,
        /// not text.
        /// </summary>
        public decimal? LotAtt05 { get; set; }

        public string LotAtt06 { get; set; }

        /// <summary>
        /// 物料号
        /// </summary>
        public string LotAtt07 { get; set; }

        /// <summary>
        /// 上级标签号
        /// </summary>
        public string LotAtt08 { get; set; }

        /// <summary>
        /// 原厂大宗批号
        /// </summary>
        public string LotAtt09 { get; set; }

        /// <summary>
        /// 采购单
        /// </summary>
        public string LotAtt10 { get; set; }

        /// <summary>
        /// 供应商批次号
        /// </summary>
        public string LotAtt11 { get; set; }

        /// <summary>
        /// Nullable date lot attribute; null means no date was given.
        /// </summary>
        public DateTime? LotAtt12 { get; set; }


        public DateTime? AsnCreateTime { get; set; }


        public bool IsCombine { get; set; }



        public bool IsCollect { get; set; }

        public string DeliveryLineNo { get; set; }

        /// <summary>
        /// Non-nullable, so an unset value reads as DateTime.MinValue rather than null.
        /// </summary>
        public DateTime UpdateDate { get; set; }
        /// <summary>
        /// Holds the label's change log entries in the same payload; the property has no
        /// initializer, so it stays null until assigned, and readers must check for null before
        /// iterating.
        /// </summary>
        public List<DbPackingLabelLogData> LogList { get; set; }

        #endregion

    }

    /// <summary>
    /// One change log entry for a packing label, recording the operation type, the quantity and
    /// print state after the change, and the lot and packing rule codes involved.
    /// </summary>
    public class DbPackingLabelLogData
    {
        #region Properties
        public double Id { get; set; }

        /// <summary>
        /// 入库单号
        /// </summary>
        public string AsnNo { get; set; }

        /// <summary>
        /// 明细行号
        /// </summary>
        public string LineNo { get; set; }
        /// <summary>
        /// 原包装箱号
        /// </summary>
        public string PackageNo { get; set; }
        public string No { get; set; }

        public string LotCode { get; set; }

        public decimal Qty { get; set; }

        public bool IsScrapped { get; set; }

        public bool IsSequence { get; set; }


        public string ChangeDesc { get; set; }

        public string ItemCode { get; set; }

        /// <summary>
        /// Non-nullable enum, so an entry that never sets it carries the enum's zero value.
        /// </summary>
        public OperateType OperateType { get; set; }

        public string PackingTypeCode { get; set; }

        public string ItemPackageRuleCode { get; set; }


        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 已组包数量
        /// </summary>
        public decimal PackedQty { get; set; }

        /// <summary>
        /// 是否混包装
        /// </summary>
        public bool IsMixPacking { get; set; }

        /// <summary>
        /// 更新物料标签状态:组外,组内,未分组,已完成
        /// </summary>
        public LabelStatus? LabelStatus { get; set; }

        public bool IsPrinted { get; set; }

        public int PrintTimes { get; set; }

        /// <summary>
        /// 当包装物料标签，能创建批次时，使用TimeSerial类型的标识还是具体批次
        /// </summary>
        public string GenerateLotFlag { get; set; }

        /// <summary>
        /// 主项目号
        /// </summary>
        public string InitProjectNo { get; set; }
        /// <summary>
        /// 主Task号
        /// </summary>
        public string InitTaskNo { get; set; }
        public string OrderNo { get; set; }

        public DateTime UpdateDate { get; set; }
        #endregion
    }
}
