/*
 * Holds the search inputs for arrival plans: plan number, purchase order number, supplier code,
 * car number, item code and a creation date range. Each input is a registered managed property
 * that is read and written through GetProperty and SetProperty rather than a backing field. When
 * the criteria is fetched, it resolves ArrivalPlanController from the runtime service container
 * and passes itself whole to GetArrivalPlan. An input added here therefore reaches the controller
 * only if GetArrivalPlan reads it.
 */
namespace CYVIVO.WMS.Receipt.ArrivalPlans
{
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using System;
    using System.ComponentModel.DataAnnotations;
    using CYVIVO.ObjectModel;
    using CYVIVO.MetaModel;
    using CYVIVO.Core;
    using CYVIVO.Services;

    /// <summary>
    /// 到货计划查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("到货计划查询实体")]
    public class ArrivalPlanCriteria : Criteria
    {












        #region '属性'

        /// <summary>
        /// 到货单号
        /// </summary>
		[Label("到货单号")]
		public static readonly Property<string> ArrivalPlanNoProperty = P<ArrivalPlanCriteria>.Register(e => e.ArrivalPlanNo);
		public string ArrivalPlanNo
		{
		    get { return GetProperty(ArrivalPlanNoProperty); }
		    set { this.SetProperty(ArrivalPlanNoProperty, value); }
		}

        /// <summary>
        /// 采购单号
        /// </summary>
		[Label("采购单号")]
		public static readonly Property<string> PurchaseOrderNoProperty = P<ArrivalPlanCriteria>.Register(e => e.PurchaseOrderNo);
		public string PurchaseOrderNo
		{
		    get { return GetProperty(PurchaseOrderNoProperty); }
		    set { this.SetProperty(PurchaseOrderNoProperty, value); }
		}

        /// <summary>
        /// 供应商编码
        /// </summary>
		[Label("供应商编码")]
		public static readonly Property<string> SupplierCodeProperty = P<ArrivalPlanCriteria>.Register(e => e.SupplierCode);
		public string SupplierCode
		{
		    get { return GetProperty(SupplierCodeProperty); }
		    set { this.SetProperty(SupplierCodeProperty, value); }
		}

        /// <summary>
        /// 车牌号
        /// </summary>
		[Label("车牌号")]
		public static readonly Property<string> CarNumberProperty = P<ArrivalPlanCriteria>.Register(e => e.CarNumber);
		public string CarNumber
		{
		    get { return GetProperty(CarNumberProperty); }
		    set { this.SetProperty(CarNumberProperty, value); }
		}

        /// <summary>
        /// 物料编码
        /// </summary>
		[Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<ArrivalPlanCriteria>.Register(e => e.ItemCode);
		public string ItemCode
		{
		    get { return GetProperty(ItemCodeProperty); }
		    set { this.SetProperty(ItemCodeProperty, value); }
		}

        /// <summary>
        /// 创建时间
        /// </summary>
		[Label("创建时间")]
		public static readonly Property<DateRange> CreateDateProperty = P<ArrivalPlanCriteria>.Register(e => e.CreateDate);
		/// <summary>
		/// CreateDate is a DateRange rather than a single DateTime, so this one input carries both
		/// ends of the creation-time window to the controller.
		/// </summary>
		public DateRange CreateDate
		{
		    get { return GetProperty(CreateDateProperty); }
		    set { this.SetProperty(CreateDateProperty, value); }
		}

        #endregion

        /// <summary>
        /// Resolves the controller on every call instead of holding a reference, and returns
        /// whatever EntityList GetArrivalPlan produces for this criteria object.
        /// </summary>
        protected override CYVIVO.Domain.EntityList Fetch()
        {
            return CYVIVO.AppRuntime.Service.Resolve<ArrivalPlanController>().GetArrivalPlan(this);
        }
    }
}
