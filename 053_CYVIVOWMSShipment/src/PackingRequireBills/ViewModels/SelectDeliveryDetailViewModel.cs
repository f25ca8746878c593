/*
 * Supplies the query form and the result rows used to pick shipping order detail lines for an
 * international packing list. SelectDeliveryDetailCriteria collects optional filters: item code,
 * name and specification, order numbers, and customer. When fetched, it resolves
 * PackingRequireBillController and passes itself to GetSelectSoDetailViewModels, which builds the
 * list. SelectDeliveryDetailViewModel is the row type, linked to the criteria through
 * ConditionQueryType; each row carries one shipping order line's ids, numbers, item data, state
 * and ordered quantity. All values are managed properties read and written through GetProperty and
 * SetProperty.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.PackingRequireBills.ViewModels;
using CYVIVO.Services;

namespace CYVIVO.WMS.Shipment.PackingRequireBills.ViewModels
{
    /// <summary>
    /// 国际装箱单选中发运单明细查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("国际装箱单选择发运单明细查询实体")]
    public class SelectDeliveryDetailCriteria : Criteria
    {
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<SelectDeliveryDetailCriteria>.Register(e => e.ItemCode);
        /// <summary>
        /// The filter strings travel unchanged inside the criteria object. Whether null or empty
        /// means "no filter", and whether matching is exact or partial, is decided in
        /// GetSelectSoDetailViewModels, not here.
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
        public static readonly Property<string> ItemNameProperty =
            P<SelectDeliveryDetailCriteria>.Register(e => e.ItemName);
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
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty =
            P<SelectDeliveryDetailCriteria>.Register(e => e.SpecificationModel);
        public string SpecificationModel
        {
            get
            {
                return GetProperty(SpecificationModelProperty);
            }
            set
            {
                SetProperty(SpecificationModelProperty, value);
            }
        }

        /// <summary>
        /// 发运订单号
        /// </summary>
        [Label("发运订单号")]
        public static readonly Property<string> SoNoProperty =
            P<SelectDeliveryDetailCriteria>.Register(e => e.SoNo);
        /// <summary>
        /// SoNo and OrderNo appear on both the criteria and the row type with the same labels, so
        /// each filter lines up with a displayed column.
        /// </summary>
        public string SoNo
        {
            get
            {
                return GetProperty(SoNoProperty);
            }
            set
            {
                SetProperty(SoNoProperty, value);
            }
        }

        /// <summary>
        /// 相关单号
        /// </summary>
        [Label("相关单号")]
        public static readonly Property<string> OrderNoProperty =
            P<SelectDeliveryDetailCriteria>.Register(e => e.OrderNo);
        public string OrderNo
        {
            get
            {
                return GetProperty(OrderNoProperty);
            }
            set
            {
                SetProperty(OrderNoProperty, value);
            }
        }

        /// <summary>
        /// 客户ID
        /// </summary>
        [Label("客户ID")]
        public static readonly Property<Nullable<double>> CustomerIdProperty =
            P<SelectDeliveryDetailCriteria>.Register(e => e.CustomerId);
        /// <summary>
        /// Nullable, so a query can leave the customer out; when it is set, the double matches the
        /// id type used by the row ids.
        /// </summary>
        public Nullable<double> CustomerId
        {
            get
            {
                return GetProperty(CustomerIdProperty);
            }
            set
            {
                SetProperty(CustomerIdProperty, value);
            }
        }

        /// <summary>
        /// 客户简称
        /// </summary>
        [Label("客户简称")]
        public static readonly Property<String> CustomerShortNameProperty =
            P<SelectDeliveryDetailCriteria>.Register(e => e.CustomerShortName);
        /// <summary>
        /// Exists only on the criteria; the row type shows the customer as a single Customer string
        /// instead.
        /// </summary>
        public String CustomerShortName
        {
            get
            {
                return GetProperty(CustomerShortNameProperty);
            }
            set
            {
                SetProperty(CustomerShortNameProperty, value);
            }
        }

        /// <summary>
        /// Override of the base query hook. No filtering happens in this class; the whole criteria
        /// object, every filter included, is handed to the controller. A new filter property
        /// therefore also has to be read inside GetSelectSoDetailViewModels before it has any
        /// effect.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved on each call and never stored, so this [Serializable]
            // object keeps no controller reference.
            PackingRequireBillController packingRequireBillController = AppRuntime.Service.Resolve<PackingRequireBillController>();
            return packingRequireBillController.GetSelectSoDetailViewModels(this);
        }
    }

    /// <summary>
    /// 国际装箱单选中发运单明细视图
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(SelectDeliveryDetailCriteria))]
    [Label("国际装箱单选择发运单明细视图")]
    public class SelectDeliveryDetailViewModel : ViewModel
    {
        /// <summary>
        /// 发运单ID
        /// </summary>
        [Label("发运单ID")]
        public static readonly Property<Double> ShippingOrderIdProperty =
            P<SelectDeliveryDetailViewModel>.Register(e => e.ShippingOrderId);
        /// <summary>
        /// The shipping order header id. SoDetailId below identifies the line within that order,
        /// and together the pair identifies one row.
        /// </summary>
        public Double ShippingOrderId
        {
            get
            {
                return GetProperty(ShippingOrderIdProperty);
            }
            set
            {
                SetProperty(ShippingOrderIdProperty, value);
            }
        }

        /// <summary>
        /// 发运单号
        /// </summary>
        [Label("发运单号")]
        public static readonly Property<string> ShippingOrderNoProperty =
            P<SelectDeliveryDetailViewModel>.Register(e => e.ShippingOrderNo);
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
        /// Registered without a Label attribute, unlike every other property in both classes here,
        /// so this class gives it no display caption.
        /// </summary>
        public static readonly Property<Double> SoDetailIdProperty =
            P<SelectDeliveryDetailViewModel>.Register(e => e.SoDetailId);
        public Double SoDetailId
        {
            get
            {
                return GetProperty(SoDetailIdProperty);
            }
            set
            {
                SetProperty(SoDetailIdProperty, value);
            }
        }

        /// <summary>
        /// 发运订单行号
        /// </summary>
        [Label("发运订单行号")]
        public static readonly Property<string> SoLineNoProperty =
            P<SelectDeliveryDetailViewModel>.Register(e => e.SoLineNo);
        /// <summary>
        /// The line number is kept as a string, like OrderLineNo, so it is compared as text rather
        /// than as a number.
        /// </summary>
        public string SoLineNo
        {
            get
            {
                return GetProperty(SoLineNoProperty);
            }
            set
            {
                SetProperty(SoLineNoProperty, value);
            }
        }

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly Property<string> CustomerProperty =
            P<SelectDeliveryDetailViewModel>.Register(e => e.Customer);
        /// <summary>
        /// The customer as one display string, unlike the criteria, which splits it into an id and
        /// a short name.
        /// </summary>
        public string Customer
        {
            get
            {
                return GetProperty(CustomerProperty);
            }
            set
            {
                SetProperty(CustomerProperty, value);
            }
        }

        /// <summary>
        /// 物料ID
        /// </summary>
        [Label("物料ID")]
        public static readonly Property<Double> ItemIdProperty =
            P<SelectDeliveryDetailViewModel>.Register(e => e.ItemId);
        /// <summary>
        /// ItemId is the numeric key, while ItemCode and ItemName are copies for display and
        /// filtering.
        /// </summary>
        public Double ItemId
        {
            get
            {
                return GetProperty(ItemIdProperty);
            }
            set
            {
                SetProperty(ItemIdProperty, value);
            }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty =
            P<SelectDeliveryDetailViewModel>.Register(e => e.ItemCode);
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
        public static readonly Property<string> ItemNameProperty =
            P<SelectDeliveryDetailViewModel>.Register(e => e.ItemName);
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
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty =
            P<SelectDeliveryDetailViewModel>.Register(e => e.SpecificationModel);
        public string SpecificationModel
        {
            get
            {
                return GetProperty(SpecificationModelProperty);
            }
            set
            {
                SetProperty(SpecificationModelProperty, value);
            }
        }

        /// <summary>
        /// 发运订单号
        /// </summary>
        [Label("发运订单号")]
        public static readonly Property<string> SoNoProperty =
            P<SelectDeliveryDetailViewModel>.Register(e => e.SoNo);
        public string SoNo
        {
            get
            {
                return GetProperty(SoNoProperty);
            }
            set
            {
                SetProperty(SoNoProperty, value);
            }
        }

        /// <summary>
        /// 相关单号
        /// </summary>
        [Label("相关单号")]
        public static readonly Property<string> OrderNoProperty =
            P<SelectDeliveryDetailViewModel>.Register(e => e.OrderNo);
        public string OrderNo
        {
            get
            {
                return GetProperty(OrderNoProperty);
            }
            set
            {
                SetProperty(OrderNoProperty, value);
            }
        }

        /// <summary>
        /// 相关订单行号
        /// </summary>
        [Label("相关订单行号")]
        public static readonly Property<string> OrderLineNoProperty =
            P<SelectDeliveryDetailViewModel>.Register(e => e.OrderLineNo);
        public string OrderLineNo
        {
            get
            {
                return GetProperty(OrderLineNoProperty);
            }
            set
            {
                SetProperty(OrderLineNoProperty, value);
            }
        }

        /// <summary>
        /// 行状态
        /// </summary>
        [Label("行状态")]
        public static readonly Property<ShippingOrderState> OrderStateProperty =
            P<SelectDeliveryDetailViewModel>.Register(e => e.OrderState);
        /// <summary>
        /// Holds the line's ShippingOrderState value itself, not a display text.
        /// </summary>
        public ShippingOrderState OrderState
        {
            get
            {
                return GetProperty(OrderStateProperty);
            }
            set
            {
                SetProperty(OrderStateProperty, value);
            }
        }

        /// <summary>
        /// 订货数
        /// </summary>
        [Label("订货数")]
        public static readonly Property<Decimal> ExpectQtyProperty =
            P<SelectDeliveryDetailViewModel>.Register(e => e.ExpectQty);
        /// <summary>
        /// Decimal that cannot be null, so a line with no ordered quantity reads as 0.
        /// </summary>
        public Decimal ExpectQty
        {
            get
            {
                return GetProperty(ExpectQtyProperty);
            }
            set
            {
                SetProperty(ExpectQtyProperty, value);
            }
        }

        /// <summary>
        /// BOM版本
        /// </summary>
        [Label("BOM版本")]
        public static readonly Property<string> BomNumberProperty =
            P<SelectDeliveryDetailViewModel>.Register(e => e.BomNumber);
        /// <summary>
        /// A plain string with no link to any entity here, like BomNumber on CollectedData.
        /// </summary>
        public string BomNumber
        {
            get
            {
                return GetProperty(BomNumberProperty);
            }
            set
            {
                SetProperty(BomNumberProperty, value);
            }
        }

        /// <summary>
        /// 销售订单号
        /// </summary>
        [Label("销售订单号")]
        public static readonly Property<string> SaleOrderNoProperty =
            P<SelectDeliveryDetailViewModel>.Register(e => e.SaleOrderNo);
        /// <summary>
        /// A third order number, separate from SoNo and OrderNo. All three are independent strings,
        /// and this one has no matching filter on the criteria.
        /// </summary>
        public string SaleOrderNo
        {
            get
            {
                return GetProperty(SaleOrderNoProperty);
            }
            set
            {
                SetProperty(SaleOrderNoProperty, value);
            }
        }
    }
}
