/*
 * Sets up the detail form for the attachment settings value: a spin editor for MaxSize that cannot
 * go below 1, plus the three sheet fields and the UseCom flag, in that order.
 */
using CYVIVO.ESop.Configs;
using CYVIVO.Wpf.Editors;
using CYVIVO.Wpf.Resources;

namespace CYVIVO.Wpf.ESop.Configs
{
    internal class AttachmentConfigViewConfig : WPFViewConfig<AttachmentConfigValue>
    {
        protected override void ConfigDetailsView()
        {
            this.View.Property(p => p.MaxSize).UseSpinEditor(p => { p.MinValue = 1; });
            this.View.Property(p => p.MappingSheetRegular);
            this.View.Property(p => p.ItemSheet);
            this.View.Property(p => p.WorkOrderSheet);
            this.View.Property(p => p.UseCom);
        }
    }
}
