using System;
using System.Collections.Generic;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS
{
    /// <summary>
    /// 库存分配的入参：要分配的物料与数量、单据信息（仓库、单据类型、事务、客户、部门）、
    /// 采用的分配规则与周转规则，以及指定的库区/库位/批次/LPN 与批次属性条件。
    /// 分配时用到的库存记在 OnhandUseData 中。
    /// </summary>
    [Serializable]
    public class AssignParam
    {
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string InvItemExtProp { get; set; }

        /// <summary>
        /// 是否忽略扩展属性
        /// </summary>
        public bool IsIgnoreItemExtProp { get; set; }

        /// <summary>
        /// 需分配数量
        /// </summary>
        public decimal? Qty { get; set; }

        /// <summary>
        /// 仓库Id
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public OrderType OrderType { get; set; }

        /// <summary>
        /// 事务类型Id
        /// </summary>
        public double? TransactionId { get; set; }

        /// <summary>
        /// 客户Id
        /// </summary>
        public double? CustomerId { get; set; }

        /// <summary>
        /// 部门Id
        /// </summary>
        public double? DepartmentId { get; set; }

        /// <summary>
        /// 分配规则Id
        /// </summary>
        public double? AssignRuleId { get; set; }

        /// <summary>
        /// 周转规则Id
        /// </summary>
        public double? TurnOverRuleId { get; set; }

        /// <summary>
        /// 货主编码
        /// </summary>
        public string StorerCode { get; set; }

        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo { get; set; }

        /// <summary>
        /// 指定库区Id
        /// </summary>
        public double? AppointStorageAreaId { get; set; }

        /// <summary>
        /// 指定库位Id
        /// </summary>
        public double? AppointStorageLocationId { get; set; }

        /// <summary>
        /// 指定批次Id
        /// </summary>
        public double? AppointLotId { get; set; }

        /// <summary>
        /// 指定LPN
        /// </summary>
        public string AppointLpn { get; set; }

        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 批次号
        /// </summary>
        public string LotCode { get; set; }

        /// <summary>
        /// 批次属性01（生产日期）
        /// </summary>
        public DateTime? LotAtt01 { get; set; }

        /// <summary>
        /// 批次属性02（失效日期）
        /// </summary>
        public DateTime? LotAtt02 { get; set; }

        /// <summary>
        /// 批次属性03
        /// </summary>
        public DateTime? LotAtt03 { get; set; }

        /// <summary>
        /// 批次属性04（生产批次）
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
        /// 工作中心
        /// </summary>
        public string WorkCenter { get; set; }

        /// <summary>
        /// 波次号
        /// </summary>
        public string WavePin { get; set; }

        /// <summary>
        /// 播种墙格口
        /// </summary>
        public string WallSlot { get; set; }

        /// <summary>
        /// 来源子库
        /// </summary>
        public string SourceSubInv { get; set; }

        /// <summary>
        /// 是否整托/整箱分配
        /// </summary>
        public bool? IsCompDisCol { get; set; }

        /// <summary>
        /// 是否允许少分配
        /// </summary>
        public bool IsAllow { get; set; }

        /// <summary>
        /// 本次分配用到的库存及各自用量
        /// </summary>
        public List<LotLpnOnhandAssignData> OnhandUseData { get; set; } = new List<LotLpnOnhandAssignData>();
    }

    /// <summary>
    /// 分配占用的一条批次库位库存：库存Id、所在库区、是否按包装整取、占用数量。
    /// </summary>
    [Serializable]
    public class LotLpnOnhandAssignData
    {
        /// <summary>
        /// 批次库位库存Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 库区Id
        /// </summary>
        public double AreaId { get; set; }

        /// <summary>
        /// 是否按包装整取
        /// </summary>
        public bool IsPack { get; set; }

        /// <summary>
        /// 占用数量
        /// </summary>
        public decimal UseQty { get; set; }
    }
}
