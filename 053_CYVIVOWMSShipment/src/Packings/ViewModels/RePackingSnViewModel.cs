/*
 * Defines a view model row for one barcode already scanned during re-packing. A row carries the
 * shipping order number, item id, code, name, specification, unit, extended property and its name,
 * lot, quantity, scan time and an optional item category level id. Values are held through
 * registered Property keys, read with GetProperty and written with SetProperty, and the class has
 * no behaviour of its own.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using System;

namespace CYVIVO.WMS.Shipment.Packings.ViewModels
{
    /// <summary>
    /// 装箱已扫描条码视图模型
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("已扫清单")]
    public class RePackingSnViewModel : ViewModel
    {
        /// <summary>
        /// Barcode is a free string and this model does not enforce uniqueness. Two rows can carry
        /// the same barcode unless the code that fills the list prevents it.
        /// </summary>
        [Label("条码")] public static readonly Property<string> BarcodeProperty = P<RePackingSnViewModel>.Register<string>(e => e.Barcode);
        public string Barcode
        {
            get { return GetProperty(BarcodeProperty); }
            set { SetProperty(BarcodeProperty, value); }
        }

        [Label("发运单号")] public static readonly Property<string> ShippingOrderNoProperty = P<RePackingSnViewModel>.Register<string>(e => e.ShippingOrderNo);
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
            set { SetProperty(ShippingOrderNoProperty, value); }
        }

        /// <summary>
        /// ItemId is a double, the same type as the ids that ComputeExpiration compares with exact
        /// == equality. A value copied without change still matches.
        /// </summary>
        [Label("物料Id")] public static readonly Property<double> ItemIdProperty = P<RePackingSnViewModel>.Register<double>(e => e.ItemId);
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }

        [Label("物料编码")] public static readonly Property<string> ItemCodeProperty = P<RePackingSnViewModel>.Register<string>(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")] public static readonly Property<string> ItemNameProperty = P<RePackingSnViewModel>.Register<string>(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        [Label("规格型号")] public static readonly Property<string> SpecificationModelProperty = P<RePackingSnViewModel>.Register<string>(e => e.SpecificationModel);
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        [Label("单位")] public static readonly Property<string> UnitNameProperty = P<RePackingSnViewModel>.Register<string>(e => e.UnitName);
        public string UnitName
        {
            get { return GetProperty(UnitNameProperty); }
            set { SetProperty(UnitNameProperty, value); }
        }

        /// <summary>
        /// ItemExtProp holds the extended property value and ItemExtPropName its name. Both are
        /// plain strings and are set independently of each other.
        /// </summary>
        [Label("扩展属性")] public static readonly Property<string> ItemExtPropProperty = P<RePackingSnViewModel>.Register<string>(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        [Label("扩展属性名称")] public static readonly Property<string> ItemExtPropNameProperty = P<RePackingSnViewModel>.Register<string>(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        [Label("批次")] public static readonly Property<string> LotCodeProperty = P<RePackingSnViewModel>.Register<string>(e => e.LotCode);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { SetProperty(LotCodeProperty, value); }
        }

        /// <summary>
        /// Qty is a decimal, so fractional quantities are kept exactly rather than rounded as a
        /// binary floating value would be.
        /// </summary>
        [Label("数量")] public static readonly Property<decimal> QtyProperty = P<RePackingSnViewModel>.Register<decimal>(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// ScanDate is non-nullable, unlike the nullable dates in the other models here, so it
        /// cannot hold null to mark a row that has no scan time.
        /// </summary>
        [Label("扫描时间")] public static readonly Property<DateTime> ScanDateProperty = P<RePackingSnViewModel>.Register<DateTime>(e => e.ScanDate);
        public DateTime ScanDate
        {
            get { return GetProperty(ScanDateProperty); }
            set { SetProperty(ScanDateProperty, value); }
        }

        /// <summary>
        /// ItemCategoryLevelId is a nullable double, so a row can leave it empty. The same property
        /// name and type appear on RePackingViewModel, next to the box limits.
        /// </summary>
        [Label("物料类别层级Id")] public static readonly Property<double?> ItemCategoryLevelIdProperty = P<RePackingSnViewModel>.Register<double?>(e => e.ItemCategoryLevelId);
        public double? ItemCategoryLevelId
        {
            get { return GetProperty(ItemCategoryLevelIdProperty); }
            set { SetProperty(ItemCategoryLevelIdProperty, value); }
        }
    }
}
