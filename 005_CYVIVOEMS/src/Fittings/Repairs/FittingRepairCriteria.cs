/*
 * Holds the filter fields for fitting repair bills and runs the query by handing itself to
 * FittingController.QueryKnifeRepair. The id filters, the reference filters and the bill state
 * filter are nullable, so each of them can be left empty. The applicant filter is plain text, and
 * the creation time filter is a DateRange. Fetch, which overrides the Criteria method, returns the
 * resulting EntityList.
 */
using System;
using System.Linq.Expressions;

using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Resources.Enterprises;
using CYVIVO.Resources.Employees;

namespace CYVIVO.EMS.Fittings.Repairs
{
	/// <summary>
	/// 配件返修单查询条件。
	/// </summary>
	[Serializable]
	[CYVIVO.ObjectModel.Label("配件返修单")]
	[QueryEntity]
	public class FittingRepairCriteria : Criteria
	{
		#region 属性定义
		
		/// <summary>
		/// KnifeRepair标识
		/// </summary>
		[Label("KnifeRepairId")]
		public static readonly Property<double?> KnifeRepairIdProperty = P<FittingRepairCriteria>.Register(e => e.fittingRepairId);
		/// <summary>
		/// The property is registered as KnifeRepairIdProperty but exposed as fittingRepairId; both
		/// names refer to the same nullable double filter.
		/// </summary>
		public double? fittingRepairId
		{
			get { return GetProperty(KnifeRepairIdProperty); }
			set { SetProperty(KnifeRepairIdProperty, value); }
		}
		
		/// <summary>
		/// 返修供应商标识
		/// <summary>
		[Label("返修供应商")]
		public static readonly IRefIdProperty SupplierIdProperty = P<FittingRepairCriteria>.RegisterRefId<double>(e => e.SupplierId, ReferenceType.Normal);

        /// <summary>
        /// 返修供应商
        /// <summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<FittingRepairCriteria>.RegisterRef<Supplier>(e => e.Supplier, SupplierIdProperty);
		/// <summary>
		/// The getter reads through GetRefNullableId and casts to double?, unlike the entity's
		/// plain double id, so the supplier filter can stay unset; Supplier shares this same id
		/// property.
		/// </summary>
		public double? SupplierId
		{
			get { return (double?)GetRefNullableId(SupplierIdProperty); }
			set { SetRefId(SupplierIdProperty, value); }
		}
		
		public Supplier Supplier
		{
			get { return GetRefEntity(SupplierProperty); }
			set { SetRefEntity(SupplierProperty, value); }
		}
		
		/// <summary>
		/// 返修申请部门标识
		/// <summary>
		[Label("返修申请部门")]
		public static readonly IRefIdProperty DeptIdProperty = P<FittingRepairCriteria>.RegisterRefId<double>(e => e.DeptId, ReferenceType.Normal);

        /// <summary>
        /// 返修申请部门
        /// <summary>
        public static readonly RefEntityProperty<Enterprise> DeptProperty = P<FittingRepairCriteria>.RegisterRef<Enterprise>(e => e.Dept, DeptIdProperty);
		/// <summary>
		/// This is the same nullable id/entity pairing as the supplier filter, here for the
		/// applying department.
		/// </summary>
		public double? DeptId
		{
			get { return (double?)GetRefNullableId(DeptIdProperty); }
			set { SetRefId(DeptIdProperty, value); }
		}
		
		public Enterprise Dept
		{
			get { return GetRefEntity(DeptProperty); }
			set { SetRefEntity(DeptProperty, value); }
		}

		/// <summary>
		/// 返修申请人
		/// </summary>
		[Label("返修申请人")]
		public static readonly Property<string> ApplyByProperty = P<FittingRepairCriteria>.Register(e => e.ApplyBy);
		/// <summary>
		/// This filters by a string, not by an employee id as the entity's ApplyById does.
		/// </summary>
		public string ApplyBy
		{
			get { return GetProperty(ApplyByProperty); }
			set { SetProperty(ApplyByProperty, value); }
		}

		/// <summary>
		/// 单据状态
		/// </summary>
		[Label("单据状态")]
		public static readonly Property<BillState?> BillStateProperty = P<FittingRepairCriteria>.Register(e => e.BillState);
		public BillState? BillState
		{
			get { return GetProperty(BillStateProperty); }
			set { SetProperty(BillStateProperty, value); }
		}

		/// <summary>
		/// 创建时间
		/// </summary>
		[Label("创建时间")]
		public static readonly Property<DateRange> CreateDateProperty = P<FittingRepairCriteria>.Register(e => e.CreateDate);
		public DateRange CreateDate
		{
			get { return GetProperty(CreateDateProperty); }
			set { SetProperty(CreateDateProperty, value); }
		}
		
		#endregion

		#region 数据访问

		protected override EntityList Fetch()
		{
			// Each call resolves the controller from AppRuntime.Service and passes this whole
			// criteria object, so every filter field set above reaches the query.
			return AppRuntime.Service.Resolve<FittingController>().QueryKnifeRepair(this);
		}

		#endregion		
	}
}
