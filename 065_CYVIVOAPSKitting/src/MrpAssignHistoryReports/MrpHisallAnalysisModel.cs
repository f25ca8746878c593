using System;
using CYVIVO.APS.Kitting.MrpAssignReports;

namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    /// <summary>
    /// A plain [Serializable] class, so every field type, including the enums and nullable types,
    /// must stay serializable for instances to round-trip.
    /// </summary>
    [Serializable]
    public class MrpHisallAnalysisModel
    {
        /// <summary>
        /// 是否已比较
        /// </summary>
        public bool IsCompared { get; set; }


        #region 需求单  一对一

        /// <summary>
        /// 报告唯一标识
        /// </summary>
        public double ReportId { get; set; }

        /// <summary>
        /// 齐套状态
        /// </summary>
        public KittingProjects.KittingState KittingState { get; set; }

        /// <summary>
        /// 需求数量
        /// </summary>
        public decimal KittingQty { get; set; }

        /// <summary>
        /// 期望完工日期
        /// </summary>
        public DateTime? ExpectKittingDate { get; set; }
        /// <summary>
        /// 需求来源类型
        /// </summary>
        public DemandSourceType DemandSourceType { get; set; }
        /// <summary>
        /// 销售订单编号
        /// </summary>
        public string SaleOrderCode { get; set; }
        /// <summary>
        /// 生产订单编号
        /// </summary>
        public string ProductOrderCode { get; set; }
        /// <summary>
        /// 制程单编号
        /// </summary>
        public string ProcessOrderCode { get; set; }
        /// <summary>
        /// 计划编号
        /// </summary>
        public string PlanCode { get; set; }
        /// <summary>
        /// 在制工单号
        /// </summary>
        public string WoNo { get; set; }

        /// <summary>
        /// 关联物料
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// 描述信息
        /// </summary>
        public string ItemExtProp { get; set; }

        /// <summary>
        /// 描述名称
        /// </summary>
        public string ItemExtPropName { get; set; }
        /// <summary>
        /// 需求日期
        /// </summary>
        public DateTime RequireDate { get; set; }

        /// <summary>
        /// 预计交货日期
        /// </summary>
        public DateTime RequireDelivery { get; set; }

        /// <summary>
        /// 需求数量
        /// </summary>
        public decimal DemandQty { get; set; }


        #endregion

        #region 需求单物料

        /// <summary>
        /// 齐套状态
        /// </summary>
        public KittingProjects.KittingState DetailKittingState { get; set; }

        /// <summary>
        /// 物料
        /// </summary>
        public double DemandItemId { get; set; }
        /// <summary>
        /// 描述信息
        /// </summary>
        public string DetailItemExtProp { get; set; }
        /// <summary>
        /// 描述名称
        /// </summary>
        public string DetailItemExtPropName { get; set; }

        /// <summary>
        /// 单位用量
        /// </summary>
        public decimal UnitQty { get; set; }

        /// <summary>
        /// 需求数量
        /// </summary>
        public decimal DetailDemandQty { get; set; }

        #endregion

        #region  供应单
        /// <summary>
        /// 物料
        /// </summary>
        public double SupplyItemId { get; set; }
        /// <summary>
        /// 描述信息
        /// </summary>
        public string SupplyItemExtProp { get; set; }
        /// <summary>
        /// 描述名称
        /// </summary>
        public string SupplyItemExtPropName { get; set; }


        /// <summary>
        /// 固定
        /// </summary>
        public bool Fixed { get; set; }

        /// <summary>
        /// 供应执行的次数  第几次执行
        /// </summary>
        public int ExecuteNo { get; set; }

        /// <summary>
        /// 供应实际数量
        /// </summary>
        public decimal SupplyQty { get; set; }

        /// <summary>
        /// 供应需求数量
        /// </summary>
        public decimal SupplyDemandQty { get; set; }


        /// <summary>
        /// 分配依据 批號 BN 流水號 SN 庫存 SN
        /// </summary>
        public string AssignBasis { get; set; }
        /// <summary>
        /// 供应单号
        /// </summary>
        public string SupplyOrderCode { get; set; }
        /// <summary>
        /// 供应来源类型
        /// </summary>
        public SupplySourceType? SupplySourceType { get; set; }
        #endregion
    }
}
