using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.AppConfiguration;
using CYVIVO.AppContext;
using CYVIVO.CSM.Customers;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.EventBus;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.MaterialDistribution;
using CYVIVO.Inventory;
using CYVIVO.Resources;
using CYVIVO.ShipPlan.ShippingNoticePlans;
using CYVIVO.Design;
using CYVIVO.Design.FilePaths;
using CYVIVO.WMS.PO;
using CYVIVO.ShipPlan;
using CYVIVO.Core.ShippingOrders;
using CYVIVO.Core.Packing;

namespace CYVIVO.WMS.Shipment.Packings.ViewModels
{
    /// <summary>
    /// Maps SelectReItemListViewModel onto a read-only query view with one row per ShippingOrderSn
    /// label record, so Id and ShippingOrderSnId always carry the same value.
    /// </summary>
    internal class SelectReItemListViewModelConfig : EntityConfig<SelectReItemListViewModel>
    {
        protected override void ConfigMeta()
        {
            // All joins are left joins, so a label with no packing label, item or allocation still
            // appears, and the joined fields such as OutBoxLabelNo, AssignId or RequireDate come
            // back null.
            Meta.MapView(() =>
               DB.Query<ShippingOrderSn>()
            .LeftJoin<ShippingOrder>((a, b) => a.ShippingOrderId == b.Id)
            .LeftJoin<ShippingOrderDetail>((c, d) => c.ShippingOrderDetailId == d.Id)
            .LeftJoin<ShippingOrderDetail, ShippingNoticePlan>((dtl, plan) => dtl.ShippingNoticePlanId == plan.Id)
            .LeftJoin<Item>((e, f) => e.ItemId == f.Id)
            .LeftJoin<PackingLabel>((g, h) => g.SN == h.No)
            .LeftJoin<ShippingOrderAssign>((k, l) => k.AssignId == l.AssignId && k.ShippingOrderId == l.ShippingOrderId)
            .Where<ShippingOrderDetail, ShippingOrder>((p, d,so) =>
                p.IsShipment != true
                && p.IsDeliveryPacking != true
                && d.PickingQty > d.ShippingQty
                && so.OrderType == ShippingOrderType.MATERIALSALE
                && ((int)so.OrderState == (int)BillStatus.PICKING || (int)so.OrderState == (int)BillStatus.WAITING || (int)so.OrderState == (int)BillStatus.ANALYSIS)
                )
            .Select<ShippingOrder, ShippingOrderDetail, ShippingNoticePlan, Item, PackingLabel, ShippingOrderAssign>(
                (sn,so,dtl,plan,i,p,ass) => new
                {
                    Id = sn.Id,
                    ShippingOrderSnId = sn.Id,
                    ShippingOrderNo = so.No,
                    RequireDate = plan.DeliveryDate,
                    LineNo = dtl.LineNo,
                    ItemCode = i.Code,
                    ItemName = i.Name,
                    SpecificationModel = i.SpecificationModel,
                    OutBoxLabelNo = p.PackageNo,
                    LabelNo = sn.SN,
                    Qty = sn.Qty,
                    Weight = (decimal?)sn.Qty * i.Weight,//实物重量 
                    ShippingOrderId = so.Id,
                    CustomerId = so.CustomerId,
                    AssignId = ass.Id,
                    AssignNo = ass.AssignId,
                    ProductType = dtl.ProductType
                }

            )
                .ToQuery()).MapAllProperties();
        }
    }

    /// <summary>
    /// These are the filter criteria for the repack item picker. Fetch hands the whole object to
    /// RePackingListController, so any filtering by these fields happens there.
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("物料清单选择视图查询实体")]
    public class SelectReItemListViewModelCriteria : Criteria
    {
        /// <summary>
        /// CustomerId is nullable, so the customer filter can be left empty.
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<SelectReItemListViewModelCriteria>.RegisterRefId(e => e.CustomerId, ReferenceType.Normal);
        public double? CustomerId
        {
            get { return (double?)GetRefId(CustomerIdProperty); }
            set { SetRefId(CustomerIdProperty, value); }
        }

        public static readonly RefEntityProperty<Customer> CustomerProperty = P<SelectReItemListViewModelCriteria>.RegisterRef(e => e.Customer, CustomerIdProperty);
        /// <summary>
        /// 客户
        /// </summary>
        public Customer Customer
        {
            get { return GetRefEntity(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }

        [Label("销售出库单")]
        public static readonly Property<string> ShippingOrderNoProperty = P<SelectReItemListViewModelCriteria>.Register(e => e.ShippingOrderNo);
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
            set { SetProperty(ShippingOrderNoProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SelectReItemListViewModelCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SelectReItemListViewModelCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        [Label("外箱标签号")]
        public static readonly Property<string> OutBoxLabelNoProperty = P<SelectReItemListViewModelCriteria>.Register(e => e.OutBoxLabelNo);
        public string OutBoxLabelNo
        {
            get { return GetProperty(OutBoxLabelNoProperty); }
            set { SetProperty(OutBoxLabelNoProperty, value); }
        }

        [Label("物料标签号")]
        public static readonly Property<string> LabelNoProperty = P<SelectReItemListViewModelCriteria>.Register(e => e.LabelNo);
        public string LabelNo
        {
            get { return GetProperty(LabelNoProperty); }
            set { SetProperty(LabelNoProperty, value); }
        }

        /// <summary>
        /// AssignIds is a single string, not a list; its format is decided by the controller that
        /// reads it.
        /// </summary>
        [Label("分配明细Id")]
        public static readonly Property<string> AssignIdsProperty = P<SelectReItemListViewModelCriteria>.Register(e => e.AssignIds);
        public string AssignIds
        {
            get { return GetProperty(AssignIdsProperty); }
            set { SetProperty(AssignIdsProperty, value); }
        }

        /// <summary>
        /// BoxId and BillId are non-nullable doubles, so when they are not set they read as 0
        /// rather than null.
        /// </summary>
        [Label("当前装箱明细Id")]
        public static readonly Property<double> BoxIdProperty = P<SelectReItemListViewModelCriteria>.Register(e => e.BoxId);
        public double BoxId
        {
            get { return GetProperty(BoxIdProperty); }
            set { SetProperty(BoxIdProperty, value); }
        }

        [Label("当前单据Id")]
        public static readonly Property<double> BillIdProperty = P<SelectReItemListViewModelCriteria>.Register(e => e.BillId);
        public double BillId
        {
            get { return GetProperty(BillIdProperty); }
            set { SetProperty(BillIdProperty, value); }
        }

        /// <summary>
        /// The query is resolved through the application service container on each fetch instead of
        /// using the mapped view directly.
        /// </summary>
        protected override EntityList Fetch()
        {
            return ((IServiceResolver)AppRuntime.Service).Resolve<RePackingListController>().GetSelectReItemListViewModel(this);
        }
    }
}
