/*
 * Lays out the loading screen in one column: the editable barcode box, then a read-only tips line.
 */
using CYVIVO;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// 上料采集视图配置
    /// </summary>
    public class LoadingCollectionViewModelViewConfig : WPFViewConfig<LoadingCollectionViewModel>
    {
        protected override void ConfigDetailsView()
        {
            this.View.HasDetailColumnsCount(1);
            this.View.Property(e => e.Barcode).Show().ShowInDetail(colSpan: 1);
            // Read-only in the view; the text is written by the model after each scan.
            this.View.Property(e => e.Tips).Show().ShowInDetail(colSpan: 1).Readonly();
        }
    }
}
