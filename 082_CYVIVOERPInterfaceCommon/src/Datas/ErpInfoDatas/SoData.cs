using System;
using System.Collections.Generic;
using CYVIVO.ERPInterface.Common.Datas;

namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas
{
    /// <summary>
    /// Sales order header from the ERP. It has no [Serializable] attribute, unlike most carriers
    /// here. ApproveDate and BillDate are non-nullable.
    /// </summary>
    public class SoData:ErpInfoData
    {
        /// <summary>
        /// 合同编号
        /// </summary>
        public string No { get; set; }

        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime BillDate { get; set; }

        /// <summary>
        /// 制单人
        /// </summary>
        public string BillerCode { get; set; }

        /// <summary>
        /// 业务负责人
        /// </summary>
        public string EmployeeCode { get; set; }

        /// <summary>
        /// 付款单位
        /// </summary>
        public string CustomerCode { get; set; }

        /// <summary>
        /// Order lines. Unlike the other detail lists, this one is not initialised, so it is null
        /// until it is assigned; check for null before iterating.
        /// </summary>
        public List<SoDetailData> DetailList { get; set; }
        /// <summary>
        /// 客户PO
        /// </summary>
        public string CustomerPo { get; set; }
        /// <summary>
        /// 客户PO日期
        /// </summary>
        public DateTime? CustomerPoDate { get; set; }
        /// <summary>
        /// 销售单类型（Y审批完成出库、ZF4加工、Y7市场临时制单、Y8国际标准增值服务、Y5其它件杂价、Y6治具）
        /// </summary>
        public string SalesVoucherType { get; set; }
        /// <summary>
        /// 生成订单的原因(1异常订单)
        /// </summary>
        public string OrderReason { get; set; }
        /// <summary>
        /// 销售组织(组织编码)
        /// </summary>
        public string SalesOrganization { get; set; }
        /// <summary>
        /// 分销渠道(30国内，20国际线上，10国际线下)
        /// </summary>
        public string DistributionChannel { get; set; }
        /// <summary>
        /// 分公司编码
        /// </summary>
        public string Branch { get; set; }
        /// <summary>
        /// 分公司名称
        /// </summary>
        public string BranchDesc { get; set; }
        /// <summary>
        /// 销售团队(自营代理销售团队编码)
        /// </summary>
        public string SalesTeam { get; set; }
        /// <summary>
        /// 售达方
        /// </summary>
        public string SoldParty { get; set; }
        /// <summary>
        /// 售达方名称
        /// </summary>
        public string SoldPartyDesc { get; set; }
        /// <summary>
        /// 送达方
        /// </summary>
        public string DeliveryParty { get; set; }
        /// <summary>
        /// 送达方名称
        /// </summary>
        public string DeliveryPartyDesc { get; set; }
        /// <summary>
        /// 审核日期
        /// </summary>
        public DateTime ApproveDate { get; set; }
        /// <summary>
        /// 订单类型名称
        /// </summary>
        public string OrderTypeDesc { get; set; }
        /// <summary>
        /// 要求交付日期
        /// </summary>
        public DateTime? RequirementDeliveryDate { get; set; }
        /// <summary>
        /// 辅助配额员
        /// </summary>
        public string AuxiliarySale { get; set; }
        /// <summary>
        /// 助理
        /// </summary>
        public string Assistant { get; set; }
        /// <summary>
        /// 原销售单号
        /// </summary>
        public string OriginalSaleNo { get; set; }
        /// <summary>
        /// 订单抬头备注
        /// </summary>
        public string HeaderRemark { get; set; }
        /// <summary>
        /// 订单抬头标签备注
        /// </summary>
        public string HeaderLabelNotes { get; set; }

    }

    /// <summary>
    /// One sales order line. Numeric fields default to 0 when absent, and the two plate flags are
    /// nullable, so null means not sent.
    /// </summary>
    public class SoDetailData : ErpInfoData
    {
        /// <summary>
        /// item
        /// </summary>
        public string LineNo { get; set; }
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 单位(PCE)
        /// </summary>
        public string UnitCode { get; set; }
        /// <summary>
        /// 订单数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// '样品板标识(X00两个都没有选择,X00两个都选择,X01选择样品板未选择RD板,X02未选择样品板选择RD板)
        /// </summary>
        public bool? IsSamplePlate { get; set; }
        /// <summary>
        /// RD板
        /// </summary>
        public bool? IsRdPlate { get; set; }
        /// <summary>
        /// 账期天数
        /// </summary>
        public decimal VmSettlementLimitDays { get; set; }
        /// <summary>
        /// 要求交付日期(越南送货日期)
        /// </summary>
        public DateTime RequirementDeliveryDate { get; set; }
        /// <summary>
        /// 船期
        /// </summary>
        public string Etd { get; set; }
        /// <summary>
        /// 业务员
        /// </summary>
        public string SalesPerson { get; set; }
        /// <summary>
        /// 销售代码(CN552101)
        /// </summary>
        public string SalesDepartment { get; set; }
        /// <summary>
        /// 业务团队
        /// </summary>
        public string SalesTeam { get; set; }
        /// <summary>
        /// 内包装条码
        /// </summary>
        public string QrCode { get; set; }
        /// <summary>
        /// 生产批次
        /// </summary>
        public string CustomerProductionLot { get; set; }
        /// <summary>
        /// 扣减账号(X退货未处理完Y已处理完毕)
        /// </summary>
        public string PAccountingStatus { get; set; }
        /// <summary>
        /// 裁减系数
        /// </summary>
        public decimal CutPaymentMultiple { get; set; }
        /// <summary>
        /// 裁减原因
        /// </summary>
        public string CutPaymentReason { get; set; }
        /// <summary>
        /// 月度需求标识符
        /// </summary>
        public string Dc { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 最小出货数量
        /// </summary>
        public decimal Moq { get; set; }
        /// <summary>
        /// 坚持前送天数 
        /// </summary>
        public decimal AdvanceDays { get; set; }
        /// <summary>
        /// 坚持后退天数
        /// </summary>
        public decimal RetreatDays { get; set; }
        /// <summary>
        /// 第三方物流标识(X3c第三方物流服务商,Y提醒自己处理，Z外协车辆带车处理,技术通知提货)
        /// </summary>
        public string OutgoIden { get; set; }
        /// <summary>
        /// 客户ECN号文本
        /// </summary>
        public string ExternalEcn { get; set; }
        /// <summary>
        /// 待通知开启大货(非空为待开启)
        /// </summary>
        public string WaitNotifiedOpenMaterial { get; set; }
        /// <summary>
        /// 业务2
        /// </summary>
        public string SalePerson2 { get; set; }
        /// <summary>
        /// 外部销售单编号
        /// </summary>
        public string ExternalNo { get; set; }
        /// <summary>
        /// 预留标识(X92家居项目)
        /// </summary>
        public string ReserveIden { get; set; }
        /// <summary>
        /// 销售订单外观面积
        /// </summary>
        public string AppArea { get; set; }
        /// <summary>
        /// 起订数
        /// </summary>
        public decimal SparesQuantity { get; set; }
        /// <summary>
        /// 运输方式(H海运)
        /// </summary>
        public string FreightMode { get; set; }
        /// <summary>
        /// 未交付数量(ERP传过来的)
        /// </summary>
        public decimal UndeliveredQuantity { get; set; }
        /// <summary>
        /// 驳回状态(C03ERP驳回改单审批中,A31改单审核通过)
        /// </summary>
        public string RejectStatus { get; set; }
        /// <summary>
        /// 驳回原因
        /// </summary>
        public string RejectReasons { get; set; }
        /// <summary>
        /// /库存地点(需要发往的海外库编码)
        /// </summary>
        public string InventoryLocation { get; set; }
        /// <summary>
        /// 装运点(需要发往的海外库名称)
        /// </summary>
        public string ShippingPoint { get; set; }
        /// <summary>
        /// 已出库数量
        /// </summary>
        public decimal IssuedQuantity { get; set; }
        /// <summary>
        /// 交付状态
        /// </summary>
        public int DeliveryStatus { get; set; }
        /// <summary>
        /// 订单类别(ZF1工厂为主，ZF2国内贸易，ZF3国际贸易，ZF4外协加工，ZFZ半成品交付)
        /// </summary>
        public string OrderCategory { get; set; }
        /// <summary>
        /// 转外销工厂(ERP需要转出大货到国内时（指定工厂）才需要标记 Y是)
        /// </summary>
        public string TurnFactoryFlag { get; set; }
        /// <summary>
        /// 原销售订单行号
        /// </summary>
        public string OriginalSaleLine { get; set; }

        
    }
}
