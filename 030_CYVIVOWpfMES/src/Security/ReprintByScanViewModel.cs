/*
 * Does the same job as the four-checkbox print selector, with an extra string field for a scanned
 * barcode. The checkboxes pick which of base label, outer-package label, certificate and warranty
 * card to reprint. All properties are registered managed properties backed by
 * GetProperty/SetProperty. The view config lays them out in a four-column details view.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Wpf.MES.Security
{
    /// <summary>
    /// 扫描重打 ViewModel（底座、外包装、合格证、保修卡）
    /// 相比 PrintSecurityViewModel 增加了「扫描条码」输入框
    /// </summary>
    [Serializable]
    [RootEntity]
    public class ReprintByScanViewModel : ViewModel
    {
        /// <summary>
        /// The scanned barcode text is held as a string with no validation here, so an empty value
        /// is stored as is.
        /// </summary>
        [Label("扫描条码")]
        public static readonly Property<string> LabelProperty = P<ReprintByScanViewModel>.Register(e => e.Label);
        public string Label
        {
            get { return GetProperty(LabelProperty); }
            set { SetProperty(LabelProperty, value); }
        }

        [Label("底座标签")]
        public static readonly Property<bool> BottomBarcodeProperty = P<ReprintByScanViewModel>.Register(e => e.BottomBarcode);
        public bool BottomBarcode
        {
            get { return GetProperty(BottomBarcodeProperty); }
            set { SetProperty(BottomBarcodeProperty, value); }
        }

        [Label("外包装标签")]
        public static readonly Property<bool> OutPackageBarcodeProperty = P<ReprintByScanViewModel>.Register(e => e.OutPackageBarcode);
        public bool OutPackageBarcode
        {
            get { return GetProperty(OutPackageBarcodeProperty); }
            set { SetProperty(OutPackageBarcodeProperty, value); }
        }

        [Label("合格证")]
        public static readonly Property<bool> ProductCertBarcodeProperty = P<ReprintByScanViewModel>.Register(e => e.ProductCertBarcode);
        public bool ProductCertBarcode
        {
            get { return GetProperty(ProductCertBarcodeProperty); }
            set { SetProperty(ProductCertBarcodeProperty, value); }
        }

        [Label("保修卡")]
        public static readonly Property<bool> WarrantyCardProperty = P<ReprintByScanViewModel>.Register(e => e.WarrantyCard);
        public bool WarrantyCard
        {
            get { return GetProperty(WarrantyCardProperty); }
            set { SetProperty(WarrantyCardProperty, value); }
        }
    }

    /// <summary>
    /// ViewConfig
    /// </summary>
    public class ReprintByScanViewModelViewConfig : WPFViewConfig<ReprintByScanViewModel>
    {
        protected override void ConfigDetailsView()
        {
            // The layout uses four detail columns. The scan field is given a width of 4 so it
            // fills a whole row, and each flag is given 1, so the four checkboxes share the next
            // row.
            View.HasDetailColumnsCount(4);
            // Show(ShowInWhere.All) makes each property visible in every view location, not only
            // the details form.
            View.Property(p => p.Label).Show(ShowInWhere.All).ShowInDetail(null, 4);
            View.Property(p => p.BottomBarcode).Show(ShowInWhere.All).ShowInDetail(null, 1);
            View.Property(p => p.OutPackageBarcode).Show(ShowInWhere.All).ShowInDetail(null, 1);
            View.Property(p => p.ProductCertBarcode).Show(ShowInWhere.All).ShowInDetail(null, 1);
            View.Property(p => p.WarrantyCard).Show(ShowInWhere.All).ShowInDetail(null, 1);
        }
    }
}
