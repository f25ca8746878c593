/*
 * Two save commands for a module configuration detail view write the edited ModuleConfig back to
 * its stored Config record. Each looks the Config up by type name and entity type through
 * ConfigController, creates it with status New when none exists and otherwise flags it Modified,
 * serializes values to JSON with ConfigValueSerializerSettings, saves through RepositoryFactory
 * and then clears the dirty flags of the detail list and the data. The first writes one value into
 * the default category row. The second mirrors the whole detail list and stops at the first row
 * whose value is empty or cannot be serialized.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.Module;
using CYVIVO.Domain;
using CYVIVO.Wpf;
using CYVIVO.Wpf.Command;
using CYVIVO.View.Workbench;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Wpf.Common.Configs.Module
{
	[Command(ImageName = "SaveEntity", Label = "保存", ToolTip = "保存", GroupType = CommandGroupType.Context)]
	internal class ModuleConfigEditSaveCommand : DetailViewCommand
	{
		public override bool CanExecute(DetailLogicalView view)
		{
			ModuleConfig moduleConfig = view.Current as ModuleConfig;
			// Save is enabled only while the entity or its detail list has unsaved edits; Execute
			// clears both flags, so the command turns itself off after a successful save.
			return moduleConfig != null && (moduleConfig.IsDirty || moduleConfig.DetailList.IsDirty);
		}

		public override void Execute(DetailLogicalView view)
		{
			ConfigController configController = AppRuntime.Service.Resolve<ConfigController>();
			ModuleConfig moduleConfig = view.Data as ModuleConfig;
			Config config = configController.Get(moduleConfig.TypeName, moduleConfig.EntityType);
			bool isNewConfig = config == null;
			if (isNewConfig)
			{
				config = new Config();
				// A new Config gets its id and the New status before any detail is attached to it.
				config.GenerateId();
				config.PersistenceStatus = PersistenceStatus.New;
				config.EntityType = moduleConfig.EntityType;
				config.TypeName = moduleConfig.TypeName;
			}
			else
			{
				config.PersistenceStatus = PersistenceStatus.Modified;
			}
			// Only the stored row of the default category is rewritten; rows of other categories are left as they are.
			ConfigDetail configDetail = config.ConfigDetailList.FirstOrDefault<ConfigDetail>((ConfigDetail p) => object.Equals(p.Category, DefaultCategory.Default.Id));
			bool isNewDetail = configDetail == null;
			if (isNewDetail)
			{
				configDetail = new ConfigDetail();
				config.ConfigDetailList.Add(configDetail);
			}
			configDetail.Category = DefaultCategory.Default.Id;
			// The value is written with the same serializer settings the edit command uses to read
			// it back.
			configDetail.Value = DomainJsonConvert.SerializeObject(moduleConfig.ConfigValue, ConfigValueSerializerSettings.Settings);
			RepositoryFactory.Save(config);
			// Both the list and the entity are marked saved, because CanExecute checks both dirty
			// flags.
			moduleConfig.DetailList.MarkSaved();
            view.Data.MarkSaved();
		}
	}

	[Command(ImageName = "Save", Label = "保存", ToolTip = "保存", GroupType = CommandGroupType.Context)]
	internal class ModuleCategoryConfigEditSaveCommand : DetailViewCommand
	{
		public override bool CanExecute(DetailLogicalView view)
		{
			ModuleConfig moduleConfig = view.Current as ModuleConfig;
			return moduleConfig != null && (moduleConfig.IsDirty || moduleConfig.DetailList.IsDirty);
		}

		public override void Execute(DetailLogicalView view)
		{
			ConfigController configController = AppRuntime.Service.Resolve<ConfigController>();
			ModuleConfig moduleConfig = view.Data as ModuleConfig;
			Config cfg = configController.Get(moduleConfig.TypeName, moduleConfig.EntityType);
			bool isNewConfig = cfg == null;
			if (isNewConfig)
			{
				cfg = new Config();
				cfg.GenerateId();
				cfg.PersistenceStatus = PersistenceStatus.New;
				cfg.EntityType = moduleConfig.EntityType;
				cfg.TypeName = moduleConfig.TypeName;
			}
			else
			{
				cfg.PersistenceStatus = PersistenceStatus.Modified;
			}
			// Stored rows whose id matches no row in the edited list are removed first. For
			// example, stored ids A, B, C and edited rows A, C leave B to be removed. ToList
			// copies the matches so the collection is not changed while it is being enumerated.
			cfg.ConfigDetailList.Where(delegate(ConfigDetail p)
			{
				return !moduleConfig.DetailList.Any((ModuleConfigDetail d) => object.Equals(p.GetId(), d.GetId()));
			}).ToList<ConfigDetail>().ForEach(delegate(ConfigDetail d)
			{
				cfg.ConfigDetailList.Remove(d);
			});
			using (IEnumerator<ModuleConfigDetail> enumerator = moduleConfig.DetailList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ModuleConfigDetail item = enumerator.Current;
					string serializedValue = null;
					bool valueMissing = item.Value == null;
					// A row without a value ends the save before RepositoryFactory.Save is
					// reached. The message shows a 1-based row number, so index 2 is reported as
					// row 3.
					if (valueMissing)
					{
						int rowIndex = moduleConfig.DetailList.IndexOf(item);
						ClientRuntime.MessageService.ShowError("第[{0}]行值不能为空".FormatArgs(new object[]
						{
							rowIndex + 1
						}));
						return;
					}
					else
					{
						try
						{
							// A serialization failure also ends the save, and the exception text
							// is appended to the row message.
							serializedValue = DomainJsonConvert.SerializeObject(item.Value, ConfigValueSerializerSettings.Settings);
						}
						catch (Exception ex)
						{
							int rowIndex = moduleConfig.DetailList.IndexOf(item);
							ClientRuntime.MessageService.ShowError("第[{0}]行值不能序列化:".FormatArgs(new object[]
							{
								rowIndex + 1
							}) + ex.Message);
							return;
						}
						// An edited row is matched to its stored row by Id; a row with no match
						// gets a new ConfigDetail appended to the Config.
						ConfigDetail configDetail = cfg.ConfigDetailList.FirstOrDefault((ConfigDetail p) => object.Equals(p.Id, item.Id));
						bool isNewDetail = configDetail == null;
						if (isNewDetail)
						{
							configDetail = new ConfigDetail();
							cfg.ConfigDetailList.Add(configDetail);
						}
						// Category and value are overwritten on matched rows as well as on new
						// ones.
						configDetail.Category = item.CategoryKey;
						configDetail.Value = serializedValue;
					}
				}
			}
			// Reached only when every row has a value that serialized.
			RepositoryFactory.Save(cfg);
			moduleConfig.DetailList.MarkSaved();
            view.Data.MarkSaved();
		}
	}

}
