/*
 * Lays out the spinneret popup in one column. The old code and the last replacement time are
 * read-only, followed by the editable new plate chosen by its reference id. ProductionNoteId is
 * not configured in this view.
 */
using CYVIVO;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// 喷丝板更换视图配置
    /// </summary>
    public class ReplaceSpinPlateViewModelViewConfig : WPFViewConfig<ReplaceSpinPlateViewModel>
    {
        protected override void ConfigDetailsView()
        {
            this.View.HasDetailColumnsCount(1);
            this.View.Property(e => e.OldSpinPlateCode).Show().ShowInDetail(colSpan: 1).Readonly();
            this.View.Property(e => e.LastReplaceDate).Show().ShowInDetail(colSpan: 1).Readonly();
            this.View.Property(e => e.FixtureEncodeId).Show().ShowInDetail(colSpan: 1);
        }
    }
}
