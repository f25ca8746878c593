/*
 * Holds the filters for listing the purchase order lines from which an ASN arrival plan is
 * created: order number, material code, material name and a creation date range. Each filter is a
 * registered managed property. Fetch hands the whole criteria object to ArrivalPlanController, and
 * the list that controller returns is the result.
 */
using System;
using CYVIVO.Common;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt.ArrivalPlans
{
    /// <summary>
    /// 创建采购ASN单的列表查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("创建ASN单查询")]
    public class CreateArrivalPlanPoDtlCriteria : Criteria
    {
        /// <summary>
        /// 采购订单号
        /// </summary>
        [Label("采购订单号")]
        public static readonly Property<string> PoNoProperty = P<CreateArrivalPlanPoDtlCriteria>.Register(e => e.PoNo);
        public string PoNo
        {
            get { return GetProperty(PoNoProperty); }
            set { SetProperty(PoNoProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<CreateArrivalPlanPoDtlCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<CreateArrivalPlanPoDtlCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<CreateArrivalPlanPoDtlCriteria>.Register(e => e.CreateDate);
        /// <summary>
        /// A DateRange value rather than a single date, so a search covers a span of creation
        /// times.
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// Resolves the controller from the application service container on each call and passes
        /// in this instance. The controller then reads the current PoNo, ItemCode, ItemName and
        /// CreateDate values. No filtering happens in this method itself.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ArrivalPlanController>().GetCreateArrivalPlanPoDtlModels(this);
        }
    }
}
