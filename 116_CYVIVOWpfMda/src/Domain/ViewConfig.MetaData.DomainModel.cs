/*
 * Configures how entity metadata records appear in WPF. The list shows name, type and assembly as
 * fixed-width columns, with most fields locked against editing. The four child collections are
 * shown read-only under Chinese labels. A class-hierarchy child is computed from the parent's type
 * string. The query view offers name, type and assembly as filter fields.
 */
using CYVIVO.Mda.Metadatas.Domain;
using System;
using CYVIVO.Services;
using DevExpress.Xpf.Grid;
using CYVIVO.Mda.Metadatas;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Mda.Domain.Command;
using CYVIVO.Wpf.Mda.Domain.Comnamd;

namespace CYVIVO.Wpf.Mda.Domain
{
    internal class EntityMetadataViewConfig : WPFViewConfig<EntityMetadata>
    {
        protected override void ConfigView()
        {
            // List edit and list save are registered by command name, and the three metadata and
            // database commands by type.
            this.View.UseCommands(WPFCommandNames.ListEdit,
                WPFCommandNames.ListSave,
                typeof(UpdateMetadataCommand),
                typeof(UpdateSelectedMetaCommand),
                typeof(UpgradeDatabaseCommand)
                );
        }

        protected override void ConfigListView()
        {
            this.View.Property(p => p.Name).ShowInList(150);
            this.View.Property(p => p.Type).ShowInList(350).Readonly();
            this.View.Property(p => p.TableName).Readonly();
            this.View.Property(p => p.ViewSql).Readonly();
            this.View.Property(p => p.Assembly).ShowInList(150).Readonly();
            this.View.ChildrenProperty(p=>p.EntityPropertyMetadataList).Readonly().HasLabel("属性元数据");
            this.View.ChildrenProperty(p => p.EntityRuleList).Readonly().HasLabel("实体规则");
            this.View.ChildrenProperty(p=>p.SubmittingEventList).Readonly().HasLabel("提交前事件");
            this.View.ChildrenProperty(p=>p.SubmittedEventList).Readonly().HasLabel("提交后事件");
            // The attached child is built from the selected parent: its stored Type string goes
            // through Type.GetType and the result is passed to a ClassHierarchyController resolved
            // from the client service container. Type.GetType returns null when the name cannot be
            // resolved, and that null is what reaches GetHierarchy. OrderNo 4 is set on the
            // attached child.
            this.View.AttachChildrenProperty(typeof(ClassHierarchy), args =>
            {
                EntityMetadata entity = args.Parent as EntityMetadata;
                return ClientRuntime.Service.Resolve<ClassHierarchyController>().GetHierarchy(Type.GetType(entity.Type));
            }).OrderNo = 4;
        }

        protected override void ConfigQueryView()
        {
            this.View.Property(p => p.Name);
            this.View.Property(p => p.Type);
            this.View.Property(p => p.Assembly);
        }
    }
}
