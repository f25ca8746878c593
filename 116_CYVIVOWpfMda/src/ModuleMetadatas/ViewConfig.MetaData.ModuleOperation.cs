/*
 * Configures the list of custom operations owned by a module. The list is edited inline, with
 * default behaviours and the default commands except list copy. Key is read-only in the list but
 * editable in the details view, and Name is editable in both.
 */
using CYVIVO.Mda.Metadatas.Modules;
using CYVIVO.Wpf.Command;
using CYVIVO.Wpf.Editors;

namespace CYVIVO.Wpf.Mda.ModuleMetadatas
{
    internal class ModuleOperationMetadataViewConfig : WPFViewConfig<ModuleOperationMetadata>
    {
        protected override void ConfigView()
        {
            // RemoveCommands comes after UseDefaultCommands so that ListCopy, added there, is
            // taken back out.
            this.View.UseDefaultBehaviors()
                .InlineEdit()
                .UseDefaultCommands()
                .RemoveCommands(WPFCommandNames.ListCopy);
        }

        protected override void ConfigListView()
        {
            this.View.Property(p => p.Key).Readonly();
            this.View.Property(p => p.Name);
        }

        protected override void ConfigDetailsView()
        {
            this.View.Property(p => p.Key);
            this.View.Property(p => p.Name);
        }
    }
}
