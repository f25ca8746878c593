/*
 * View model for reprinting by scan: a scanned barcode text plus four flags labelled base label,
 * outer package label, certificate and warranty card. Each value lives in a property registered
 * through P<ReprintByScanViewModel>.Register. The accessors read and write through GetProperty and
 * SetProperty, and the Label attributes supply the captions that the view config shows.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Wpf.MES.Security
{
    [Serializable, RootEntity]
    public class ReprintByScanViewModel : ViewModel
    {
        public ReprintByScanViewModel()
        {

        }

        /// <summary>
        /// Label holds the scanned barcode text, which the detail view spreads across a full row.
        /// </summary>
        [Label("扫描条码")]
        public static readonly Property<string> LabelProperty = P<ReprintByScanViewModel>.Register(e => e.Label);
        public string Label
        {
            get => GetProperty(LabelProperty);
            set => SetProperty(LabelProperty, value);
        }

        /// <summary>
        /// The four boolean flags below follow the same register-and-wrap pattern, in the same
        /// order as their checkboxes in the view config.
        /// </summary>
        [Label("底座标签")]
        public static readonly Property<bool> BottomBarcodeProperty = P<ReprintByScanViewModel>.Register(e => e.BottomBarcode);
        public bool BottomBarcode
        {
            get => GetProperty(BottomBarcodeProperty);
            set => SetProperty(BottomBarcodeProperty, value);
        }

        [Label("外包装标签")]
        public static readonly Property<bool> OutPackageBarcodeProperty = P<ReprintByScanViewModel>.Register(e => e.OutPackageBarcode);
        public bool OutPackageBarcode
        {
            get => GetProperty(OutPackageBarcodeProperty);
            set => SetProperty(OutPackageBarcodeProperty, value);
        }

        [Label("合格证")]
        public static readonly Property<bool> ProductCertBarcodeProperty = P<ReprintByScanViewModel>.Register(e => e.ProductCertBarcode);
        public bool ProductCertBarcode
        {
            get => GetProperty(ProductCertBarcodeProperty);
            set => SetProperty(ProductCertBarcodeProperty, value);
        }

        [Label("保修卡")]
        public static readonly Property<bool> WarrantyCardProperty = P<ReprintByScanViewModel>.Register(e => e.WarrantyCard);
        public bool WarrantyCard
        {
            get => GetProperty(WarrantyCardProperty);
            set => SetProperty(WarrantyCardProperty, value);
        }

    }
}
