/*
 * Copies a logical view's view metadata into an EntityViewMetadataVer record so it can be edited
 * as data. AssignMetaValues is the entry point. It copies the entity-level settings, fetches a
 * version number, then merges entity properties, children properties and commands. Each merge
 * matches an existing record by a key (Name, or Label for groups), updates it in place, or else
 * creates and appends a new record. For query views, the two query-view methods run afterwards to
 * rebuild the command list and add condition-only properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.View;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf;
using CYVIVO.MetaModel.View;
using CYVIVO.Services;
using CYVIVO.Mda;
using System.Xaml;
using Newtonsoft.Json;
using CYVIVO.Common;
using CYVIVO.Common.DataSync;
using CYVIVO.Common.Discriminator;
using CYVIVO.Common.InvOrg;
using CYVIVO.Common.TimeStamp;
using CYVIVO.Common.Version;
using CYVIVO.Mda.Metadatas.Views;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf.Mda.ViewMetadatas.Commands
{
	public class MetaValuesAssignmentMethod
	{
		/// <summary>
		/// Order matters here. GetVesionNo is keyed on EntityType and ViewGroup, and
		/// AssignEntityMetaValues sets those first; calling it earlier would look up whatever
		/// values data already held.
		/// </summary>
		public static void AssignMetaValues(LogicalView view, EntityViewMetadataVer data)
		{
			AssignEntityMetaValues(view.Meta, data);
			var ver = ((IServiceResolver)AppRuntime.Service).Resolve<ViewMetadatasController>().GetVesionNo(data.EntityType, data.ViewGroup);			 
			// When no version is found, VersionNo keeps its existing value.
			if (ver != null)
				data.VersionNo = ver.VersionNo;
			AssignEntityPropertyValues(view.Meta, data);
			AssignEntityChildrenPropertyValues(view.Meta, data);
			AssignCommandValues(view.Meta, data);
		}

		private static void AssignCommandValues(WPFEntityViewMeta meta, EntityViewMetadataVer data)
		{
			// Commands are matched by Name. A meta command with no matching record gets a new
			// CommandMetadataVer appended, and records for commands no longer in the meta stay in
			// data.Commands unchanged.
			foreach (var command in meta.Commands)
			{
				var viewCommand = data.Commands?.Where(p => p.Name == command.Name).FirstOrDefault();
				if (viewCommand != null)
				{
					ConfigCommands(command, viewCommand);
				}
				else
				{
					var tempCommand = new CommandMetadataVer();
					data.Commands?.Add(tempCommand);
					ConfigCommands(command, tempCommand);
				}
			}
		}

		private static void ConfigCommands(WPFCommand command, CommandMetadataVer viewCommand)
		{
			// Hierarchy is written only when the meta command has entries. It is stored as the
			// runtime type name of the hierarchy object, not its contents, and with no entries the
			// record keeps its previous Hierarchy.
			if (command.Hierarchy.Count() > 0)
			{
				viewCommand.Hierarchy = command.Hierarchy.GetType().ToString();
			}
			viewCommand.Label = command.Label;
			viewCommand.ToolTip = command.ToolTip;
			viewCommand.ImageName = command.ImageName;
			viewCommand.Gestures = command.Gestures;
			viewCommand.DisplayMode = command.DisplayMode;
			viewCommand.RuntimeType = command.RuntimeType.GetQualifiedName();
			viewCommand.Name = command.Name;
			viewCommand.GroupType = command.GroupType;
			viewCommand.Location = command.Location;
			viewCommand.IsOnlyAdmin = command.IsOnlyAdmin;
			viewCommand.IsVisible = command.IsVisible;
			viewCommand.OrderNo = command.OrderNo;
		}

		private static void AssignEntityChildrenPropertyValues(WPFEntityViewMeta meta, EntityViewMetadataVer data)
		{
			foreach (var child in meta.ChildrenProperties)
			{
				// The lookup compares Name against ChildType.Name, which is what
				// ConfigEntityChildrenProperty writes.
				var childProperty = data.ChildPropertys?.Where(p => p.Name == child.PropertyMeta?.ChildType?.Name).FirstOrDefault();
				if (childProperty != null)
				{
					ConfigEntityChildrenProperty(child, childProperty);
				}
				else
				{
					var tempProperty = new EntityChildrenPropertyViewMetadataVer();
					data.ChildPropertys?.Add(tempProperty);
					ConfigEntityChildrenProperty(child, tempProperty);
				}
			}
		}

		private static void ConfigEntityChildrenProperty(ChildrenPropertyViewMeta child, EntityChildrenPropertyViewMetadataVer childProperty)
		{
			childProperty.Name = child.PropertyMeta?.ChildType?.Name;
			childProperty.Label = child.Label;
			childProperty.ViewGroup = child.ViewGroup;
			childProperty.AttachType = child.AttachType;
			childProperty.IsVisible = child.IsVisible;
			childProperty.OrderNo = child.OrderNo;
			childProperty.IsReadonly = child.IsReadonly;
		}

		private static void AssignEntityPropertyValues(WPFEntityViewMeta meta, EntityViewMetadataVer data)
		{
			// Adds the id, audit and system properties to the static
			// EntityConvention.ExceptConfigProperties collection before it is used below. Because
			// the collection is shared, these additions stay for every later user of it.
			ExceptViewMetaConfigProperties();

			// This LINQ query is deferred, so the Except and Select run again for each Contains
			// check in the loop below.
			var properties = meta.EntityMeta.ManagedProperties.GetProperties().Except(EntityConvention.ExceptConfigProperties).Select(p => p.Name);

			// Only view properties whose names survive the exclusion are merged. For example, an
			// Id or CreateDate column is skipped even if the view shows it.
			foreach (var property in meta.EntityProperties.Where(p => properties.Contains(p.Name)))
			{
				var entityProperty = data.Propertys?.Where(p => p.Name == property.Name).FirstOrDefault();
				if (entityProperty != null)
				{
					ConfigEntityProperty(property.CastTo<WPFEntityPropertyViewMeta>(), entityProperty);
				}
				else
				{
					var tempProperty = new EntityPropertyViewMetadataVer();
					data.Propertys.Add(tempProperty);
					ConfigEntityProperty(property.CastTo<WPFEntityPropertyViewMeta>(), tempProperty);
				}
			}

			// Groups are matched by Label, not by an id. Properties are linked to a group only
			// when its record is newly created; an existing group keeps whatever properties
			// already point to it.
			foreach (var group in meta.DetailGroups)
			{
				var viewGroup = data.Groups?.Where(p => p.Label == group.GroupLabel).FirstOrDefault();
				if (viewGroup != null)
				{
					ConfigDetailGroups(group, viewGroup);
				}
				else
				{
					var temp = new DetailPropertyGroupVer();
					data.Groups?.Add(temp);
					ConfigDetailGroups(group, temp);
					// This runs after the property loop above, so properties just appended to
					// data.Propertys can be found by name.
					AssignDetailGroupToPropertyGroup(data, group, temp);
				}
			}
		}

		private static void ExceptViewMetaConfigProperties()
		{
			EntityConvention.ExceptConfigProperties.Add(Entity.IdProperty);
			EntityConvention.ExceptConfigProperties.Add(Entity.TreePIdProperty);
			EntityConvention.ExceptConfigProperties.Add(DataEntity.CreateByProperty);
			EntityConvention.ExceptConfigProperties.Add(DataEntity.CreateDateProperty);
			EntityConvention.ExceptConfigProperties.Add(DataEntity.UpdateByProperty);
			EntityConvention.ExceptConfigProperties.Add(DataEntity.UpdateDateProperty);
			EntityConvention.ExceptConfigProperties.Add(DataEntity.CreateByNameProperty);
			EntityConvention.ExceptConfigProperties.Add(DataEntity.UpdateByNameProperty);
			EntityConvention.ExceptConfigProperties.Add(PhantomEntityExtension.IS_PHANTOMProperty);
			EntityConvention.ExceptConfigProperties.Add(VersionExtension.SOURCE_ID_Property);
			EntityConvention.ExceptConfigProperties.Add(VersionExtension.VERSION_Property);
			EntityConvention.ExceptConfigProperties.Add(TimeStampExtension.TIME_STAMPProperty);
			EntityConvention.ExceptConfigProperties.Add(InvOrgIdExtension.INV_ORG_IDProperty);
			EntityConvention.ExceptConfigProperties.Add(DiscriminatorExtension.DiscriminatorProperty);
			EntityConvention.ExceptConfigProperties.Add(DataSyncExtension.SYNC_IDProperty);
		}

		private static void AssignDetailGroupToPropertyGroup(EntityViewMetadataVer data, WPFDetailPropertyGroup viewGroup, DetailPropertyGroupVer group)
		{
			if (viewGroup.Properties.Count > 0)
			{
				foreach (var item in viewGroup.Properties)
				{
					// A group member with no property record of the same name is skipped without
					// error.
					var property = data.Propertys.FirstOrDefault(p => p.Name == item.Name);
					if (property != null)
						property.Group = group;
				}
			}
		}

		private static void ConfigDetailGroups(WPFDetailPropertyGroup group, DetailPropertyGroupVer viewGroup)
		{
			viewGroup.Label = group.GroupLabel;
			viewGroup.ColumnCount = group.DetailColumnCount;
			viewGroup.Collapsable = group.Collapsable;
			// A new id is generated on every configure call, including for groups that already
			// existed.
			viewGroup.GenerateId();
		}

        private static void ConfigEntityProperty(WPFEntityPropertyViewMeta entityProperty, EntityPropertyViewMetadataVer property)
		{
			property.Name = entityProperty.Name;
			property.Label = entityProperty.Label;
			property.EditorName = entityProperty.EditorName;
			property.GridWidth = entityProperty.GridWidth;
			property.DetailColumnsSpan = entityProperty.DetailColumnsSpan;
			property.DetailRowSpan = entityProperty.DetailRowSpan;
			property.DetailHeight = entityProperty.DetailHeight;
			property.XPath = entityProperty.XPath;
			property.PropertyType = entityProperty.PropertyType.GetQualifiedName();
			property.IsVisible = entityProperty.IsVisible;
			// Config is kept twice: serialized to a JSON string, and as the original object under
			// LocalContext["Config"].
			property.Config = JsonConvert.SerializeObject(entityProperty.Config);
			property.LocalContext["Config"] = entityProperty.Config;
			// A null OrderNo is stored as 0.
			property.OrderNo = entityProperty.OrderNo ?? 0;
			property.HideLabelInDetail = entityProperty.HideLabelInDetail;
			property.IsReference = entityProperty.IsReference;
		}

		private static void AssignEntityMetaValues(WPFEntityViewMeta meta, EntityViewMetadataVer data)
		{
			// EntityType and ViewGroup become the lookup key for the version number in
			// AssignMetaValues.
			data.EntityType = meta.EntityType.GetQualifiedName();
			data.ViewGroup = meta.ViewGroup;
			data.Name = meta.Name;
			data.Label = meta.Label;
			data.DetailColumnMaxWidth = meta.DetailColumnMaxWidth;
			data.DetailColumnMinWidth = meta.DetailColumnMinWidth;
			data.DetailColumnsCount = meta.DetailColumnsCount;
			data.NotAllowEdit = meta.NotAllowEdit;
			data.EditMode = meta.EditMode;
			data.IsLayoutChildrenHorizonal = meta.IsLayoutChildrenHorizonal;
		}


		public static void AssignQueryViewCommandMetas(QueryLogicalView view, EntityViewMetadataVer data)
		{
			// Rebuilds data.Commands in the order of view.Commands. Existing records are copied
			// aside and the list is cleared; each view command then reuses its old record (matched
			// by Name) or gets a new one. Example: with records A and B and view commands B and C,
			// the result is B (updated), then C (new), and A is dropped.
			var list = new EntityList<CommandMetadataVer>();
			list.AddRange(data.Commands);
			data.Commands.Clear();
			foreach (var command in view.Commands)
			{
				var viewCommand = list?.Where(p => p.Name == command.Meta.Name).FirstOrDefault();
				if (viewCommand != null)
				{
					data.Commands?.Add(viewCommand);
					ConfigCommands(command.Meta, viewCommand);
				}
				else
				{
					var tempCommand = new CommandMetadataVer();
					data.Commands?.Add(tempCommand);
					ConfigCommands(command.Meta, tempCommand);
				}
			}
		}
		public static void AssignQueryViewPropertyMetas(QueryLogicalView view, EntityViewMetadataVer data)
		{
			// Only properties with ShowInWhere.OnlyCondition are merged here, updating a record of
			// the same Name or appending a new one. Unlike in AssignEntityPropertyValues, they
			// pass through no exclusion filter.
			foreach (var entityProperty in view.Meta.EntityProperties.Where(p => p.ShowInWhere == ShowInWhere.OnlyCondition).ToList())
			{
				var propertyConfig = data.Propertys?.Where(p => p.Name == entityProperty.Name).FirstOrDefault();
				if (propertyConfig != null)
				{
					ConfigEntityProperty(entityProperty.CastTo<WPFEntityPropertyViewMeta>(), propertyConfig);
				}
				else
				{
					var tempProperty = new EntityPropertyViewMetadataVer();
					data.Propertys?.Add(tempProperty);
					ConfigEntityProperty(entityProperty.CastTo<WPFEntityPropertyViewMeta>(), tempProperty);
				}
			}
		}
    }
}
