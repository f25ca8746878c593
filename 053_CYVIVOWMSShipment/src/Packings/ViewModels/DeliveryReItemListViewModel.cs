/*
 * Defines a view model row for the packing item list. A row holds the shipping order number, line
 * number, ERP bill number, item code and name, outer box label, label number, quantity, weight and
 * an optional product type. Every value is stored through a registered Property key with
 * GetProperty and SetProperty rather than in a backing field, and the class has no logic or
 * validation.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ShipPlan.DeliveryPlans;
using System;

namespace CYVIVO.WMS.Shipment.Packings.ViewModels
{
    /// <summary>
    /// 发货装箱的箱内物料清单视图模型（含发运明细的产品类型）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("箱内物料清单")]
    public class DeliveryReItemListViewModel : ViewModel
    {
        /// <summary>
        /// Each declaration puts the Label caption, the static key and its registration on one
        /// line. The Register&lt;string&gt; type argument has to match the property type below, or
        /// the typed GetProperty and SetProperty calls will not compile.
        /// </summary>
        [Label("发运单号")] public static readonly Property<string> ShippingOrderNoProperty = P<DeliveryReItemListViewModel>.Register<string>(e => e.ShippingOrderNo);
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
            set { SetProperty(ShippingOrderNoProperty, value); }
        }

        [Label("行号")] public static readonly Property<string> LineNoProperty = P<DeliveryReItemListViewModel>.Register<string>(e => e.LineNo);
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        [Label("ERP单号")] public static readonly Property<string> ErpBillNoProperty = P<DeliveryReItemListViewModel>.Register<string>(e => e.ErpBillNo);
        public string ErpBillNo
        {
            get { return GetProperty(ErpBillNoProperty); }
            set { SetProperty(ErpBillNoProperty, value); }
        }

        [Label("物料编码")] public static readonly Property<string> ItemCodeProperty = P<DeliveryReItemListViewModel>.Register<string>(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")] public static readonly Property<string> ItemNameProperty = P<DeliveryReItemListViewModel>.Register<string>(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// OutBoxLabelNo and LabelNo are kept apart, one for the outer box label and one for the
        /// item label. Neither is checked against the other here.
        /// </summary>
        [Label("外箱标签")] public static readonly Property<string> OutBoxLabelNoProperty = P<DeliveryReItemListViewModel>.Register<string>(e => e.OutBoxLabelNo);
        public string OutBoxLabelNo
        {
            get { return GetProperty(OutBoxLabelNoProperty); }
            set { SetProperty(OutBoxLabelNoProperty, value); }
        }

        [Label("标签号")] public static readonly Property<string> LabelNoProperty = P<DeliveryReItemListViewModel>.Register<string>(e => e.LabelNo);
        public string LabelNo
        {
            get { return GetProperty(LabelNoProperty); }
            set { SetProperty(LabelNoProperty, value); }
        }

        /// <summary>
        /// Qty and Weight are non-nullable decimals, so in this model a missing weight cannot be
        /// told apart from an explicit value.
        /// </summary>
        [Label("数量")] public static readonly Property<decimal> QtyProperty = P<DeliveryReItemListViewModel>.Register<decimal>(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        [Label("重量")] public static readonly Property<decimal> WeightProperty = P<DeliveryReItemListViewModel>.Register<decimal>(e => e.Weight);
        public decimal Weight
        {
            get { return GetProperty(WeightProperty); }
            set { SetProperty(WeightProperty, value); }
        }

        /// <summary>
        /// ProductType is the only nullable value on this model, so a row with no product type can
        /// leave it null.
        /// </summary>
        [Label("产品类型")] public static readonly Property<ProductType?> ProductTypeProperty = P<DeliveryReItemListViewModel>.Register<ProductType?>(e => e.ProductType);
        public ProductType? ProductType
        {
            get { return GetProperty(ProductTypeProperty); }
            set { SetProperty(ProductTypeProperty, value); }
        }
    }
}
