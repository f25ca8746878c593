/*
 * Defines the header of a fitting repair bill as a root entity. Each field is a static registered
 * property, read and written through the base class's GetProperty/SetProperty, GetRefId/SetRefId
 * and GetRefEntity/SetRefEntity calls. Supplier, applicant and applying department are each stored
 * as a double id, with a reference property registered on top of that id, so the id and the entity
 * are two views of one link. Detail rows and sequence rows hang off the header as lazily obtained
 * child lists. Names and codes for display are view properties drawn through the references. The
 * class attributes tie the entity to FittingRepairCriteria for condition queries and to
 * FittingRepairNoConfig.
 */
using System;

using Newtonsoft.Json.Linq;
using CYVIVO;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.EMS.Fittings.Configs;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.Enterprises;

namespace CYVIVO.EMS.Fittings.Repairs
{
	/// <summary>
	/// 配件返修单单头。
	/// </summary>
	[Serializable]
	[CYVIVO.ObjectModel.Label("配件返修单")]
	[RootEntity]
	[ConditionQueryType(typeof(CYVIVO.EMS.Fittings.Repairs.FittingRepairCriteria))]
	[EntityWithConfig(typeof(CYVIVO.EMS.Fittings.Configs.FittingRepairNoConfig))]
	public class FittingRepair : DataEntity
	{
		#region 属性定义
		
		/// <summary>
		/// 单据号
		/// </summary>
		[Label("单据号")]
		[Required]
		[NotDuplicate]
        [MaxLength(40)]
		public static readonly Property<string> NoProperty = P<FittingRepair>.Register(e => e.No);
		/// <summary>
		/// The attributes on NoProperty make the bill number required, forbid it from duplicating
		/// another bill's number and cap it at 40 characters; the accessors only pass through to
		/// that registered property.
		/// </summary>
		public string No
		{
			get { return GetProperty(NoProperty); }
			set { SetProperty(NoProperty, value); }
		}
		
		/// <summary>
		/// 返修收货单号
		/// </summary>
		[Label("返修收货单号")]
		public static readonly Property<string> DeliveryNoProperty = P<FittingRepair>.Register(e => e.DeliveryNo);
		public string DeliveryNo
		{
			get { return GetProperty(DeliveryNoProperty); }
			set { SetProperty(DeliveryNoProperty, value); }
		}
		
		/// <summary>
		/// 用途
		/// </summary>
		[Label("用途")]
		public static readonly Property<string> UseProperty = P<FittingRepair>.Register(e => e.Use);
		public string Use
		{
			get { return GetProperty(UseProperty); }
			set { SetProperty(UseProperty, value); }
		}
		
		/// <summary>
		/// 单据状态
		/// </summary>
		[Label("单据状态")]
		public static readonly Property<BillState> BillStateProperty = P<FittingRepair>.Register(e => e.BillState);
		public BillState BillState
		{
			get { return GetProperty(BillStateProperty); }
			set { SetProperty(BillStateProperty, value); }
		}
		
		/// <summary>
		/// 返修供应商标识
		/// <summary>
		[Label("返修供应商")]
		public static readonly IRefIdProperty SupplierIdProperty = P<FittingRepair>.RegisterRefId<double>(e => e.SupplierId, ReferenceType.Normal);

        /// <summary>
        /// 返修供应商
        /// <summary>
        public static readonly RefEntityProperty<Supplier> SupplierProperty = P<FittingRepair>.RegisterRef<Supplier>(e => e.Supplier, SupplierIdProperty);
		/// <summary>
		/// SupplierId and Supplier share SupplierIdProperty, because SupplierProperty is registered
		/// on top of it; the getter casts the stored id to double, matching the
		/// RegisterRefId&lt;double&gt; call.
		/// </summary>
		public double SupplierId
		{
			get { return (double)GetRefId(SupplierIdProperty); }
			set { SetRefId(SupplierIdProperty, value); }
		}
		
		public Supplier Supplier
		{
			get { return GetRefEntity(SupplierProperty); }
			set { SetRefEntity(SupplierProperty, value); }
		}
		
		/// <summary>
		/// 返修申请人标识
		/// <summary>
		[Label("返修申请人")]
		public static readonly IRefIdProperty ApplyByIdProperty = P<FittingRepair>.RegisterRefId<double>(e => e.ApplyById, ReferenceType.Normal);

        /// <summary>
        /// 返修申请人
        /// <summary>
        public static readonly RefEntityProperty<Employee> ApplyByProperty = P<FittingRepair>.RegisterRef<Employee>(e => e.ApplyBy, ApplyByIdProperty);
		/// <summary>
		/// This uses the same id/entity pairing as the supplier: ApplyById and ApplyBy both go
		/// through ApplyByIdProperty, and ApplyByName is read through ApplyBy.
		/// </summary>
		public double ApplyById
		{
			get { return (double)GetRefId(ApplyByIdProperty); }
			set { SetRefId(ApplyByIdProperty, value); }
		}
		
