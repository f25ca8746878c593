/*
 * Describes a query over the detail rows of finished-goods inspection bills, which can be narrowed
 * by check tag, item name, owning bill and result. Each filter is a registered managed property
 * rather than a plain field, so the domain framework can read and track it. Running the query does
 * no filtering here: Fetch hands the whole criteria object and its paging info to the bill
 * controller, which builds and returns the entity list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.QMS.Common;
using CYVIVO.Defects.InspectionItems;
using CYVIVO.Common;
using CYVIVO.Services;

namespace CYVIVO.OQC.ShippingInspBills
{
	/// <summary>
	/// 成品检验项目查询
	/// </summary>
	[Serializable]
	[QueryEntity]
	[Label("成品检验项目查询实体")]
	public class ShippingInspBillDetailCriteria : CYVIVO.Domain.Criteria
	{
		/// <summary>
		/// 检验标识
		/// </summary>
		[Label("检验标识")]
		public static readonly CYVIVO.Domain.Property<CYVIVO.Defects.InspectionItems.CheckTag?> CheckTagProperty = CYVIVO.Domain.P<ShippingInspBillDetailCriteria>.Register(e => e.CheckTag);
		public CYVIVO.Defects.InspectionItems.CheckTag? CheckTag
		{
			get { return GetProperty(CheckTagProperty); }
			set { SetProperty(CheckTagProperty, value); }
		}

		/// <summary>
		/// 检验项目
		/// </summary>
		[Label("检验项目")]
		public static readonly CYVIVO.Domain.Property<string> InspectItemNameProperty = CYVIVO.Domain.P<ShippingInspBillDetailCriteria>.Register(e => e.InspectItemName);
		public string InspectItemName
		{
			get { return GetProperty(InspectItemNameProperty); }
			set { SetProperty(InspectItemNameProperty, value); }
		}

		/// <summary>
		/// 检验单Id
		/// </summary>
		[Label("成品检验单")]
		public static readonly CYVIVO.Domain.IRefIdProperty ShippingInspBillIdProperty = CYVIVO.Domain.P<ShippingInspBillDetailCriteria>.RegisterRefId(e => e.ShippingInspBillId, ReferenceType.Strong);

		public double? ShippingInspBillId
		{
			get { return GetRefNullableId(ShippingInspBillIdProperty); }
			set { SetRefNullableId(ShippingInspBillIdProperty, value); }
		}

		/// <summary>
		/// Registered against ShippingInspBillIdProperty, so the entity and its id are read and set
		/// as one reference.
		/// </summary>
		public static readonly CYVIVO.Domain.RefEntityProperty<ShippingInspBill> ShippingInspBillProperty = CYVIVO.Domain.P<ShippingInspBillDetailCriteria>.RegisterRef(e => e.ShippingInspBill, ShippingInspBillIdProperty);

		public ShippingInspBill ShippingInspBill
		{
			get { return GetRefEntity(ShippingInspBillProperty); }
			set { SetRefEntity(ShippingInspBillProperty, value); }
		}

		/// <summary>
		/// 检验结果
		/// </summary>
		[Label("检验结果")]
		public static readonly CYVIVO.Domain.Property<CYVIVO.Common.InspectionResult?> InspectionResultProperty = CYVIVO.Domain.P<ShippingInspBillDetailCriteria>.Register(e => e.InspectionResult);
		public CYVIVO.Common.InspectionResult? InspectionResult
		{
			get { return GetProperty(InspectionResultProperty); }
			set { SetProperty(InspectionResultProperty, value); }
		}

		/// <summary>
		/// 计算查询结果
		/// </summary>
		/// <returns></returns>
		protected override EntityList Fetch()
		{
			// The controller is looked up from the service container on every fetch instead of
			// being held by the criteria.
			var ctrl = AppRuntime.Service.Resolve<ShippingInspBillController>();
			// Passing this object lets the controller read every filter above, and PagingInfo
			// limits which page of details it returns.
			return ctrl.GetShippingInspDetails(this, PagingInfo);
		}
	}
}
