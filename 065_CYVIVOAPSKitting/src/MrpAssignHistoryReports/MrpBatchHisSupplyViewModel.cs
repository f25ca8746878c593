/*
 * Holds one row of a batch supply-relation history report. The row pairs a demand (number, item
 * code and name, quantity, date) with the supply that feeds it (number, item code and name,
 * allocation basis, total, actual and related demand quantities, date). It also carries both
 * source types and the sales, production, process, plan and work order numbers. Each value is
 * stored in a static Property registered through P<MrpBatchHisSupplyViewModel>.Register, and each
 * CLR property only forwards to the base entity's GetProperty and SetProperty with that field, so
 * the class declares no backing fields. The nested config class sets the entity's metadata by
 * mapping a view and turning on tree support.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.APS.Kitting.MrpAssignReports;

namespace CYVIVO.APS.Kitting.MrpAssignHistoryReports
{
    /// <summary>
    /// 批量供应关系
    /// </summary>
    [Serializable, RootEntity]
    [Label("批量供应关系")]
    public class MrpBatchHisSupplyViewModel : DataEntity
    {
        #region 需求单

        /// <summary>
        /// 需求编号
        /// </summary>
        [Label("需求编号")]
        public static readonly Property<string> DemandNoProperty = P<MrpBatchHisSupplyViewModel>.Register(e => e.DemandNo);
        /// <summary>
        /// 需求编号
        /// </summary>
        public string DemandNo
        {
            // Reads through the registered DemandNoProperty rather than a field; a getter and its
            // setter must name the same Property, or a written value would be read back from a
            // different slot.
            get { return GetProperty(DemandNoProperty); }
            // Writing goes through SetProperty, so the base entity, not this class, owns the
            // stored value.
            set { SetProperty(DemandNoProperty, value); }
        }

        /// <summary>
        /// 需求物料编码
        /// </summary>
        [Label("需求物料编码")]
        public static readonly Property<string> DemandItemCodeProperty = P<MrpBatchHisSupplyViewModel>.Register(e => e.DemandItemCode);
        /// <summary>
        /// 需求物料编码
        /// </summary>
        public string DemandItemCode
        {
            get { return GetProperty(DemandItemCodeProperty); }
            set { SetProperty(DemandItemCodeProperty, value); }
        }

        /// <summary>
        /// 需求物料名称
        /// </summary>
        [Label("需求物料名称")]
        public static readonly Property<string> DemandItemNameProperty = P<MrpBatchHisSupplyViewModel>.Register(e => e.DemandItemName);
        /// <summary>
        /// 需求物料名称
        /// </summary>
        public string DemandItemName
        {
            get { return GetProperty(DemandItemNameProperty); }
            set { SetProperty(DemandItemNameProperty, value); }
        }

        /// <summary>
        /// 需求数量
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> DemandQtyProperty = P<MrpBatchHisSupplyViewModel>.Register(e => e.DemandQty);
        /// <summary>
        /// 需求数量
        /// </summary>
        public decimal DemandQty
        {
            // DemandQty is a plain decimal, so unlike SupplyQty and SupplyTotalQty it can never
            // hold null.
            get { return GetProperty(DemandQtyProperty); }
            set { SetProperty(DemandQtyProperty, value); }
        }

        /// <summary>
        /// 需求日期
        /// </summary>
        [Label("需求日期")]
        public static readonly Property<DateTime> DemandDateProperty = P<MrpBatchHisSupplyViewModel>.Register(e => e.DemandDate);
        /// <summary>
        /// 需求日期
        /// </summary>
        public DateTime DemandDate
        {
            // DemandDate is a non-nullable DateTime, while SupplyDate is DateTime?, so only the
            // supply side of a row can be left without a date.
            get { return GetProperty(DemandDateProperty); }
            set { SetProperty(DemandDateProperty, value); }
        }

        #endregion

        #region 供应单

        /// <summary>
        /// 供应编号
        /// </summary>
        [Label("供应编号")]
        public static readonly Property<string> SupplyNoProperty = P<MrpBatchHisSupplyViewModel>.Register(e => e.SupplyNo);
        /// <summary>
        /// 供应编号
        /// </summary>
        public string SupplyNo
        {
            get { return GetProperty(SupplyNoProperty); }
            set { SetProperty(SupplyNoProperty, value); }
        }

        /// <summary>
        /// 供应物料编码
        /// </summary>
        [Label("供应物料编码")]
        public static readonly Property<string> SupplyItemCodeProperty = P<MrpBatchHisSupplyViewModel>.Register(e => e.SupplyItemCode);
        /// <summary>
        /// 供应物料编码
        /// </summary>
        public string SupplyItemCode
        {
            // Supply item code is kept separately from DemandItemCode, so a row can record a
            // supply item that differs from the demanded item.
            get { return GetProperty(SupplyItemCodeProperty); }
            set { SetProperty(SupplyItemCodeProperty, value); }
        }

        /// <summary>
        /// 供应物料名称
        /// </summary>
        [Label("供应物料名称")]
        public static readonly Property<string> SupplyItemNameProperty = P<MrpBatchHisSupplyViewModel>.Register(e => e.SupplyItemName);
        /// <summary>
        /// 供应物料名称
        /// </summary>
        public string SupplyItemName
        {
            get { return GetProperty(SupplyItemNameProperty); }
            set { SetProperty(SupplyItemNameProperty, value); }
        }

        /// <summary>
        /// 供应来源类型
        /// </summary>
        [Label("供应来源类型")]
        public static readonly Property<SupplySourceType?> SupplySourceTypeProperty = P<MrpBatchHisSupplyViewModel>.Register(e => e.SupplySourceType);
        /// <summary>
        /// 供应来源类型
        /// </summary>
        public SupplySourceType? SupplySourceType
        {
            // SupplySourceType is nullable, whereas DemandSourceType further down is not, so code
            // reading this value must handle null.
            get { return GetProperty(SupplySourceTypeProperty); }
            set { SetProperty(SupplySourceTypeProperty, value); }
        }

        /// <summary>
        /// 分配依据
        /// </summary>
        [Label("分配依据")]
        public static readonly Property<string> AssignBasisProperty = P<MrpBatchHisSupplyViewModel>.Register(e => e.AssignBasis);
        /// <summary>
        /// 分配依据
        /// </summary>
        public string AssignBasis
        {
            // Allocation basis is a free string with no restriction on its content in this class.
            get { return GetProperty(AssignBasisProperty); }
            set { SetProperty(AssignBasisProperty, value); }
        }

        /// <summary>
        /// 供应单总数量
        /// </summary>
        [Label("供应单总数量")]
        public static readonly Property<decimal?> SupplyTotalQtyProperty = P<MrpBatchHisSupplyViewModel>.Register(e => e.SupplyTotalQty);
        /// <summary>
        /// 供应单总数量
        /// </summary>
        public decimal? SupplyTotalQty
        {
            // Nullable total quantity of the supply order; null is distinct from 0, so sums or
            // comparisons must first decide how to treat a missing total.
            get { return GetProperty(SupplyTotalQtyProperty); }
            set { SetProperty(SupplyTotalQtyProperty, value); }
        }

        /// <summary>
        /// 实际供应数量
        /// </summary>
        [Label("实际供应数量")]
        public static readonly Property<decimal?> SupplyQtyProperty = P<MrpBatchHisSupplyViewModel>.Register(e => e.SupplyQty);
        /// <summary>
        /// 实际供应数量
        /// </summary>
        public decimal? SupplyQty
        {
            // With C# lifted operators, arithmetic mixing this nullable value with the plain
            // RelationDemandQty yields null when this side is null. For example, SupplyQty null
            // minus RelationDemandQty 5 gives null, not -5.
            get { return GetProperty(SupplyQtyProperty); }
            set { SetProperty(SupplyQtyProperty, value); }
        }

        /// <summary>
        /// 实际供应需求数量
        /// </summary>
        [Label("实际供应需求数量")]
        public static readonly Property<decimal> RelationDemandQtyProperty = P<MrpBatchHisSupplyViewModel>.Register(e => e.RelationDemandQty);
        /// <summary>
        /// 实际供应需求数量
        /// </summary>
        public decimal RelationDemandQty
        {
            // RelationDemandQty is a plain decimal and cannot be null, unlike the two supply
            // quantities above it.
            get { return GetProperty(RelationDemandQtyProperty); }
            set { SetProperty(RelationDemandQtyProperty, value); }
        }

        /// <summary>
        /// 供应日期
        /// </summary>
        [Label("供应日期")]
        public static readonly Property<DateTime?> SupplyDateProperty = P<MrpBatchHisSupplyViewModel>.Register(e => e.SupplyDate);
        /// <summary>
        /// 供应日期
        /// </summary>
        public DateTime? SupplyDate
        {
            // Nullable supply date; comparing it with the non-nullable DemandDate through lifted
            // operators gives false whenever this value is null.
            get { return GetProperty(SupplyDateProperty); }
            set { SetProperty(SupplyDateProperty, value); }
        }

        /// <summary>
        /// 需求来源类型
        /// </summary>
        [Label("需求来源类型")]
        public static readonly Property<DemandSourceType> DemandSourceTypeProperty = P<MrpBatchHisSupplyViewModel>.Register(e => e.DemandSourceType);
        /// <summary>
        /// 需求来源类型
        /// </summary>
        public DemandSourceType DemandSourceType
        {
            // DemandSourceType is a non-nullable enum, so every row carries some value here even
            // when no source was set explicitly.
            get { return GetProperty(DemandSourceTypeProperty); }
            set { SetProperty(DemandSourceTypeProperty, value); }
        }

        /// <summary>
        /// 销售订单编号
        /// </summary>
        [Label("销售订单编号")]
        public static readonly Property<string> SaleOrderCodeProperty = P<MrpBatchHisSupplyViewModel>.Register(e => e.SaleOrderCode);
        /// <summary>
        /// 销售订单编号
        /// </summary>
        public string SaleOrderCode
        {
            // The sales, production, process, plan and work order numbers that follow are plain
            // strings, and none of them is required by this class.
            get { return GetProperty(SaleOrderCodeProperty); }
            set { SetProperty(SaleOrderCodeProperty, value); }
        }

        /// <summary>
        /// 生产订单编号
        /// </summary>
        [Label("生产订单编号")]
        public static readonly Property<string> ProductOrderCodeProperty = P<MrpBatchHisSupplyViewModel>.Register(e => e.ProductOrderCode);
        /// <summary>
        /// 生产订单编号
        /// </summary>
        public string ProductOrderCode
        {
            get { return GetProperty(ProductOrderCodeProperty); }
            set { SetProperty(ProductOrderCodeProperty, value); }
        }

        /// <summary>
        /// 制程单编号
        /// </summary>
        [Label("制程单编号")]
        public static readonly Property<string> ProcessOrderCodeProperty = P<MrpBatchHisSupplyViewModel>.Register(e => e.ProcessOrderCode);
        /// <summary>
        /// 制程单编号
        /// </summary>
        public string ProcessOrderCode
        {
            get { return GetProperty(ProcessOrderCodeProperty); }
            set { SetProperty(ProcessOrderCodeProperty, value); }
        }

        /// <summary>
        /// 计划编号
        /// </summary>
        [Label("计划编号")]
        public static readonly Property<string> PlanCodeProperty = P<MrpBatchHisSupplyViewModel>.Register(e => e.PlanCode);
        /// <summary>
        /// 计划编号
        /// </summary>
        public string PlanCode
        {
            get { return GetProperty(PlanCodeProperty); }
            set { SetProperty(PlanCodeProperty, value); }
        }

        /// <summary>
        /// 在制工单号
        /// </summary>
        [Label("在制工单号")]
        public static readonly Property<string> WoNoProperty = P<MrpBatchHisSupplyViewModel>.Register(e => e.WoNo);
        /// <summary>
        /// 在制工单号
        /// </summary>
        public string WoNo
        {
            // WoNo is the last registered property; every property above follows the same
            // register-then-forward pattern.
            get { return GetProperty(WoNoProperty); }
            set { SetProperty(WoNoProperty, value); }
        }

        #endregion

        /// <summary>
        /// Internal nested configuration class; its generic argument ties the metadata it sets to
        /// MrpBatchHisSupplyViewModel.
        /// </summary>
        internal class MrpBatchSupplyViewModelEntityConfig : EntityConfig<MrpBatchHisSupplyViewModel>
        {
            /// <summary>
            /// Overrides ConfigMeta so the entity's metadata is adjusted through the inherited Meta
            /// object.
            /// </summary>
            protected override void ConfigMeta()
            {
                // Registers a view mapping for this entity on Meta, passing the literal argument
                // shown.
                Meta.MapView("");
                // Turns on tree support in this entity's metadata, alongside the view mapping set
                // just before.
                Meta.SupportTree();
            }
        }
    }
}
