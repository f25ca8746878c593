/*
 * Defines a read-only view for choosing item serial rows to repack, plus the criteria object that
 * filters it. The config maps the view onto a query that starts from ShippingOrderSn and
 * left-joins the shipping order, its detail, the notice plan, the item, the packing label and the
 * assignment. It keeps only rows that are neither shipped nor delivery-packed, whose detail has
 * picked more than it has shipped, and whose order is a 销售出库 order in state 已生成, 已审核 or 配货中. The
 * criteria holds the filter values and, when fetched, passes itself to RePackingListController,
 * which builds the returned list.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

using CYVIVO;
using CYVIVO.CSM;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.ManagedProperty;
using CYVIVO.WMS.Common;
using CYVIVO.Packages;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Items;
using CYVIVO.LES;
using CYVIVO.MES;
using CYVIVO.Rbac;
using CYVIVO.Warehouses;
using CYVIVO.Inventory;
using CYVIVO.Common;
using CYVIVO.Resources;
using CYVIVO.ShipPlan;
using CYVIVO.Core.Enums;
using OrderState = CYVIVO.WMS.Shipment.ShippingOrderState;

namespace CYVIVO.WMS.Shipment.Packings.ViewModels
{
    /// <summary>
    /// Supplies the view's metadata: every view column is mapped from the anonymous projection
    /// below, so adding or renaming a column means changing the Select here.
    /// </summary>
    internal class SelectReItemListViewModelConfig : EntityConfig<SelectReItemListViewModel>
	{
		/// <summary>
		/// Runs when the entity metadata is configured, binding the view to a query rather than to
		/// a table.
		/// </summary>
		protected override void ConfigMeta()
		{
MetaExtension.MapAllProperties(MetaExtension.MapView(Meta, () => DB.Query<ShippingOrderSn>().LeftJoin<ShippingOrder>((a, b) => a.ShippingOrderId == b.Id).LeftJoin<ShippingOrderDetail>((c, d) => c.ShippingOrderDetailId == d.Id).LeftJoin<ShippingOrderDetail, ShippingNoticePlan>((dtl, plan) => dtl.ShippingNoticePlanId == plan.Id).LeftJoin<Item>((e, f) => e.ItemId == f.Id).LeftJoin<PackingLabel>((g, h) => g.SN == h.No).LeftJoin<ShippingOrderAssign>((k, l) => k.AssignId == l.AssignId && k.ShippingOrderId == l.ShippingOrderId).Where<ShippingOrderDetail, ShippingOrder>((p, d, so) => p.IsShipment != true && p.IsDeliveryPacking != true && d.PickingQty > d.ShippingQty && so.OrderType == OrderType.销售出库 && (so.OrderState == OrderState.已生成 || so.OrderState == OrderState.已审核 || so.OrderState == OrderState.配货中)).Select<ShippingOrder, ShippingOrderDetail, ShippingNoticePlan, Item, PackingLabel, ShippingOrderAssign>((sn, so, dtl, plan, i, p, ass) => new
			{
				Id = sn.Id,
				Shipping_Order_Sn_Id = sn.Id,
				Shipping_Order_No = so.No,
				Require_Date = plan.DeliveryDate,
				Line_No = dtl.LineNo,
				Item_Id = i.Id,
				Item_Code = i.Code,
				Item_Name = i.Name,
				Specification_Model = i.SpecificationModel,
				Out_Box_Label_No = p.PackageNo,
				Label_No = sn.SN,
				Qty = sn.Qty,
				Weight = sn.Qty * i.Weight,
				Shipping_Order_Id = so.Id,
				Customer_Id = so.CustomerId,
				Assign_Id = ass.Id,
				Assign_No = ass.AssignId,
				Product_Type = dtl.ProductType,
				F_Evtatro_Sfhd = i.FEvtatroSfhd,
				Saleout_Order_No = dtl.SaleOrderNo
			}).ToQuery()));
		}
	}
    /// <summary>
    /// Query object bound by the selection screen; its properties only carry filter values and
    /// context ids to the controller.
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("物料清单选择视图查询实体")]
    public class SelectReItemListViewModelCriteria : Criteria
    {
        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<SelectReItemListViewModelCriteria>.RegisterRefId<double>(e => e.CustomerId);
        /// <summary>
        /// The Customer reference is registered on top of CustomerIdProperty, so setting either
        /// Customer or CustomerId changes the same stored reference id.
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<SelectReItemListViewModelCriteria>.RegisterRef<Customer>(e => e.Customer, CustomerIdProperty);
        
        /// <summary>
        /// 客户
        /// </summary>
        public double? CustomerId
        {
            get
            {
                // Cast to a nullable double so that a criteria with no customer chosen reads as
                // null rather than as a number.
                return (double?)GetRefId(CustomerIdProperty);
            }
            set
            {
                // Writing a new id goes through the reference mechanism shared with Customer, so
                // the two properties stay consistent.
                SetRefId(CustomerIdProperty, value);
            }
        }
        
        /// <summary>
        /// 客户
        /// </summary>
        public Customer Customer
        {
            get
            {
                // Resolves the Customer entity from the reference id held in CustomerIdProperty.
                return GetRefEntity<Customer>(CustomerProperty);
            }
            set
            {
                SetRefEntity(CustomerProperty, value);
            }
        }
        
        /// <summary>
        /// 销售出库单
        /// </summary>
        [Label("销售出库单")]
        public static readonly Property<string> ShippingOrderNoProperty = P<SelectReItemListViewModelCriteria>.Register<string>(e => e.ShippingOrderNo);
        /// <summary>
        /// 销售出库单
        /// </summary>
        public string ShippingOrderNo
        {
            get
            {
                return GetProperty(ShippingOrderNoProperty);
            }
            set
            {
                SetProperty(ShippingOrderNoProperty, value);
            }
        }
        
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SelectReItemListViewModelCriteria>.Register<string>(e => e.ItemCode);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get
            {
                return GetProperty(ItemCodeProperty);
            }
            set
            {
                SetProperty(ItemCodeProperty, value);
            }
        }
        
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SelectReItemListViewModelCriteria>.Register<string>(e => e.ItemName);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get
            {
                return GetProperty(ItemNameProperty);
            }
            set
            {
                SetProperty(ItemNameProperty, value);
            }
        }
        
        /// <summary>
        /// 外箱标签号
        /// </summary>
        [Label("外箱标签号")]
        public static readonly Property<string> OutBoxLabelNoProperty = P<SelectReItemListViewModelCriteria>.Register<string>(e => e.OutBoxLabelNo);
        /// <summary>
        /// 外箱标签号
        /// </summary>
        public string OutBoxLabelNo
        {
            get
            {
                return GetProperty(OutBoxLabelNoProperty);
            }
            set
            {
                SetProperty(OutBoxLabelNoProperty, value);
            }
        }
        
        /// <summary>
        /// 物料标签号
        /// </summary>
        [Label("物料标签号")]
        public static readonly Property<string> LabelNoProperty = P<SelectReItemListViewModelCriteria>.Register<string>(e => e.LabelNo);
        /// <summary>
        /// 物料标签号
        /// </summary>
        public string LabelNo
        {
            get
            {
                return GetProperty(LabelNoProperty);
            }
            set
            {
                SetProperty(LabelNoProperty, value);
            }
        }
        
        /// <summary>
        /// 分配明细Id
        /// </summary>
        [Label("分配明细Id")]
        public static readonly Property<string> AssignIdsProperty = P<SelectReItemListViewModelCriteria>.Register<string>(e => e.AssignIds);
        /// <summary>
        /// 分配明细Id
        /// </summary>
        public string AssignIds
        {
            get
            {
                // Kept as a single string rather than a list of numbers; whatever format it holds
                // is interpreted by the controller.
                return GetProperty(AssignIdsProperty);
            }
            set
            {
                SetProperty(AssignIdsProperty, value);
            }
        }
        
        /// <summary>
        /// 当前装箱明细Id
        /// </summary>
        [Label("当前装箱明细Id")]
        public static readonly Property<double> BoxIdProperty = P<SelectReItemListViewModelCriteria>.Register<double>(e => e.BoxId);
        /// <summary>
        /// 当前装箱明细Id
        /// </summary>
        public double BoxId
        {
            get
            {
                // Unlike CustomerId, this id is a non-nullable double.
                return GetProperty(BoxIdProperty);
            }
            set
            {
                SetProperty(BoxIdProperty, value);
            }
        }
        
        /// <summary>
        /// 当前单据Id
        /// </summary>
        [Label("当前单据Id")]
        public static readonly Property<double> BillIdProperty = P<SelectReItemListViewModelCriteria>.Register<double>(e => e.BillId);
        /// <summary>
        /// 当前单据Id
        /// </summary>
        public double BillId
        {
            get
            {
                // Also non-nullable; it travels with the criteria to the controller together with
                // BoxId.
                return GetProperty(BillIdProperty);
            }
            set
            {
                SetProperty(BillIdProperty, value);
            }
        }

        /// <summary>
        /// 实现GetList方法
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from the service container each time a fetch runs, not
            // cached on the criteria.
            var srv = AppRuntime.Service.Resolve<RePackingListController>();
            // The whole criteria is passed, so none of the filter fields are applied here; they
            // reach the query only through this controller call, and its list is returned
            // unchanged.
            return srv.GetSelectReItemListViewModel(this);
        }
    }
}
