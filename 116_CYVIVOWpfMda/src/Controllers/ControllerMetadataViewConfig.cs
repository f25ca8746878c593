/*
 * Configures how ControllerMetadata records appear in the WPF views. The list is edited inline
 * with list-edit, list-save and an init command, and a detail pane is shown. The list has name,
 * type and assembly columns, with type and assembly read-only. Each row also gets a
 * class-hierarchy child view, resolved from the row's stored type name.
 */
using System;
using System.Linq;
using CYVIVO.MetaModel.View;
using CYVIVO.Mda.Metadatas.Controllers;
using CYVIVO.Mda.Metadatas;
using CYVIVO.Mda;

namespace CYVIVO.Wpf.Mda.Controllers
{
    class ControllerMetadataViewConfig : CYVIVO.WPFViewConfig<ControllerMetadata>
    {
        protected override void ConfigView()
        {
            this.View.InlineEdit();
            this.View.UseDefaultBehaviors();
            this.View.UseCommands(WPFCommandNames.ListEdit, WPFCommandNames.ListSave,
                typeof(InitControllerMetadataCommand));

            this.View.UseDetail(null, null, 250);
        }

        protected override void ConfigListView()
        {
            using (this.View.OrderProperties(1))
            {
                this.View.Property(p => p.Name).ShowInList(width: 150);
                this.View.Property(p => p.Type).ShowInList(width: 350).Readonly();
                this.View.Property(p => p.Assembly).ShowInList(width: 150).Readonly();

                ((ChildrenPropertyViewMeta)this.View
                    .AttachChildrenProperty(typeof(ClassHierarchy), w =>
                    {
                        // The child loader receives the selected row as its parent. Type.GetType
                        // resolves the stored name only if it names a loadable type; otherwise it
                        // yields null.
                        var controllerMetadata = w.Parent as ControllerMetadata;

                        return AppRuntime.Service.Resolve<ClassHierarchyController>().GetHierarchy(Type.GetType(controllerMetadata.Type));
                    })).OrderNo = 4;
            }
        }

        protected override void ConfigQueryView()
        {
            this.View.Property(p => p.Name).Show(ShowInWhere.All);
            this.View.Property(p => p.Type).Show(ShowInWhere.All);
            this.View.Property(p => p.Assembly).Show(ShowInWhere.All);
        }
    }
}
