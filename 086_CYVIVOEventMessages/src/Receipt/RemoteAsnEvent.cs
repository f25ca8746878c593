using System;
using System.Collections.Generic;
using CYVIVO.Core.Common;
using CYVIVO.Core.Enums;

namespace CYVIVO.EventMessages.Receipt
{
    /// <summary>
    /// 外部系统（MES等）推送创建的ASN（入库通知）
    /// </summary>
    [Serializable]
    public class RemoteAsnEvent
    {
        /// <summary>
        /// 单据类型（OrderType的值）
        /// </summary>
        public int OrderType { get; set; }

        /// <summary>
        /// 单据小类编码
        /// </summary>
        public string TransactionCode { get; set; }

        /// <summary>
        /// 优先级（PriorityType的值）
        /// </summary>
        public int PriorityType { get; set; }

        /// <summary>
        /// 到货日期
        /// </summary>
        public DateTime DeliveryDate { get; set; }

        /// <summary>
        /// 发货日期
        /// </summary>
        public DateTime? ShipmentDate { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        public string Connecter { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 需求单号
        /// </summary>
        public string RequireNo { get; set; }

        /// <summary>
        /// 需求Id
        /// </summary>
        public double? RequireId { get; set; }

        /// <summary>
        /// 客户Id
        /// </summary>
        public double? CustomerId { get; set; }

        /// <summary>
        /// 供应商Id
        /// </summary>
        public double? SupplierId { get; set; }

        /// <summary>
        /// 部门（车间）Id
        /// </summary>
        public double? EnterpriseId { get; set; }

        /// <summary>
        /// 货主Id
        /// </summary>
        public double? ShipperId { get; set; }

        /// <summary>
        /// 仓库Id
        /// </summary>
        public double? WarehouseId { get; set; }

        /// <summary>
        /// 库位Id
        /// </summary>
        public double? StorageLocationId { get; set; }

        /// <summary>
        /// 工单Id
        /// </summary>
        public double? WorkOrderId { get; set; }

        /// <summary>
        /// 收货数量
        /// </summary>
        public decimal ReceiveQty { get; set; }

        /// <summary>
        /// 是否审核
        /// </summary>
        public bool? IsAudit { get; set; }

        /// <summary>
        /// 是否生成到货明细
        /// </summary>
        public bool IsGenerateAsnDeliveryDtl { get; set; }

        /// <summary>
        /// 是否添加ASN序列号
        /// </summary>
        public bool IsAddAsnSn { get; set; }

        /// <summary>
        /// 是否保持保存
        /// </summary>
        public bool IsKeepSave { get; set; }

        /// <summary>
        /// 是否自动接收
        /// </summary>
        public bool AutoReceive { get; set; }

        /// <summary>
        /// 是否自动收货
        /// </summary>
        public bool AutotCollectAsn { get; set; }

        /// <summary>
        /// 是否接收不良
        /// </summary>
        public bool IsReceiveNg { get; set; }

        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo { get; set; }

        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 明细
        /// </summary>
        public List<RemoteAsnDTLEvent> DetailList { get; set; } = new List<RemoteAsnDTLEvent>();
    }

    /// <summary>
    /// 外部系统推送创建的ASN明细
    /// </summary>
    [Serializable]
    public class RemoteAsnDTLEvent
    {
        /// <summary>
        /// 物料Id
        /// </summary>
        public double ItemId { get; set; }

        /// <summary>
        /// 工单号
        /// </summary>
        public string WorkNo { get; set; }

        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo { get; set; }

        /// <summary>
        /// 预期数量
        /// </summary>
        public decimal ExpectQty { get; set; }

        /// <summary>
        /// 序列号（标签）
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// 包装号
        /// </summary>
        public string PackageNo { get; set; }

        /// <summary>
        /// LPN
        /// </summary>
        public string LPN { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public string Lot { get; set; }

        /// <summary>
        /// 来源批次
        /// </summary>
        public string SourceLot { get; set; }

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
        /// 批次属性06
        /// </summary>
        public string LotAtt06 { get; set; }

        /// <summary>
        /// 批次属性08（混批方案）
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
        /// 是否样品
        /// </summary>
        public IsSample? FEvtatroSfyj { get; set; }

        /// <summary>
        /// UDI
        /// </summary>
        public string UDI { get; set; }

        /// <summary>
        /// 物料扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 物料扩展属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 物料扩展属性数据
        /// </summary>
        public List<ItemPropertyData> ItemPropertyDatas { get; set; }

        /// <summary>
        /// 序列号备注
        /// </summary>
        public string SnRemark { get; set; }

        /// <summary>
        /// ERP仓库Id
        /// </summary>
        public double? ErpWarehouseId { get; set; }

        /// <summary>
        /// LPN包装规则Id
        /// </summary>
        public double? LPNPackageRuleId { get; set; }

        /// <summary>
        /// LPN包装规则明细Id
        /// </summary>
        public double? LPNPackageRuleDetailId { get; set; }

        /// <summary>
        /// 套数
        /// </summary>
        public int SetQty { get; set; }

        /// <summary>
        /// X板数
        /// </summary>
        public int XPlateQty { get; set; }

        /// <summary>
        /// 预留单号
        /// </summary>
        public string ReserveNo { get; set; }

        /// <summary>
        /// 预留行号
        /// </summary>
        public string ReserveLineNo { get; set; }

        /// <summary>
        /// 库存备注
        /// </summary>
        public string InvRemark { get; set; }

        /// <summary>
        /// 库存类型
        /// </summary>
        public ZennotiaInvType? InvType { get; set; }

        /// <summary>
        /// 是否不创建物料标签
        /// </summary>
        public bool IsNotCreateItemLabel { get; set; }

        /// <summary>
        /// 成本中心Id
        /// </summary>
        public double? CostCenterId { get; set; }
    }
}

namespace CYVIVO.EventMessages.Receipt
{
    /// <summary>
    /// 生产入库：推送给WMS创建ASN的事件
    /// </summary>
    [Serializable]
    public class ProductToAsnEvent
    {
        /// <summary>
        /// 要创建的ASN
        /// </summary>
        public List<RemoteAsnEvent> RemoteAsnEventList { get; set; } = new List<RemoteAsnEvent>();
    }
}
