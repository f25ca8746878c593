/*
 * Holds four checkboxes for picking which documents to print: base label, outer-package label,
 * certificate and warranty card. Each flag is a registered managed property whose CLR accessors go
 * through GetProperty/SetProperty rather than a backing field. The view config lists all four in
 * the details view.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;


namespace CYVIVO.Wpf.MES.Security
{
    [Serializable]
    [RootEntity]
    public class PrintSecurityViewModel : ViewModel
    {
        /// <summary>
        /// The Register lambda ties the static Property to its CLR property, so the Label attribute
        /// text is the caption shown for the flag.
        /// </summary>
        [Label("底座标签")]
        public static readonly Property<bool> BottomBarcodeProperty = P<PrintSecurityViewModel>.Register(e => e.BottomBarcode);
        public bool BottomBarcode
        {
            get { return GetProperty(BottomBarcodeProperty); }
            set { SetProperty(BottomBarcodeProperty, value); }
        }

        [Label("外包装标签")]
        public static readonly Property<bool> OutPackageBarcodeProperty = P<PrintSecurityViewModel>.Register(e => e.OutPackageBarcode);
        public bool OutPackageBarcode
        {
            get { return GetProperty(OutPackageBarcodeProperty); }
            set { SetProperty(OutPackageBarcodeProperty, value); }
        }

        [Label("合格证")]
        public static readonly Property<bool> ProductCertBarcodeProperty = P<PrintSecurityViewModel>.Register(e => e.ProductCertBarcode);
        public bool ProductCertBarcode
        {
            get { return GetProperty(ProductCertBarcodeProperty); }
            set { SetProperty(ProductCertBarcodeProperty, value); }
        }

        [Label("保修卡")]
        public static readonly Property<bool> WarrantyCardProperty = P<PrintSecurityViewModel>.Register(e => e.WarrantyCard);
        public bool WarrantyCard
        {
            get { return GetProperty(WarrantyCardProperty); }
            set { SetProperty(WarrantyCardProperty, value); }
        }
    }
    /// <summary>
    /// ViewConfig
    /// </summary>
    public class PrintSecurityViewModelViewConfig : WPFViewConfig<PrintSecurityViewModel>
    {
        /// <summary>
        /// The four properties appear in the details view in the order they are listed here.
        /// </summary>
        protected override void ConfigDetailsView()
        {
            View.Property(p => p.BottomBarcode);
            View.Property(p => p.OutPackageBarcode);
            View.Property(p => p.ProductCertBarcode);
            View.Property(p => p.WarrantyCard);
        }
    }
}
