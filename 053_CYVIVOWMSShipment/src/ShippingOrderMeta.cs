/*
 * Defines the shipping order root entity with three child lists (details, order assignments and
 * serial numbers) and a set of read-only R_ properties that turn related entities, user ids and
 * dates into strings for document printing. The class attributes attach the numbering, department
 * and cancellation configs, name a criteria type for condition queries and show an order by its
 * No. ShippingOrderConfig maps the entity to the SHIPPING_ORDER table, widens several text
 * columns, leaves HasDetail unmapped, indexes TransportNo and RequireNo, and enables phantoms.
 * Most values the R_ properties read, such as Customer, CreateBy or OrderState, are inherited
 * members, since none of them is declared here.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.MetaModel;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Common;
using CYVIVO.Core.Common;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Shipment.Configs;
using CYVIVO.WMS.Configs;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// Shipping order entity; Reversed is true only when OrderState is ShippingOrderState.Cancel,
	/// so no other state counts as reversed.
	/// </summary>
	[Serializable]
	[RootEntity]
	[EntityWithConfig(typeof(ShippingOrderNoConfig))]
    [EntityWithConfig(typeof(DepartmentConfig))]
    [EntityWithConfig(typeof(CancelShippingConfig))]
    [ConditionQueryType(typeof(ShippingOrderCriteria))]
    [DisplayMember("No")]
    [Label("发运单")]
	public class ShippingOrder : ShippingOrderBase
	{
		/// <summary>已冲销（取消）</summary>
		public bool Reversed => OrderState == ShippingOrderState.Cancel;

		#region ShippingOrderDetailList
          /// <summary>
		///  明细 
		///</summary>
		[Label("明细")]
		public readonly static ListProperty<EntityList<ShippingOrderDetail>> ShippingOrderDetailListProperty =
		    P<ShippingOrder>.RegisterList(e => e.ShippingOrderDetailList);
        public EntityList<ShippingOrderDetail> ShippingOrderDetailList
		{
		    // Reads the detail list through GetLazyList with its registered ListProperty; the
		    // assignment and SN lists below use the same pattern with their own properties.
		    get { return GetLazyList(ShippingOrderDetailListProperty); }
        }
        #endregion

		#region ShippingOrderAssignList
          /// <summary>
		///  订单分配 
		///</summary>
		[Label("订单分配")]
		public readonly static ListProperty<EntityList<ShippingOrderAssign>> ShippingOrderAssignListProperty =
		    P<ShippingOrder>.RegisterList(e => e.ShippingOrderAssignList);
        public EntityList<ShippingOrderAssign> ShippingOrderAssignList
		{
		    get { return GetLazyList(ShippingOrderAssignListProperty); }
        }
        #endregion

		#region ShippingOrderSnList
          /// <summary>
		///  序列号 
		///</summary>
		[Label("序列号")]
		public readonly static ListProperty<EntityList<ShippingOrderSn>> ShippingOrderSnListProperty =
		    P<ShippingOrder>.RegisterList(e => e.ShippingOrderSnList);
        public EntityList<ShippingOrderSn> ShippingOrderSnList
		{
		    get { return GetLazyList(ShippingOrderSnListProperty); }
        }
        #endregion

        #region 打印字段
        // 单据打印的字段（R_ 前缀），取值与打印转换一致
        private CYVIVO.Resources.Employees.Employee GetEmployee(double id) => RF.GetById<CYVIVO.Resources.Employees.Employee>(id);
        /// <summary>
        /// Each navigation-based print field uses ?. so it yields null when the related entity is
        /// not set, instead of throwing.
        /// </summary>
        public string R_TransactionName => this.Transaction?.Name;
        public string R_ShippingWareHouseName => this.ShippingWareHouse?.Name;
        public string R_CustomerName => this.Customer?.Name;
        public string R_SupplierName => this.Supplier?.Name;
        public string R_EnterpriseName => this.Enterprise?.Name;
        /// <summary>
        /// Reads the table name from the repository's entity metadata on every access rather than
        /// hard-coding it, so it follows whatever MapTable sets in ShippingOrderConfig.
        /// </summary>
        public string R_TableName => RepositoryFactory.Find<ShippingOrder>().EntityMeta.TableMeta.TableName;
        /// <summary>
        /// These two print the raw numeric user ids as strings; the Code and Name variants below
        /// resolve the employee instead.
        /// </summary>
        public string R_CreateBy => this.CreateBy.ToString();
        public string R_UpdateBy => this.UpdateBy.ToString();
        /// <summary>
        /// Each of these four properties calls GetEmployee on its own, so printing both code and
        /// name for the creator makes two separate lookups; a missing employee gives null.
        /// </summary>
        public string R_CreateByCode => GetEmployee(this.CreateBy)?.Code;
        public string R_CreateByName => GetEmployee(this.CreateBy)?.Name;
        public string R_UpdateByCode => GetEmployee(this.UpdateBy)?.Code;
        public string R_UpdateByName => GetEmployee(this.UpdateBy)?.Name;
        /// <summary>
        /// Both dates use the fixed 24-hour pattern year/month/day hour:minute:second with slashes.
        /// </summary>
        public string R_CreateDate => this.CreateDate.ToString("yyyy/MM/dd HH:mm:ss");
        public string R_UpdateDate => this.UpdateDate.ToString("yyyy/MM/dd HH:mm:ss");
        public string R_PickerCode => this.Picker?.Code;
        public string R_PickerName => this.Picker?.Name;
        public string R_ProSpecificationModel => this.ItemSpecificationModel;
        public string R_WorkOrderNo => this.WorkOrderNo;
        /// <summary>
        /// The work order line number printed here comes from ErpLineNo.
        /// </summary>
        public string R_WorkOrderLineNo => this.ErpLineNo;
        /// <summary>
        /// The planned begin date is printed only when WorkOrderId has a value; without a work
        /// order the field is null even though PlanBeginDate still holds a value.
        /// </summary>
        public string R_PlanBeginDate => this.WorkOrderId.HasValue ? this.PlanBeginDate.ToString("yyyy/MM/dd HH:mm:ss") : null;
        public string R_SaleOrderNo => this.SaleOrderNo;
        #endregion


    }



    #region 关联数据层映射
    internal class ShippingOrderConfig : EntityConfig<ShippingOrder>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property first; the lines after it only adjust column
            // lengths or exclude properties.
            Meta.MapTable("SHIPPING_ORDER").MapAllProperties();
            Meta.Property(p => p.Address).ColumnMeta.HasLength(4000);
            Meta.Property(p => p.Address).ColumnMeta.HasLength(4000);
            Meta.Property(p => p.CancelReason).ColumnMeta.HasLength(4000);
            Meta.Property(p => p.TransportCompany).ColumnMeta.HasLength(480);
            Meta.Property(p => p.Remark).ColumnMeta.HasLength(4000);
            // HasDetail gets no column, so its value is not stored in SHIPPING_ORDER.
            Meta.Property(p => p.HasDetail).DontMapColumn();
                //索引
            Meta.MapColumn(p => p.TransportNo).HasIndex(IndexTypeMeta.Performance);
            Meta.MapColumn(p => p.RequireNo).HasIndex(IndexTypeMeta.Performance);

            Meta.EnablePhantoms();
        }
    }
    #endregion
}
