/*
 * Defines the row type of the item-list selection view. A row carries the shipping order id and
 * number, require date, line number, item id, code, name and specification, outer box and item
 * labels, quantity and weight, customer, assignment id and number, product type, a delivery-check
 * flag and the sales order number. Unlike the view models, it derives from DataEntity, as
 * SysUploadTmsLog does. Every registered value goes through GetProperty and SetProperty.
 * Expiration alone is a plain auto-property filled from outside; ComputeExpiration gives the value
 * it is meant to hold.
 */
using System;

using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.ShipPlan.DeliveryPlans;

namespace CYVIVO.WMS.Shipment.Packings.ViewModels
{
    /// <summary>
    /// 物料清单选择视图（映射见 SelectReItemListViewModelConfig）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("物料清单选择视图")]
    public class SelectReItemListViewModel : DataEntity
    {
        /// <summary>
        /// ShippingOrderSnId is a separate id from ShippingOrderId below. ComputeExpiration takes
        /// ShippingOrderId, together with ItemId, as its filter keys.
        /// </summary>
        [Label("发运单序列号Id")]
        public static readonly Property<double> ShippingOrderSnIdProperty = P<SelectReItemListViewModel>.Register(e => e.ShippingOrderSnId);
        public double ShippingOrderSnId
        {
            get { return GetProperty(ShippingOrderSnIdProperty); }
            set { SetProperty(ShippingOrderSnIdProperty, value); }
        }

        /// <summary>
        /// ShippingOrderNo is captioned as the sales outbound order, while SaleoutOrderNo further
        /// down is captioned as the sales order number. Go by the captions, not the member names,
        /// to tell them apart.
        /// </summary>
        [Label("销售出库单")]
        public static readonly Property<string> ShippingOrderNoProperty = P<SelectReItemListViewModel>.Register(e => e.ShippingOrderNo);
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
            set { SetProperty(ShippingOrderNoProperty, value); }
        }

        /// <summary>
        /// RequireDate is this row's own nullable date. Expiration is computed from the
        /// ShippingInCnDetail lines of the same order and item, so for lines due on day 5 and day 2
        /// it is day 2 whatever this row holds.
        /// </summary>
        [Label("需求日期")]
        public static readonly Property<DateTime?> RequireDateProperty = P<SelectReItemListViewModel>.Register(e => e.RequireDate);
        public DateTime? RequireDate
        {
            get { return GetProperty(RequireDateProperty); }
            set { SetProperty(RequireDateProperty, value); }
        }

        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<SelectReItemListViewModel>.Register(e => e.LineNo);
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// ItemId is a non-nullable double, the same type as the itemId argument of
        /// ComputeExpiration, which compares it with exact equality.
        /// </summary>
        [Label("物料Id")]
        public static readonly Property<double> ItemIdProperty = P<SelectReItemListViewModel>.Register(e => e.ItemId);
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SelectReItemListViewModel>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SelectReItemListViewModel>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<SelectReItemListViewModel>.Register(e => e.SpecificationModel);
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// OutBoxLabelNo holds the outer box label and LabelNo the item label. A row may carry
        /// both.
        /// </summary>
        [Label("外箱标签号")]
        public static readonly Property<string> OutBoxLabelNoProperty = P<SelectReItemListViewModel>.Register(e => e.OutBoxLabelNo);
        public string OutBoxLabelNo
        {
            get { return GetProperty(OutBoxLabelNoProperty); }
            set { SetProperty(OutBoxLabelNoProperty, value); }
        }

        [Label("物料标签号")]
        public static readonly Property<string> LabelNoProperty = P<SelectReItemListViewModel>.Register(e => e.LabelNo);
        public string LabelNo
        {
            get { return GetProperty(LabelNoProperty); }
            set { SetProperty(LabelNoProperty, value); }
        }

        /// <summary>
        /// Qty is non-nullable but Weight is nullable, so a row with no weight keeps null rather
        /// than zero.
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<SelectReItemListViewModel>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        [Label("重量")]
        public static readonly Property<decimal?> WeightProperty = P<SelectReItemListViewModel>.Register(e => e.Weight);
        public decimal? Weight
        {
            get { return GetProperty(WeightProperty); }
            set { SetProperty(WeightProperty, value); }
        }

        [Label("发运单Id")]
        public static readonly Property<double> ShippingOrderIdProperty = P<SelectReItemListViewModel>.Register(e => e.ShippingOrderId);
        public double ShippingOrderId
        {
            get { return GetProperty(ShippingOrderIdProperty); }
            set { SetProperty(ShippingOrderIdProperty, value); }
        }

        /// <summary>
        /// CustomerId and AssignId are nullable and AssignNo is a free string, so rows without a
        /// customer or an assignment can still be listed.
        /// </summary>
        [Label("客户Id")]
        public static readonly Property<double?> CustomerIdProperty = P<SelectReItemListViewModel>.Register(e => e.CustomerId);
        public double? CustomerId
        {
            get { return GetProperty(CustomerIdProperty); }
            set { SetProperty(CustomerIdProperty, value); }
        }

        [Label("分配明细Id")]
        public static readonly Property<double?> AssignIdProperty = P<SelectReItemListViewModel>.Register(e => e.AssignId);
        public double? AssignId
        {
            get { return GetProperty(AssignIdProperty); }
            set { SetProperty(AssignIdProperty, value); }
        }

        [Label("分配号")]
        public static readonly Property<string> AssignNoProperty = P<SelectReItemListViewModel>.Register(e => e.AssignNo);
        public string AssignNo
        {
            get { return GetProperty(AssignNoProperty); }
            set { SetProperty(AssignNoProperty, value); }
        }

        /// <summary>
        /// ProductType uses the same nullable ProductType enum as DeliveryReItemListViewModel.
        /// </summary>
        [Label("产品类型")]
        public static readonly Property<ProductType?> ProductTypeProperty = P<SelectReItemListViewModel>.Register(e => e.ProductType);
        public ProductType? ProductType
        {
            get { return GetProperty(ProductTypeProperty); }
            set { SetProperty(ProductTypeProperty, value); }
        }

        /// <summary>
        /// FEvtatroSfhd is a nullable bool, so it has three states: true, false, and null when not
        /// set.
        /// </summary>
        [Label("是否发货核对")]
        public static readonly Property<bool?> FEvtatroSfhdProperty = P<SelectReItemListViewModel>.Register(e => e.FEvtatroSfhd);
        public bool? FEvtatroSfhd
        {
            get { return GetProperty(FEvtatroSfhdProperty); }
            set { SetProperty(FEvtatroSfhdProperty, value); }
        }

        /// <summary>
        /// SaleoutOrderNo is kept as its own string, apart from ShippingOrderNo.
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<string> SaleoutOrderNoProperty = P<SelectReItemListViewModel>.Register(e => e.SaleoutOrderNo);
        public string SaleoutOrderNo
        {
            get { return GetProperty(SaleoutOrderNoProperty); }
            set { SetProperty(SaleoutOrderNoProperty, value); }
        }

        /// <summary>
        /// 时效（最早需求日期，由处理明细算出，不映射到列）
        /// </summary>
        public DateTime? Expiration { get; set; }
    }
}
