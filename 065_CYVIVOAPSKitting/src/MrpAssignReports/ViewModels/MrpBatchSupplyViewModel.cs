/*
 * Describes one row of a batch supply-relation report: a demand, given by number, item, quantity,
 * date, source type and the order and plan numbers behind it, set against the supply assigned to
 * it, given by number, item, source type, quantities, date and the basis of the assignment. Each
 * value has a static Property key registered once per type through
 * P<MrpBatchSupplyViewModel>.Register. Every instance accessor reads and writes through
 * GetProperty and SetProperty with that key, so the DataEntity base holds the values rather than
 * fields. The nested config class sets the entity's metadata through a view mapping and tree
 * support.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.APS.Kitting.MrpAssignProjects;
using CYVIVO.APS.Kitting;
using CYVIVO.MetaModel;
using CYVIVO;


namespace CYVIVO.APS.Kitting.MrpAssignReports.ViewModels
{
    /// <summary>
    /// The Label attribute here and on each property registration supplies the caption text. The
    /// registrations are static readonly, so they are created once and shared by every instance,
    /// and adding a value means adding both a registration and an accessor that uses it.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("批量供应关系")]
    public class MrpBatchSupplyViewModel : DataEntity
    {


        /// <summary>
        /// 需求编号
        /// </summary>
        [Label("需求编号")]
        public static readonly Property<string>
         DemandNoProperty = P<MrpBatchSupplyViewModel>.Register(e => e.DemandNo);
        /// <summary>
        /// 需求编号
        /// </summary>
        public string DemandNo
        {
            // The key passed to GetProperty and SetProperty, not the accessor's name, decides
            // which stored value is touched. An accessor copied without changing its key would
            // read and write another property's value.
            get { return GetProperty(DemandNoProperty); }
            set { SetProperty(DemandNoProperty, value); }
        }

        /// <summary>
        /// 需求物料编码
        /// </summary>
        [Label("需求物料编码")]
        public static readonly Property<string>
         DemandItemCodeProperty = P<MrpBatchSupplyViewModel>.Register(e => e.DemandItemCode);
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
        public static readonly Property<string>
         DemandItemNameProperty = P<MrpBatchSupplyViewModel>.Register(e => e.DemandItemName);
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
        public static readonly Property<decimal>
         DemandQtyProperty = P<MrpBatchSupplyViewModel>.Register(e => e.DemandQty);
        /// <summary>
        /// 需求数量
        /// </summary>
        public decimal DemandQty
        {
            // Held as a non-nullable decimal, so a row cannot express a missing demand quantity.
            // The supply quantities further down are decimal? and can be null.
            get { return GetProperty(DemandQtyProperty); }
            set { SetProperty(DemandQtyProperty, value); }
        }
        /// <summary>
        /// 需求日期
        /// </summary>
        [Label("需求日期")]
        public static readonly Property<DateTime>
         DemandDateProperty = P<MrpBatchSupplyViewModel>.Register(e => e.DemandDate);
        /// <summary>
        /// 需求日期
        /// </summary>
        public DateTime DemandDate
        {
            // The demand date is a non-nullable DateTime while SupplyDate is DateTime?, so only
            // the supply side of a row can lack a date.
            get { return GetProperty(DemandDateProperty); }
            set { SetProperty(DemandDateProperty, value); }
        }
        /// <summary>
        /// 供应编号
        /// </summary>
        [Label("供应编号")]
        public static readonly Property<string>
         SupplyNoProperty = P<MrpBatchSupplyViewModel>.Register(e => e.SupplyNo);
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
        public static readonly Property<string>
         SupplyItemCodeProperty = P<MrpBatchSupplyViewModel>.Register(e => e.SupplyItemCode);
        /// <summary>
        /// 供应物料编码
        /// </summary>
        public string SupplyItemCode
        {
            // Demand and supply each carry their own item code and name, so a row can pair a
            // demand for one item with supply of a different item; nothing in this class requires
            // them to match.
            get { return GetProperty(SupplyItemCodeProperty); }
            set { SetProperty(SupplyItemCodeProperty, value); }
        }

        /// <summary>
        /// 供应物料名称
        /// </summary>
        [Label("供应物料名称")]
        public static readonly Property<string>
         SupplyItemNameProperty = P<MrpBatchSupplyViewModel>.Register(e => e.SupplyItemName);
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
        public static readonly Property<SupplySourceType?> SupplySourceTypeProperty = P<MrpBatchSupplyViewModel>.Register(e => e.SupplySourceType);
        /// <summary>
        /// 供应来源类型
        /// </summary>
        public SupplySourceType? SupplySourceType
        {
            // Nullable, so a row may carry no supply source type. DemandSourceType below is not
            // nullable and always holds some enum value.
            get { return GetProperty(SupplySourceTypeProperty); }
            set { SetProperty(SupplySourceTypeProperty, value); }
        }

        /// <summary>
        /// 分配依据
        /// </summary>
        [Label("分配依据")]
        public static readonly Property<string> AssignBasisProperty = P<MrpBatchSupplyViewModel>.Register(e => e.AssignBasis);
        /// <summary>
        /// 分配依据
        /// </summary>
        public string AssignBasis
        {
            // A free-text string; nothing in this class restricts or parses its content.
            get { return GetProperty(AssignBasisProperty); }
            set { SetProperty(AssignBasisProperty, value); }
        }

        /// <summary>
        /// 供应单总数量
        /// </summary>
        [Label("供应单总数量")]
        public static readonly Property<decimal?> SupplyTotalQtyProperty =
                                                      P<MrpBatchSupplyViewModel>.Register(e => e.SupplyTotalQty);
        /// <summary>
        /// 供应单总数量
        /// </summary>
        public decimal? SupplyTotalQty
        {
            // By the labels, this is the total quantity of the supply document, SupplyQty is the
            // quantity actually supplied and RelationDemandQty is the demand quantity actually
            // covered. The class itself does not compute or check any relation among the three.
            get { return GetProperty(SupplyTotalQtyProperty); }
            set { SetProperty(SupplyTotalQtyProperty, value); }
        }

        /// <summary>
        /// 实际供应数量
        /// </summary>
        [Label("实际供应数量")]
        public static readonly Property<decimal?> SupplyQtyProperty = P<MrpBatchSupplyViewModel>.Register(e => e.SupplyQty);
        /// <summary>
        /// 实际供应数量
        /// </summary>
        public decimal? SupplyQty
        {
            get { return GetProperty(SupplyQtyProperty); }
            set { SetProperty(SupplyQtyProperty, value); }
        }

        /// <summary>
        /// 实际供应需求数量
        /// </summary>
        [Label("实际供应需求数量")]
        public static readonly Property<decimal> RelationDemandQtyProperty =
                                                                    P<MrpBatchSupplyViewModel>.Register(e => e.RelationDemandQty);
        /// <summary>
        /// 实际供应需求数量
        /// </summary>
        public decimal RelationDemandQty
        {
            // Unlike SupplyTotalQty and SupplyQty, this is a non-nullable decimal, so code reading
            // it never has to handle null.
            get { return GetProperty(RelationDemandQtyProperty); }
            set { SetProperty(RelationDemandQtyProperty, value); }
        }

        /// <summary>
        /// 供应日期
        /// </summary>
        [Label("供应日期")]
        public static readonly Property<DateTime?> SupplyDateProperty = P<MrpBatchSupplyViewModel>.Register(e => e.SupplyDate);
        /// <summary>
        /// 供应日期
        /// </summary>
        public DateTime? SupplyDate
        {
            get { return GetProperty(SupplyDateProperty); }
            set { SetProperty(SupplyDateProperty, value); }
        }
        /// <summary>
        /// 需求来源类型
        /// </summary>

        [Label("需求来源类型")]
        public static readonly Property<DemandSourceType> DemandSourceTypeProperty = P<MrpBatchSupplyViewModel>.Register(e => e.DemandSourceType);
        /// <summary>
        /// 需求来源类型
        /// </summary>
        public DemandSourceType DemandSourceType
        {
            get { return GetProperty(DemandSourceTypeProperty); }
            set { SetProperty(DemandSourceTypeProperty, value); }
        }

        /// <summary>
        /// 销售订单编号
        /// </summary>
        [Label("销售订单编号")]
        public static readonly Property<string> SaleOrderCodeProperty = P<MrpBatchSupplyViewModel>.Register(e => e.SaleOrderCode);
        /// <summary>
        /// 销售订单编号
        /// </summary>
        public string SaleOrderCode
        {
            // This and the following properties hold sales order, production order, process order,
            // plan and work order numbers as plain strings, not reference properties. The
            // framework therefore does not link them to any loaded entity.
            get { return GetProperty(SaleOrderCodeProperty); }
            set { SetProperty(SaleOrderCodeProperty, value); }
        }

        /// <summary>
        /// 生产订单编号
        /// </summary>
        [Label("生产订单编号")]
        public static readonly Property<string> ProductOrderCodeProperty = P<MrpBatchSupplyViewModel>.Register(e => e.ProductOrderCode);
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
        public static readonly Property<string> ProcessOrderCodeProperty = P<MrpBatchSupplyViewModel>.Register(e => e.ProcessOrderCode);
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
        public static readonly Property<string> PlanCodeProperty = P<MrpBatchSupplyViewModel>.Register(e => e.PlanCode);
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
        public static readonly Property<string> WoNoProperty = P<MrpBatchSupplyViewModel>.Register(e => e.WoNo);
        /// <summary>
        /// 在制工单号
        /// </summary>
        public string WoNo
        {
            get { return GetProperty(WoNoProperty); }
            set { SetProperty(WoNoProperty, value); }
        }

        #region model
        /// <summary>
        /// Nested and internal, so the metadata setup stays beside the entity without widening its
        /// public surface; its only work is in the ConfigMeta override.
        /// </summary>
        internal class MrpBatchSupplyViewModelEntityConfig : EntityConfig<MrpBatchSupplyViewModel>
        {
            protected override void ConfigMeta()
            {
                // Both calls configure the shared Meta object: MapView receives the view name
                // literal given here, and SupportTree enables tree handling for this entity.
                Meta.MapView("");
                Meta.SupportTree();
            }
        }
        #endregion
    }
}
