/*
 * Holds the filter values for a query over prior assignment data and hands them to the report
 * service to run that query. Each of the ten filter values lives in a managed property registered
 * through P<MrpPriorAssignCriteria>.Register. The public accessors only read and write through
 * GetProperty and SetProperty. Fetch resolves MrpAssignReportService and passes this whole object
 * to QueryPriorDatas, so the values set before the fetch are the ones that call receives.
 */
namespace CYVIVO.APS.Kitting.MrpAssignReports
{
    using CYVIVO.APS.Kitting.MrpAssignReports.Services;
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.ObjectModel;
    using CYVIVO.Services;
    using System;

    [QueryEntity]
    [Serializable]
    [Label("供需优先分配规则查询")]
    public class MrpPriorAssignCriteria : Criteria
    {
        /// <summary>
        /// Values are kept in the property store, keyed by the static Property object, rather than
        /// in a backing field. A new filter therefore needs both a registered static Property and
        /// an accessor that uses it, and the same pattern repeats for every field below.
        /// </summary>
        [Label("销售订单编码")]
        public static readonly Property<string> SaleOrderCodeProperty = P<MrpPriorAssignCriteria>.Register(e => e.SaleOrderCode);

        public string SaleOrderCode
        {
            get => GetProperty(SaleOrderCodeProperty);
            set => this.SetProperty(SaleOrderCodeProperty, value);
        }

        [Label("生产订单编码")]
        public static readonly Property<string> ProductOrderCodeProperty = P<MrpPriorAssignCriteria>.Register(e => e.ProductOrderCode);

        public string ProductOrderCode
        {
            get => GetProperty(ProductOrderCodeProperty);
            set => this.SetProperty(ProductOrderCodeProperty, value);
        }

        [Label("制程工艺单编码")]
        public static readonly Property<string> ProcessOrderCodeProperty = P<MrpPriorAssignCriteria>.Register(e => e.ProcessOrderCode);

        public string ProcessOrderCode
        {
            get => GetProperty(ProcessOrderCodeProperty);
            set => this.SetProperty(ProcessOrderCodeProperty, value);
        }

        /// <summary>
        /// Declared nullable so the criteria can hold no demand source type at all. A plain enum
        /// property would always carry some member, at least its default, once read.
        /// </summary>
        [Label("需求来源类型")]
        public static readonly Property<DemandSourceType?> DemandSourceTypeProperty = P<MrpPriorAssignCriteria>.Register(e => e.DemandSourceType);

        public DemandSourceType? DemandSourceType
        {
            get => GetProperty(DemandSourceTypeProperty);
            set => this.SetProperty(DemandSourceTypeProperty, value);
        }

        [Label("需求物料编码")]
        public static readonly Property<string> DemandItemCodeProperty = P<MrpPriorAssignCriteria>.Register(e => e.DemandItemCode);

        public string DemandItemCode
        {
            get => GetProperty(DemandItemCodeProperty);
            set => this.SetProperty(DemandItemCodeProperty, value);
        }

        [Label("需求物料名称")]
        public static readonly Property<string> DemandItemNameProperty = P<MrpPriorAssignCriteria>.Register(e => e.DemandItemName);

        public string DemandItemName
        {
            get => GetProperty(DemandItemNameProperty);
            set => this.SetProperty(DemandItemNameProperty, value);
        }

        [Label("供应单号")]
        public static readonly Property<string> SupplyOrderCodeProperty = P<MrpPriorAssignCriteria>.Register(e => e.SupplyOrderCode);

        public string SupplyOrderCode
        {
            get => GetProperty(SupplyOrderCodeProperty);
            set => this.SetProperty(SupplyOrderCodeProperty, value);
        }

        /// <summary>
        /// Nullable for the same reason as DemandSourceType, which keeps "no supply source type"
        /// distinct from every enum member.
        /// </summary>
        [Label("供应来源类型")]
        public static readonly Property<SupplySourceType?> SupplySourceTypeProperty = P<MrpPriorAssignCriteria>.Register(e => e.SupplySourceType);

        public SupplySourceType? SupplySourceType
        {
            get => GetProperty(SupplySourceTypeProperty);
            set => this.SetProperty(SupplySourceTypeProperty, value);
        }

        [Label("供应物料编码")]
        public static readonly Property<string> SupplyItemCodeProperty = P<MrpPriorAssignCriteria>.Register(e => e.SupplyItemCode);

        public string SupplyItemCode
        {
            get => GetProperty(SupplyItemCodeProperty);
            set => this.SetProperty(SupplyItemCodeProperty, value);
        }

        [Label("供应物料名称")]
        public static readonly Property<string> SupplyItemNameProperty = P<MrpPriorAssignCriteria>.Register(e => e.SupplyItemName);

        public string SupplyItemName
        {
            get => GetProperty(SupplyItemNameProperty);
            set => this.SetProperty(SupplyItemNameProperty, value);
        }

        /// <summary>
        /// The service is resolved on each fetch rather than held in a field. The criteria passes
        /// itself, so the service reads the filter properties directly, and the returned EntityList
        /// is exactly what QueryPriorDatas produces.
        /// </summary>
        protected override EntityList Fetch() => AppRuntime.Service.Resolve<MrpAssignReportService>().QueryPriorDatas(this);
    }
}