		public Employee ApplyBy
		{
			get { return GetRefEntity(ApplyByProperty); }
			set { SetRefEntity(ApplyByProperty, value); }
		}
		
		/// <summary>
		/// 返修申请部门标识
		/// <summary>
		[Label("返修申请部门")]
		public static readonly IRefIdProperty ApplyDeptIdProperty = P<FittingRepair>.RegisterRefId<double>(e => e.ApplyDeptId, ReferenceType.Normal);

        /// <summary>
        /// 返修申请部门
        /// <summary>
        public static readonly RefEntityProperty<Enterprise> ApplyDeptProperty = P<FittingRepair>.RegisterRef<Enterprise>(e => e.ApplyDept, ApplyDeptIdProperty);
		/// <summary>
		/// ApplyDeptId and ApplyDept share ApplyDeptIdProperty in the same way, and ApplyDeptName
		/// reads Name through this reference.
		/// </summary>
		public double ApplyDeptId
		{
			get { return (double)GetRefId(ApplyDeptIdProperty); }
			set { SetRefId(ApplyDeptIdProperty, value); }
		}
		
		public Enterprise ApplyDept
		{
			get { return GetRefEntity(ApplyDeptProperty); }
			set { SetRefEntity(ApplyDeptProperty, value); }
		}
		
		/// <summary>
		/// 明细
		/// </summary>
		public static readonly ListProperty<EntityList<FittingRepairDetail>> DetailListProperty = P<FittingRepair>.RegisterList(e => e.DetailList);
		/// <summary>
		/// There is only a getter, and the list comes from GetLazyList, so callers add or remove
		/// FittingRepairDetail rows in place rather than assigning a new list.
		/// </summary>
		public EntityList<FittingRepairDetail> DetailList
		{
			get { return GetLazyList(DetailListProperty); }
		}

		/// <summary>
		/// 序列表
		/// </summary>
		public static readonly ListProperty<EntityList<FittingRepairSeq>> SeqListProperty = P<FittingRepair>.RegisterList(e => e.SeqList);
		/// <summary>
		/// This list is held the same way as DetailList, but it carries FittingRepairSeq rows.
		/// </summary>
		public EntityList<FittingRepairSeq> SeqList
		{
			get { return GetLazyList(SeqListProperty); }
		}
		
		/// <summary>
		/// 返修申请人名称
		/// </summary>
		[Label("返修申请人")]
		public static readonly Property<string> ApplyByNameProperty = P<FittingRepair>.RegisterView(e => e.ApplyByName, p => p.ApplyBy.Name);
		/// <summary>
		/// The view property is registered with p =&gt; p.ApplyBy.Name, so its value follows the
		/// Name of the referenced employee; ApplyDeptName below does the same through ApplyDept.
		/// </summary>
		public string ApplyByName
		{
			get { return GetProperty(ApplyByNameProperty); }
			set { SetProperty(ApplyByNameProperty, value); }
		}
		
		/// <summary>
		/// 返修申请部门名称
		/// </summary>
		[Label("返修申请部门")]
		public static readonly Property<string> ApplyDeptNameProperty = P<FittingRepair>.RegisterView(e => e.ApplyDeptName, p => p.ApplyDept.Name);
		public string ApplyDeptName
		{
			get { return GetProperty(ApplyDeptNameProperty); }
			set { SetProperty(ApplyDeptNameProperty, value); }
		}
		
		/// <summary>
		/// 返修供应商编码
		/// </summary>
		[Label("返修供应商编码")]
		public static readonly Property<string> SupplierCodeProperty = P<FittingRepair>.RegisterView(e => e.SupplierCode, p => p.Supplier.Code);
		/// <summary>
		/// SupplierCode and SupplierName are view properties over Supplier.Code and Supplier.Name,
		/// so they follow whichever supplier SupplierId points at.
		/// </summary>
		public string SupplierCode
		{
			get { return GetProperty(SupplierCodeProperty); }
			set { SetProperty(SupplierCodeProperty, value); }
		}
		
		/// <summary>
		/// 返修供应商名称
		/// </summary>
		[Label("返修供应商名称")]
		public static readonly Property<string> SupplierNameProperty = P<FittingRepair>.RegisterView(e => e.SupplierName, p => p.Supplier.Name);
		public string SupplierName
		{
			get { return GetProperty(SupplierNameProperty); }
			set { SetProperty(SupplierNameProperty, value); }
		}
		
		#endregion
	}
}
