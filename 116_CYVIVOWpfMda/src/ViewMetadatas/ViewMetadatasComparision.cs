/*
 * Merges view metadata stored in the database into the WPF runtime view metadata built for an
 * entity. Each public method covers one part: top-level settings, commands, children properties,
 * or entity properties together with detail groups. For each database item, the matching view item
 * is looked up by a key, created and appended when absent, and then updated by a private Config
 * method. Text and nullable values are copied only when non-empty or present, so blanks in the
 * database keep existing view values. Flags, enums and order numbers always overwrite.
 */
using CYVIVO.Mda.Metadatas.Views;
using CYVIVO.MetaModel.View;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYVIVO.Wpf.Mda.ViewMetadatas
{
    public class ViewMetadatasComparision
    {
        /// <summary>
        /// View commands with no database counterpart are left as they are. Matching uses the first
        /// view command with the same Name, so with duplicate names only the first one is updated.
        /// </summary>
        public static void CompareCommandMeta(EntityViewMetadata databaseMeta, WPFEntityViewMeta viewMeta)
        {
            foreach (var command in databaseMeta.Commands)
            {
                var viewCommand = viewMeta.Commands.FirstOrDefault(p => p.Name == command.Name);
                if (viewCommand != null)
                    ConfigCommandViewMeta(command, viewCommand);
                else
                {
                    viewCommand = new WPFCommand();
                    viewMeta.Commands.Add(viewCommand);
                    ConfigCommandViewMeta(command, viewCommand);
                }
            }
        }

        static void ConfigCommandViewMeta(CommandMetadata command, WPFCommand viewCommand)
        {
            if (!string.IsNullOrEmpty(command.Label))
                viewCommand.Label = command.Label;
            if (!string.IsNullOrEmpty(command.Name))
                viewCommand.Name = command.Name;
            if (!string.IsNullOrEmpty(command.ToolTip))
                viewCommand.ToolTip = command.ToolTip;
            if (!string.IsNullOrEmpty(command.ImageName))
                viewCommand.ImageName = command.ImageName;
            if (!string.IsNullOrEmpty(command.Gestures))
                viewCommand.Gestures = command.Gestures;
            viewCommand.DisplayMode = command.DisplayMode;
            viewCommand.GroupType = command.GroupType;
            viewCommand.Location = command.Location;
            viewCommand.IsOnlyAdmin = command.IsOnlyAdmin;
            viewCommand.IsVisible = command.IsVisible;
            viewCommand.OrderNo = command.OrderNo;
            // Type.GetType returns null for a name it cannot resolve, and that null replaces any
            // RuntimeType already set; types outside the calling assembly and mscorlib need an
            // assembly-qualified name.
            if (!string.IsNullOrEmpty(command.RuntimeType))
                viewCommand.RuntimeType = Type.GetType(command.RuntimeType);
        }

        public static void CompareChildrenPropertyViewMeta(EntityViewMetadata databaseMeta, WPFEntityViewMeta viewMeta)
        {
            foreach (var child in databaseMeta.ChildPropertys)
            {
                // Children are matched by the name of the property's child type. A view item
                // without PropertyMeta or ChildType never matches, and a matching item of another
                // class becomes null through the as cast, so in both cases a new item is appended.
                var childProperty = viewMeta.ChildrenProperties.FirstOrDefault(p => p.PropertyMeta?.ChildType?.Name == child.Name) as WPFChildrenPropertyViewMeta;
                if (childProperty != null)
                    ConfigChildrenProperty(child, childProperty);
                else
                {
                    childProperty = new WPFChildrenPropertyViewMeta();
                    viewMeta.ChildrenProperties.Add(childProperty);
                    ConfigChildrenProperty(child, childProperty);
                }
            }
        }

        static void ConfigChildrenProperty(EntityChildrenPropertyViewMetadata child, WPFChildrenPropertyViewMeta childProperty)
        {
            if (!string.IsNullOrEmpty(child.Label))
                childProperty.Label = child.Label;
            if (!string.IsNullOrEmpty(child.ViewGroup))
                childProperty.ViewGroup = child.ViewGroup;
            if (child.AttachType.HasValue)
                childProperty.AttachType = child.AttachType;
            childProperty.IsVisible = child.IsVisible;
            childProperty.OrderNo = child.OrderNo;
            childProperty.IsReadonly = child.IsReadonly;
        }

        public static void ComparePopertyViewMeta(EntityViewMetadata databaseMeta, WPFEntityViewMeta viewMeta)
        {
            foreach (var property in databaseMeta.Propertys)
            {
                // As with children, a matching entry that is not a WPFEntityPropertyViewMeta
                // yields null, and a new entry is appended beside it.
                var entityProperty = viewMeta.EntityProperties.FirstOrDefault(p => p.Name == property.Name) as WPFEntityPropertyViewMeta;
                if (entityProperty != null)
                    ConfigEntityProperty(property, entityProperty);
                else
                {
                    entityProperty = new WPFEntityPropertyViewMeta();
                    viewMeta.EntityProperties.Add(entityProperty);
                    ConfigEntityProperty(property, entityProperty);
                }
            }

            //Details
            var existGroups = new List<WPFDetailPropertyGroup>();
            // Groups are rebuilt rather than updated in place: the old list is snapshotted,
            // cleared and refilled in database order, reusing a view group whose GroupLabel equals
            // the database label. For example, view groups A, B, C and database groups C, D give C
            // (reused and reconfigured) then D (new). A and B are dropped, and two database groups
            // with one label would both add the same reused instance.
            existGroups.AddRange(viewMeta.DetailGroups);
            viewMeta.DetailGroups.Clear();

            foreach (var group in databaseMeta.Groups)
            {
                var groupViewMeta = existGroups.FirstOrDefault(p => p.GroupLabel == group.Label);
                if (groupViewMeta != null)
                {
                    viewMeta.DetailGroups.Add(groupViewMeta);
                    ConfigDetailPropertyGroup(group, groupViewMeta);
                }
                else
                {
                    groupViewMeta = new WPFDetailPropertyGroup();
                    viewMeta.DetailGroups.Add(groupViewMeta);
                    ConfigDetailPropertyGroup(group, groupViewMeta);
                }
            }
        }

        static void ConfigEntityProperty(EntityPropertyViewMetadata property, WPFEntityPropertyViewMeta entityProperty)
        {
            if (!string.IsNullOrEmpty(property.Label))
                entityProperty.Label = property.Label;
            if (!string.IsNullOrEmpty(property.EditorName))
                entityProperty.EditorName = property.EditorName;
            if (property.GridWidth.HasValue)
                entityProperty.GridWidth = property.GridWidth;
            if (property.DetailColumnsSpan.HasValue)
                entityProperty.DetailColumnsSpan = property.DetailColumnsSpan;
            if (property.DetailRowSpan.HasValue)
                entityProperty.DetailRowSpan = property.DetailRowSpan;
            if (property.DetailHeight.HasValue)
                entityProperty.DetailHeight = property.DetailHeight;
            // Square brackets become spaces and only the ends are trimmed, so "[Name]" gives
            // "Name" while inner brackets leave spaces behind.
            if (!string.IsNullOrEmpty(property.XPath))
                entityProperty.XPath = property.XPath.Replace('[', ' ').Replace(']', ' ').Trim();
            // Visibility maps onto ShowInWhere as all-or-nothing: visible sets List, Details,
            // Search and ReferenceSelector, replacing any combination already present.
            if (!property.IsVisible)
                entityProperty.ShowInWhere = ShowInWhere.None;
            else
                entityProperty.ShowInWhere = ShowInWhere.List | ShowInWhere.Details | ShowInWhere.Search | ShowInWhere.ReferenceSelector;
            entityProperty.OrderNo = (int)property.OrderNo;
            entityProperty.HideLabelInDetail = property.HideLabelInDetail;
            if (!string.IsNullOrEmpty(property.PropertyType))
                entityProperty.PropertyType = Type.GetType(property.PropertyType);
            // The JSON is read into the runtime type of the existing Config object. A view
            // property whose Config is null therefore receives no config, and a null
            // deserialization result keeps the old one.
            if (!string.IsNullOrEmpty(property.Config) && entityProperty.Config != null)
            {
                var config = Newtonsoft.Json.JsonConvert.DeserializeObject(property.Config, entityProperty.Config.GetType());
                if (config != null)
                    entityProperty.Config = config.CastTo<EditorConfig>();
            }
        }

        static void ConfigDetailPropertyGroup(DetailPropertyGroup group, WPFDetailPropertyGroup viewGroup)
        {
            if (!string.IsNullOrEmpty(group.Label))
                viewGroup.GroupLabel = group.Label;
            if (group.ColumnCount.HasValue)
                viewGroup.DetailColumnCount = group.ColumnCount;
            viewGroup.Collapsable = group.Collapsable;
        }

        public static void CompareEntityViewMeta(EntityViewMetadata databaseMeta, WPFEntityViewMeta viewMeta)
        {
            if (!string.IsNullOrEmpty(databaseMeta.Label))
                viewMeta.Label = databaseMeta.Label;
            if (databaseMeta.DetailColumnMaxWidth.HasValue)
                viewMeta.DetailColumnMaxWidth = databaseMeta.DetailColumnMaxWidth;
            if (databaseMeta.DetailColumnMinWidth.HasValue)
                viewMeta.DetailColumnMinWidth = databaseMeta.DetailColumnMinWidth;
            viewMeta.DetailColumnsCount = databaseMeta.DetailColumnsCount;
            viewMeta.NotAllowEdit = databaseMeta.NotAllowEdit;
            viewMeta.EditMode = databaseMeta.EditMode;
            viewMeta.IsLayoutChildrenHorizonal = databaseMeta.IsLayoutChildrenHorizonal;
        }
    }
}
