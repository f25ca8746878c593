/*
 * A list-view command opens an editor for the selected ModuleConfig and picks one of two paths by
 * whether its Config object implements IModuleConfig. That path shows a modal dialog for a single
 * ConfigValue read from the default category row, then validates and saves it when the dialog
 * closes with Result 0. The other path opens a workbench details view on a deep clone of the
 * selection, whose detail list is filled from every stored ConfigDetail row. Closing that view
 * asks for confirmation while the clone or its list still has unsaved edits.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Security;
using CYVIVO;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.Module;
using CYVIVO.Domain;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Security;
using CYVIVO.Services;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Command;
namespace CYVIVO.Wpf.Common.Configs
{
	[Command(Label = "修改", ImageName = "Edit", ToolTip = "修改配置项", GroupType = CommandGroupType.Context)]
	[AllowAnonymous]
	internal class ModuleConfigEditCommand : ListViewCommand
	{
		public override bool CanExecute(ListLogicalView view)
		{
			return view.Current is ModuleConfig;
		}

		public override void Execute(ListLogicalView view)
		{
			ModuleConfig moduleConfig = view.Current as ModuleConfig;
			if (moduleConfig.Config is IModuleConfig)
			{
				this.EntityTypeConfig(moduleConfig);
			}
			else
			{
				this.CategoryConfig(moduleConfig);
			}
		}

		private void EntityTypeConfig(ModuleConfig source)
		{
			DetailsUITemplate detailsUITemplate = new DetailsUITemplate(source.ValueType, "DetailsView", null);
			ControlResult controlResult = detailsUITemplate.CreateUI();
			ConfigController configController = AppRuntime.Service.Resolve<ConfigController>();
			string storedValue = configController.GetValue(source.Config.GetType().GetQualifiedName(), source.EntityType, DefaultCategory.Default);
			ConfigValue configValue = null;
			try
			{
				// Any deserialization exception is swallowed, so a stored value that cannot be
				// read is treated like a missing one.
				configValue = (DomainJsonConvert.DeserializeObject(storedValue, source.ValueType, ConfigValueSerializerSettings.Settings, true) as ConfigValue);
			}
			catch
			{
			}
			if (configValue == null)
			{
				// The fallback is a new instance of ValueType, made with its parameterless
				// constructor.
				configValue = (Activator.CreateInstance(source.ValueType) as ConfigValue);
			}
			controlResult.MainView.Data = configValue;
			ClientRuntime.Workbench.ShowDialog(controlResult, delegate(IDialogContent w)
			{
				w.Title = "配置".L10N() + this.Meta.Label.L10N();
				w.MinWidth = 400.0;
				w.Height = (double)DialogHelper.GetHeight(controlResult.MainView.Meta);
				w.Width = 600.0;
				w.Closing += delegate(object s, CancelEventArgs e)
				{
					// Only a close with Result 0 validates and saves; any other result closes the
					// dialog without writing.
					if (w.Result == 0)
					{
						try
						{
							BrokenRulesCollection brokenRulesCollection = EntityValidator.Validate(configValue);
							bool hasBrokenRules = brokenRulesCollection.Any<BrokenRule>();
							if (hasBrokenRules)
							{
								// Broken rules are raised as an exception so the catch below
								// handles them the same way as a failed save.
								throw new ValidationException(brokenRulesCollection.ToString());
							}
							Config config = AppRuntime.Service.Resolve<ConfigController>().Get(source.TypeName, source.EntityType);
							bool isNewConfig = config == null;
							if (isNewConfig)
							{
								config = new Config();
								config.GenerateId();
								config.PersistenceStatus = PersistenceStatus.New;
								config.EntityType = source.EntityType;
								config.TypeName = source.TypeName;
							}
							else
							{
								config.PersistenceStatus = PersistenceStatus.Modified;
							}
							// Only the stored row of the default category is rewritten; rows of
							// other categories are left as they are.
							ConfigDetail configDetail = config.ConfigDetailList.FirstOrDefault<ConfigDetail>((ConfigDetail p) => object.Equals(p.Category, DefaultCategory.Default.Id));
							bool isNewDetail = configDetail == null;
							if (isNewDetail)
							{
								configDetail = new ConfigDetail();
								config.ConfigDetailList.Add(configDetail);
							}
							configDetail.Category = DefaultCategory.Default.Id;
							configDetail.Value = DomainJsonConvert.SerializeObject(configValue, ConfigValueSerializerSettings.Settings);
							RepositoryFactory.Save(config);
							// The source row takes the new value only after the save succeeded.
							source.ConfigValue = configValue;
							source.MarkSaved();
						}
						catch (Exception ex)
						{
							// Cancelling the close keeps the dialog open with the user's input
							// while the error is shown.
							e.Cancel = true;
							ex.Alert();
						}
					}
				};
			});
		}

		private void CategoryConfig(ModuleConfig source)
		{
			string key = ClientRuntime.Workbench.CreateKey("DetailsView", typeof(ModuleConfig), source);
			ClientRuntime.Workbench.ShowView(key, delegate(IViewContent view)
			{
				ModuleConfig moduleConfig = new ModuleConfig();
				DetailsUITemplate detailsUITemplate = new DetailsUITemplate(typeof(ModuleConfig), "DetailsView", null);
				// Edits go to a deep clone, so the selected list row stays unchanged until a save.
				// Config, CategoryType and ValueType are assigned from the source after the clone.
				moduleConfig.Clone(source, CloneOptions.DeepClone());
				moduleConfig.Config = source.Config;
				moduleConfig.CategoryType = source.CategoryType;
				moduleConfig.ValueType = source.ValueType;
				ConfigController configController = AppRuntime.Service.Resolve<ConfigController>();
				Config config = configController.Get(source.Config.GetType().GetQualifiedName(), source.EntityType);
				bool configExists = config != null;
				if (configExists)
				{
					foreach (ConfigDetail storedDetail in config.ConfigDetailList)
					{
						ConfigValue configValue = null;
						try
						{
							// A row whose value cannot be read is still listed, with a null Value.
							configValue = (DomainJsonConvert.DeserializeObject(storedDetail.Value, source.ValueType, ConfigValueSerializerSettings.Settings, true) as ConfigValue);
						}
						catch
						{
						}
						moduleConfig.DetailList.Add(new ModuleConfigDetail
						{
							Id = storedDetail.Id,
							CategoryKey = storedDetail.Category,
							Value = configValue,
							ModuleConfig = moduleConfig
						});
					}
				}
				// The freshly loaded rows are marked saved so that loading them does not count as
				// an edit in the Closing check.
				moduleConfig.DetailList.MarkSaved();
				ControlResult controlResult = detailsUITemplate.CreateUI();
				controlResult.MainView.Data = moduleConfig;
				foreach (LogicalView childView in controlResult.MainView.ChildrenViews)
				{
					// Each child view is set to read-write so the detail rows can be edited.
					childView.IsReadOnly = ReadOnlyStatus.Readwrite;
				}
				(controlResult.MainView.Data as IDirtyAware).MarkSaved();
				view.Title = "配置项维护".L10N();
				view.Closing += delegate(object m, CancelEventArgs n)
				{
					// The same two dirty flags the save commands clear decide whether closing
					// needs confirmation.
					bool hasUnsavedChanges = moduleConfig.IsDirty || moduleConfig.DetailList.IsDirty;
					if (hasUnsavedChanges)
					{
						// Declining the question cancels the close and leaves the view open.
						bool stayOpen = !ClientRuntime.MessageService.AskQuestion("数据未保存，是否继续退出?".L10N(), "保存提示".L10N());
						if (stayOpen)
						{
							n.Cancel = true;
						}
					}
				};
				return controlResult;
			});
		}
	}
}
