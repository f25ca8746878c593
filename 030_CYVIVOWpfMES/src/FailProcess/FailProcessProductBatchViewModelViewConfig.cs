/*
 * Configures the selection view of FailProcessProductBatchViewModel so that it shows the
 * ProductBatch property.
 */
using CYVIVO.MES.FailProcess.ViewModels;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.MES.FailProcess
{
    public class FailProcessProductBatchViewModelViewConfig : CYVIVO.WPFViewConfig<FailProcessProductBatchViewModel>
    {
        protected override void ConfigSelectionView()
        {
            View.Property(t => t.ProductBatch);
        }
    }
}
