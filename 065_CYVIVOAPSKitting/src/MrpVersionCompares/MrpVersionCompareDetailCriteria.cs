/*
 * Carries the filter values for listing MRP version comparison detail rows: text codes and names,
 * an optional comparison type, a delivery date range and the parent comparison id. Fetch hands the
 * whole criteria object to MrpVersionCompareService.GetMrpVersionCompareDetails, so how each value
 * narrows the list is decided in that service method rather than here. Several filters have no
 * same-named stored field on MrpVersionCompareDetail, so they cannot be mapped one-to-one onto its
 * columns.
 */
using System;
using CYVIVO.Domain;
using CYVIVO;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
    /// <summary>
    /// QueryEntity marks this as a query object rather than a stored entity; the detail entity
    /// names it in its ConditionQueryType attribute.
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("MRP版本对比明细")]
    public class MrpVersionCompareDetailCriteria : Criteria
    {
        #region Properties

        /// <summary>
        /// The entity's field is SaleOrder, not SaleOrderCode, so this value has to be matched by
        /// the service rather than by property name.
        /// </summary>
        [Label("销售订单编号")]
        public static readonly Property<string> SaleOrderCodeProperty = P<MrpVersionCompareDetailCriteria>.Register(e => e.SaleOrderCode);
        public string SaleOrderCode
        {
            get { return GetProperty(SaleOrderCodeProperty); }
            set { SetProperty(SaleOrderCodeProperty, value); }
        }

        [Label("生产订单编号")]
        public static readonly Property<string> ProductOrderCodeProperty = P<MrpVersionCompareDetailCriteria>.Register(e => e.ProductOrderCode);
        public string ProductOrderCode
        {
            get { return GetProperty(ProductOrderCodeProperty); }
            set { SetProperty(ProductOrderCodeProperty, value); }
        }

        /// <summary>
        /// The detail entity keeps no item code of its own, only ItemId, so this code has to be
        /// compared against the referenced Item.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<MrpVersionCompareDetailCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<MrpVersionCompareDetailCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        [Label("需求物料编码")]
        public static readonly Property<string> DemandItemCodeProperty = P<MrpVersionCompareDetailCriteria>.Register(e => e.DemandItemCode);
        public string DemandItemCode
        {
            get { return GetProperty(DemandItemCodeProperty); }
            set { SetProperty(DemandItemCodeProperty, value); }
        }

        [Label("需求物料名称")]
        public static readonly Property<string> DemandItemNameProperty = P<MrpVersionCompareDetailCriteria>.Register(e => e.DemandItemName);
        public string DemandItemName
        {
            get { return GetProperty(DemandItemNameProperty); }
            set { SetProperty(DemandItemNameProperty, value); }
        }

        /// <summary>
        /// Nullable, unlike the entity's CompareType, so the criteria can hold no comparison type
        /// at all.
        /// </summary>
        [Label("对比类型")]
        public static readonly Property<CompareType?> CompareTypeProperty = P<MrpVersionCompareDetailCriteria>.Register(e => e.CompareType);
        public CompareType? CompareType
        {
            get { return GetProperty(CompareTypeProperty); }
            set { SetProperty(CompareTypeProperty, value); }
        }

        /// <summary>
        /// A DateRange, whereas the entity stores RequireDelivery as a string, so the range cannot
        /// be compared with the stored value directly.
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateRange> RequireDeliveryProperty = P<MrpVersionCompareDetailCriteria>.Register(e => e.RequireDelivery);
        public DateRange RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }

        /// <summary>
        /// Per its label this is not shown to the user; it is a double, like the entity's parent
        /// id, and defaults to 0 when never set.
        /// </summary>
        [Label("版本对比ID（不显示）")]
        public static readonly Property<double> MrpVersionCompareIdProperty = P<MrpVersionCompareDetailCriteria>.Register(e => e.MrpVersionCompareId);
        public double MrpVersionCompareId
        {
            get { return GetProperty(MrpVersionCompareIdProperty); }
            set { SetProperty(MrpVersionCompareIdProperty, value); }
        }

        #endregion

        /// <summary>
        /// Resolves MrpVersionCompareService from AppRuntime.Service on each call and passes this
        /// criteria object to it; the returned EntityList is the result as-is.
        /// </summary>
        protected override EntityList Fetch() => AppRuntime.Service.Resolve<MrpVersionCompareService>().GetMrpVersionCompareDetails(this);
    }
}
