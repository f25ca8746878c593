/*
 * Publishes a saved draft view-metadata version as a live EntityViewMetadata. Execute builds a new
 * EntityViewMetadata and copies the version's header fields into it. It saves it, then copies
 * groups, properties, child properties and commands across by matching name or label, and saves
 * again. It then registers the result in the controller's in-memory store under an
 * EntityType:ViewGroup key and clears the version's draft flag. The static Assign helpers walk the
 * version's collections and the Config helpers copy individual fields, so a field added to a
 * version type reaches the published metadata only if the matching Config method copies it.
 */
using System;
using System.Linq;
using System.Windows;
using CYVIVO.Domain;
using CYVIVO.Mda.Metadatas.Views;
using CYVIVO.Services;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Mda.ViewMetadatas.Commands
{
    /// <summary>
    /// 发布此实体所有视图元数据版本命令
    /// </summary>
    [Command(ImageName = "PaperPlane", Label = "发布", ToolTip = "发布", GroupType = GroupTypes.Advanced)]
    public class ReleaseViewMetadataCommand : DetailViewCommand
    {
        /// <summary>
        /// Enabled only for a version that has a version number, has no pending changes
        /// (PersistenceStatus None) and is still a draft. Execute clears IsDraft, so the same
        /// version can be published again only after SaveViewMetadataCommand sets it back to true.
        /// </summary>
        public override bool CanExecute(DetailLogicalView view)
        {
            var viewMetaVer = view.Current as EntityViewMetadataVer;
            return viewMetaVer != null
                && !viewMetaVer.VersionNo.IsNullOrEmpty()
                && viewMetaVer.PersistenceStatus == PersistenceStatus.None
                && viewMetaVer.IsDraft;
        }

        public override void Execute(DetailLogicalView view)
        {
            var viewMetaVer = view.Current as EntityViewMetadataVer;
            if (viewMetaVer == null) return;
            // Execute re-checks only the pending-changes state and shows a prompt instead of
            // publishing; unlike CanExecute it does not test VersionNo or IsDraft.
            if (viewMetaVer.PersistenceStatus != PersistenceStatus.None)
            {
                ClientRuntime.MessageService.ShowInstantMessage("请先保存数据再进行发布".L10N(), "提示".L10N(), MessageBoxImage.Information);
                return;
            }
            EntityViewMetadata meta = new EntityViewMetadata();
            AssignEntityMetaValues(viewMetaVer, meta);
            // The header is saved before any children are attached. AssignEntityPropertyValues
            // then saves each group on its own, and the second Save below persists the properties,
            // child properties and commands added in between.
            RepositoryFactory.Save(meta);
            AssignEntityPropertyValues(viewMetaVer, meta);
            AssignEntityChildrenPropertyValues(viewMetaVer, meta);
            AssignCommandValues(viewMetaVer, meta);
            RepositoryFactory.Save(meta);
            // Stores the published metadata in memory under EntityType and ViewGroup joined by a
            // colon; for example EntityType Order and ViewGroup Detail give the key
            // "Order:Detail".
            AppRuntime.Service.Resolve<ViewMetadatasController>().AddViewMetadataToMemory($"{meta.EntityType}:{meta.ViewGroup}", meta);
            // Clearing the draft flag and saving the version makes CanExecute return false for it
            // from now on.
            viewMetaVer.IsDraft = false;
            RepositoryFactory.Save(viewMetaVer);
        }

        /// <summary>
        /// For each version command, overwrites a target command with the same Name, otherwise
        /// appends a new CommandMetadata. Two version commands sharing a Name therefore end up as
        /// one target entry holding the later one's values.
        /// </summary>
        private static void AssignCommandValues(EntityViewMetadataVer metaVer, EntityViewMetadata meta)
        {
            foreach (var command in metaVer.Commands)
            {
                var viewCommand = meta.Commands?.Where(p => p.Name == command.Name).FirstOrDefault();
                if (viewCommand != null)
                {
                    ConfigCommands(command, viewCommand);
                    continue;
                }
                CommandMetadata newCommand = new CommandMetadata();
                meta.Commands.Add(newCommand);
                ConfigCommands(command, newCommand);
            }
        }

        /// <summary>
        /// Copies each command field one to one, except GroupAlgorithmType and RuntimeType, which
        /// are stored as their ToString() text, or null when the version has none.
        /// </summary>
        private static void ConfigCommands(CommandMetadataVer command, CommandMetadata viewCommand)
        {
            viewCommand.Name = command.Name;
            viewCommand.Hierarchy = command.Hierarchy;
            viewCommand.Label = command.Label;
            viewCommand.ToolTip = command.ToolTip;
            viewCommand.ImageName = command.ImageName;
            viewCommand.Gestures = command.Gestures;
            viewCommand.DisplayMode = command.DisplayMode;
            viewCommand.GroupAlgorithmType = command.GroupAlgorithmType?.ToString();
            viewCommand.RuntimeType = command.RuntimeType?.ToString();
            viewCommand.GroupType = command.GroupType;
            viewCommand.Location = command.Location;
            viewCommand.IsVisible = command.IsVisible;
            viewCommand.OrderNo = command.OrderNo;
        }

        /// <summary>
        /// Same match-or-append pattern as for commands, keyed on the child property's Name.
        /// </summary>
        private static void AssignEntityChildrenPropertyValues(EntityViewMetadataVer metaVer, EntityViewMetadata meta)
        {
            foreach (var child in metaVer.ChildPropertys)
            {
                var childProperty = meta.ChildPropertys.Where(p => p.Name == child.Name).FirstOrDefault();
                if (childProperty != null)
                {
                    ConfigEntityChildrenProperty(child, childProperty);
                    continue;
                }
                EntityChildrenPropertyViewMetadata newChildProperty = new EntityChildrenPropertyViewMetadata();
                meta.ChildPropertys.Add(newChildProperty);
                ConfigEntityChildrenProperty(child, newChildProperty);
            }
        }

        private static void ConfigEntityChildrenProperty(EntityChildrenPropertyViewMetadataVer child, EntityChildrenPropertyViewMetadata childProperty)
        {
            childProperty.Name = child.Name;
            childProperty.Label = child.Label;
            childProperty.ViewGroup = child.ViewGroup;
            childProperty.AttachType = child.AttachType;
            childProperty.IsVisible = child.IsVisible;
            childProperty.OrderNo = child.OrderNo;
            childProperty.IsReadonly = child.IsReadonly;
        }

        /// <summary>
        /// Groups are handled before properties because ConfigEntityProperty resolves each
        /// property's group by Label from the groups already on the metadata. Each group is saved
        /// right after it is configured.
        /// </summary>
        private static void AssignEntityPropertyValues(EntityViewMetadataVer metaVer, EntityViewMetadata meta)
        {
            foreach (var group in metaVer.Groups)
            {
                var viewGroup = meta.Groups?.FirstOrDefault(p => p.Label == group.Label);
                if (viewGroup != null)
                {
                    ConfigDetailGroups(group, viewGroup);
                    RepositoryFactory.Save(viewGroup);
                    continue;
                }
                DetailPropertyGroup newGroup = new DetailPropertyGroup();
                meta.Groups.Add(newGroup);
                ConfigDetailGroups(group, newGroup);
                RepositoryFactory.Save(newGroup);
            }
            foreach (var property in metaVer.Propertys)
            {
                // Properties are matched by Name. A new property is added to meta.Propertys before
                // ConfigEntityProperty runs, because that method reaches the groups through the
                // property's EntityViewMetadata.
                var entityProperty = meta.Propertys?.FirstOrDefault(p => p.Name == property.Name);
                if (entityProperty != null)
                {
                    ConfigEntityProperty(property, entityProperty);
                    continue;
                }
                EntityPropertyViewMetadata newProperty = new EntityPropertyViewMetadata();
                meta.Propertys.Add(newProperty);
                ConfigEntityProperty(property, newProperty);
            }
        }

        private static void ConfigEntityProperty(EntityPropertyViewMetadataVer property, EntityPropertyViewMetadata entityProperty)
        {
            entityProperty.Name = property.Name;
            entityProperty.Label = property.Label;
            entityProperty.EditorName = property.EditorName;
            entityProperty.GridWidth = property.GridWidth;
            entityProperty.DetailColumnsSpan = property.DetailColumnsSpan;
            entityProperty.DetailRowSpan = property.DetailRowSpan;
            entityProperty.DetailHeight = property.DetailHeight;
            entityProperty.XPath = property.XPath;
            entityProperty.PropertyType = property.PropertyType;
            entityProperty.Config = property.Config;
            entityProperty.IsVisible = property.IsVisible;
            entityProperty.OrderNo = property.OrderNo;
            entityProperty.HideLabelInDetail = property.HideLabelInDetail;
            // Links the target group whose Label equals the version group's Label. If the version
            // property has no group, the search is for a null Label; with no match Group becomes
            // null, and with two groups of one label the first wins.
            var group = entityProperty.EntityViewMetadata.Groups.FirstOrDefault(p => p.Label == property.Group?.Label);
            entityProperty.Group = group;
        }

        private static void ConfigDetailGroups(DetailPropertyGroupVer group, DetailPropertyGroup viewGroup)
        {
            viewGroup.Label = group.Label;
            viewGroup.ColumnCount = group.ColumnCount;
            viewGroup.Collapsable = group.Collapsable;
        }

        /// <summary>
        /// Copies only these header fields; VersionNo, IsDraft and the child collections are not
        /// set here.
        /// </summary>
        private static void AssignEntityMetaValues(EntityViewMetadataVer metaVer, EntityViewMetadata meta)
        {
            meta.EntityType = metaVer.EntityType;
            meta.ViewGroup = metaVer.ViewGroup;
            meta.Name = metaVer.Name;
            meta.Label = metaVer.Label;
            meta.DetailColumnMaxWidth = metaVer.DetailColumnMaxWidth;
            meta.DetailColumnMinWidth = metaVer.DetailColumnMinWidth;
            meta.DetailColumnsCount = metaVer.DetailColumnsCount;
            meta.NotAllowEdit = metaVer.NotAllowEdit;
            meta.EditMode = metaVer.EditMode;
            meta.IsLayoutChildrenHorizonal = metaVer.IsLayoutChildrenHorizonal;
        }
    }
}
