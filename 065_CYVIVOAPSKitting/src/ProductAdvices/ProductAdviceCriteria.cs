/*
 * Holds the query inputs for production advices: report id, sale order code, advice code, item
 * code and name, item type, demand type and a customer delivery date range. Fetch hands the whole
 * object to ProductAdviceService.GetProductAdviceList, so that service decides how each field
 * filters the result. The item type and demand type are nullable here, although the entity holds
 * them as non-nullable, so a query can leave them unset.
 */
using CYVIVO.APS.Kitting.MrpAssignProjects;
using CYVIVO.APS.Kitting.MrpAssignProjects.Enums;
using CYVIVO.APS.Kitting.MrpAssignReports;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.Linq.Expressions;

namespace CYVIVO.APS.Kitting.ProductAdvices
{
    /// <summary>
    /// Query entity for ProductAdvice, named in that entity's ConditionQueryType attribute.
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("生产建议查询")]
    public class ProductAdviceCriteria : Criteria
    {
        /// <summary>
        /// Same double type as ProductAdvice.ReportId, the column ProductAdviceConfig indexes.
        /// </summary>
        [Label("报告ID（不显示）")]
        public static readonly Property<double> ReportIdProperty = P<ProductAdviceCriteria>.Register(e => e.ReportId);

        /// <summary>
        /// Named SaleOrderCode here, while the entity field it sits beside is
        /// ProductAdvice.SaleOrder.
        /// </summary>
        [Label("销售订单编号")]
        public static readonly Property<string> SaleOrderCodeProperty = P<ProductAdviceCriteria>.Register(e => e.SaleOrderCode);
        [Label("生产建议编号")]
        public static readonly Property<string> CodeProperty = P<ProductAdviceCriteria>.Register(e => e.Code);
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ProductAdviceCriteria>.Register(e => e.ItemCode);
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ProductAdviceCriteria>.Register(e => e.ItemName);
        [Label("物料基本类型")]
        public static readonly Property<ItemType?> ItemTypeProperty = P<ProductAdviceCriteria>.Register(e => e.ItemType);
        [Label("需求来源类型")]
        public static readonly Property<DemandSourceType?> DemandTypeProperty = P<ProductAdviceCriteria>.Register(e => e.DemandType);
        /// <summary>
        /// A DateRange over RequireDelivery, while the entity stores a single required DateTime;
        /// how the range bounds are applied is up to GetProductAdviceList.
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateRange> RequireDeliveryProperty = P<ProductAdviceCriteria>.Register(e => e.RequireDelivery);

        public double ReportId
        {
            get => GetProperty(ReportIdProperty);
            set => SetProperty(ReportIdProperty, value);
        }

        public String SaleOrderCode
        {
            get => GetProperty(SaleOrderCodeProperty);
            set => SetProperty(SaleOrderCodeProperty, value);
        }
        public String Code
        {
            get => GetProperty(CodeProperty);
            set => SetProperty(CodeProperty, value);
        }
        public string ItemCode
        {
            get => GetProperty(ItemCodeProperty);
            set => SetProperty(ItemCodeProperty, value);
        }
        public string ItemName
        {
            get => GetProperty(ItemNameProperty);
            set => SetProperty(ItemNameProperty, value);
        }
        public ItemType? ItemType
        {
            get => GetProperty(ItemTypeProperty);
            set => SetProperty(ItemTypeProperty, value);
        }
        public DemandSourceType? DemandType
        {
            get => GetProperty(DemandTypeProperty);
            set => SetProperty(DemandTypeProperty, value);
        }
        public DateRange RequireDelivery
        {
            get => GetProperty(RequireDeliveryProperty);
            set => SetProperty(RequireDeliveryProperty, value);
        }
        /// <summary>
        /// Resolves ProductAdviceService on each call and passes this criteria object as is; any
        /// filtering, ordering or paging happens in that service.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ProductAdviceService>().GetProductAdviceList(this);
        }
    }
}
