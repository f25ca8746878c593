/*
 * Drives material loading by scanning. Each barcode written into Barcode triggers
 * OnBarcodeChanged. That handler passes the trimmed code and the current SilkWOProdNote to
 * LoadingCollectionController.Collection, then shows a success tip. The constructor only stores
 * the work card; SilkWOProdNote is a reference property resolved from SilkWOProdNoteId, which must
 * be set separately.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.LoadingCollections;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// 上料采集：扫描物料标签或包装标签，为通知单生成投料记录并扣料
    /// </summary>
    [Serializable, RootEntity]
    public class LoadingCollectionViewModel : ReturnPreviousViewModel
    {
        public LoadingCollectionViewModel(BaseProcessViewModel vm)
        {
            this.DataContext = vm;
        }

        [Label("通知单工单关系")]
        public static readonly IRefIdProperty SilkWOProdNoteIdProperty = P<LoadingCollectionViewModel>.RegisterRefId(e => e.SilkWOProdNoteId, ReferenceType.Normal);
        public double SilkWOProdNoteId
        {
            get { return (double)GetRefId(SilkWOProdNoteIdProperty); }
            set { SetRefId(SilkWOProdNoteIdProperty, value); }
        }

        public static readonly RefEntityProperty<SilkWOProdNote> SilkWOProdNoteProperty = P<LoadingCollectionViewModel>.RegisterRef(e => e.SilkWOProdNote, SilkWOProdNoteIdProperty);
        public SilkWOProdNote SilkWOProdNote
        {
            get { return GetRefEntity(SilkWOProdNoteProperty); }
            set { SetRefEntity(SilkWOProdNoteProperty, value); }
        }

        [Label("条码")]
        public static readonly Property<string> BarcodeProperty = P<LoadingCollectionViewModel>.Register(e => e.Barcode,
            new PropertyMetadata<string> { PropertyChangedCallBack = (o, e) => (o as LoadingCollectionViewModel).OnBarcodeChanged() });
        public string Barcode
        {
            get { return GetProperty(BarcodeProperty); }
            set { SetProperty(BarcodeProperty, value); }
        }

        [Label("提示信息")]
        public static readonly Property<string> TipsProperty = P<LoadingCollectionViewModel>.Register(e => e.Tips);
        public string Tips
        {
            get { return GetProperty(TipsProperty); }
            set { SetProperty(TipsProperty, value); }
        }

        /// <summary>
        /// A scanned barcode is collected at once; the box is cleared for the next scan.
        /// </summary>
        private void OnBarcodeChanged()
        {
            var barcode = this.Barcode;
            // Guards against re-entry: clearing Barcode on the next step fires this handler again
            // with null, and that call returns here. Blank or whitespace-only input also stops
            // here.
            if (string.IsNullOrWhiteSpace(barcode)) return;
            // The box is emptied before Collection runs. If Collection throws, the box is still
            // empty and the tip is not updated.
            this.Barcode = null;
            // Trimmed, so a scan of " AB12 " is collected as "AB12".
            AppRuntime.Service.Resolve<LoadingCollectionController>().Collection(barcode.Trim(), this.SilkWOProdNote);
            // Reached only after Collection returns; a failed collection leaves the previous tip
            // showing.
            this.Tips = "标签[{0}]上料成功".L10nFormat(barcode.Trim());
        }
    }
}
