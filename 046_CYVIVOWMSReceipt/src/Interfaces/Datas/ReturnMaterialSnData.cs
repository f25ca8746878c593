using System;
using System.Collections.Generic;
using CYVIVO.Common;
using CYVIVO.WMS.Inspections;

namespace CYVIVO.WMS.Receipt.Interfaces.Datas
{
    /// <summary>
    /// 退料入库：扫描的标签（ASN明细）数据
    /// </summary>
    [Serializable]
    public class ReturnMaterialSnData
    {
        /// <summary>
        /// ASN明细Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// ASN Id
        /// </summary>
        public double AsnId { get; set; }

        /// <summary>
        /// 序列号Id
        /// </summary>
        public double SnId { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo { get; set; }

        /// <summary>
        /// ASN明细Id
        /// </summary>
        public double DtlId { get; set; }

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
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel { get; set; }

        /// <summary>
        /// 物料负责人
        /// </summary>
        public string ItemManagerName { get; set; }

        /// <summary>
        /// 单位Id
        /// </summary>
        public double ItemUnitId { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName { get; set; }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 上架数量
        /// </summary>
        public decimal GroundingQty { get; set; }

        /// <summary>
        /// 合格数量
        /// </summary>
        public decimal? QualifiedQty { get; set; }

        /// <summary>
        /// 实收数量（采购单位）
        /// </summary>
        public decimal? PurchaseActualQty { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// 来源批次
        /// </summary>
        public string SourceLotCode { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 包装单位
        /// </summary>
        public string ItemPackageRuleDetailPackageUnitName { get; set; }

        /// <summary>
        /// 包装数量
        /// </summary>
        public decimal ItemPackQty { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 收货库位Id
        /// </summary>
        public double ReceiveStorageLocationId { get; set; }

        /// <summary>
        /// 是否编码码盘
        /// </summary>
        public bool IsEncodingDisk { get; set; }

        /// <summary>
        /// 质检状态
        /// </summary>
        public QuaInspectionState QuaInspectionState { get; set; }

        /// <summary>
        /// 检验结果
        /// </summary>
        public InspectionResult? InspectionResult { get; set; }

        /// <summary>
        /// 收货时间
        /// </summary>
        public DateTime? CollectDate { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        public DateTime? LotAtt01 { get; set; }

        /// <summary>
        /// 失效日期
        /// </summary>
        public DateTime? LotAtt02 { get; set; }

        /// <summary>
        /// 生产批次
        /// </summary>
        public string LotAtt04 { get; set; }

        /// <summary>
        /// 批次属性05
        /// </summary>
        public decimal? LotAtt05 { get; set; }

        /// <summary>
        /// 批次属性06
        /// </summary>
        public string LotAtt06 { get; set; }

        /// <summary>
        /// 批次属性07
        /// </summary>
        public string LotAtt07 { get; set; }

        /// <summary>
        /// 批次属性08
        /// </summary>
        public string LotAtt08 { get; set; }

        /// <summary>
        /// 批次属性09
        /// </summary>
        public string LotAtt09 { get; set; }

        /// <summary>
        /// 批次属性10
        /// </summary>
        public string LotAtt10 { get; set; }

        /// <summary>
        /// 批次属性11
        /// </summary>
        public string LotAtt11 { get; set; }

        /// <summary>
        /// 批次属性12
        /// </summary>
        public DateTime? LotAtt12 { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public List<ReturnMaterialSn> SnList { get; set; } = new List<ReturnMaterialSn>();
    }

    /// <summary>
    /// 退料入库的序列号
    /// </summary>
    [Serializable]
    public class ReturnMaterialSn
    {
        /// <summary>
        /// 序列号
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// 是否已上架
        /// </summary>
        public bool IsGroundingSn { get; set; }
    }
}
