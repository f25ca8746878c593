/*
 * Customizes the attachment list view by swapping the shared add-attachment command and the
 * standard list delete command for this module's own upload and delete commands.
 */
using CYVIVO.MetaModel.View;
using CYVIVO.Rbac.APPMenus;

namespace CYVIVO.Wpf.Rbac.APPMenus
{
    class AppAttachmentViewConfig : WPFViewConfig<AppAttachment>
    {
        protected override void ConfigListView()
        {
            base.ConfigListView();

            this.View.ReplaceCommands<AppAttachment>(typeof(CYVIVO.Wpf.Common.Attachments.AddAttachmentCommand), typeof(CYVIVO.Wpf.Rbac.APPMenus.Command.AttachmentUploadCommand));
            // Unlike the line above, the delete command being replaced is located by its
            // registered command name rather than by its type.
            this.View.ReplaceCommands<AppAttachment>(WPFCommandNames.ListDelete, typeof(CYVIVO.Wpf.Rbac.APPMenus.Command.DeleteAttachmentCommand));
        }
    }
}
