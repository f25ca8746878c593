/*
 * Configures the WPF view for FirstArticleAssurance entities so that ResultValue is edited with
 * the batch split quantity editor and appears in selection, detail, batch-new and batch-edit
 * views.
 */
using CYVIVO.MES.FirstArticleAssurances;
using CYVIVO.Domain;

namespace CYVIVO.Wpf.MES.FirstArticleAssurances
{
    internal class FirstArticleAssuranceViewConfig : WPFViewConfig<FirstArticleAssurance>
    {
        protected override void ConfigView()
        {
            using (View.OrderProperties())
            {
                View.Property(p => p.ResultValue).UseBatchSplitQtyEditor().Show(ShowInWhere.SelectionView
                    | ShowInWhere.EntityDetailView
                    | ShowInWhere.BatchNewViewAppend
                    | ShowInWhere.BatchEditViewAppend);
            }
        }
    }
}
