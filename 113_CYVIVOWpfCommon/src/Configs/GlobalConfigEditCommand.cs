/*
 * Edits one GlobalConfig row from a list view. Category-based configs open a workbench view with
 * one detail per category. Plain configs open a modal dialog over a single value that is read from
 * and saved back through ConfigController as JSON. Saving validates first, then creates or updates
 * the stored Config and its first detail, and only after that updates the row.
 */
using DevExpress.Xpf.Bars;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.Global;
using CYVIVO.Domain;
using CYVIVO.Domain.Serialization.Json;
using CYVIVO.Domain.Validation;
using CYVIVO.View.Workbench;
using System;
using System.Linq;

namespace CYVIVO.Wpf.Common.Configs {
  [Command(Label = "修改", ImageName = "Edit", ToolTip = "修改配置项", GroupType = CommandGroupType.Default)]
  class GlobalConfigEditCommand : Command.ListViewCommand {
    /// <summary>
    /// Enabled only while the list's current row is a GlobalConfig.
    /// </summary>
    public override bool CanExecute(ListLogicalView view) {
      return view.Current as GlobalConfig != null;
    }
    public override void Execute(ListLogicalView view) {
      var source = view.Current as GlobalConfig;
      if (source.Config is IGlobalCategoryConfig) {
        CategoryConfig(source);
      } else {
        GlobalConfig(source);
      }
    }

    private void GlobalConfig(GlobalConfig source) {
      var template = new DetailsUITemplate(source.ValueType, "DetailsView");
      var ui = template.CreateUI();
      // Loads the stored JSON for this config type under entity type "G". If it fails to
      // deserialize, the error is ignored and a new instance of ValueType is used instead.
      var json = AppRuntime.Service.Resolve<ConfigController>().GetValue(source.Config.GetType().GetQualifiedName(), "G", null);
      ConfigValue value = null;
      try {
        value = DomainJsonConvert.DeserializeObject(json, source.ValueType, ConfigValueSerializerSettings.Settings, true) as ConfigValue;
      } catch { }
      if (value == null) {
        value = Activator.CreateInstance(source.ValueType) as ConfigValue;
      }
      ui.MainView.Data = value;

      WorkbenchExtension.ShowDialog(ClientRuntime.Workbench, ui, w => {
        w.Title = "配置".L10N() + Meta.Label;
        w.MinWidth = 400;
        w.Height = DialogHelper.GetHeight(ui.MainView.Meta);
        w.Width = 600;
        // Handling Closing rather than Closed lets a failed save cancel the close, so the dialog
        // stays open with the edits after the error alert.
        w.Closing += (s, e) => {
          if (w.Result == 0) {
            try {
              var brokenRules = EntityValidator.Validate(value);
              if (brokenRules.Any()) throw new ValidationException(brokenRules.ToString());
              // A missing record is created as new, with a generated id and entity type "G"; an
              // existing record is marked Modified so that Save updates it.
              var configBase = AppRuntime.Service.Resolve<ConfigController>().Get(source.TypeName);
              if (configBase == null) {
                configBase = new Config();
                configBase.GenerateId();
                configBase.PersistenceStatus = PersistenceStatus.New;
                configBase.TypeName = source.TypeName;
                configBase.EntityType = "G";
              } else {
                configBase.PersistenceStatus = PersistenceStatus.Modified;
              }
              // Only the first detail holds the value; a record with no details gets one added
              // before the value is serialized into it.
              var detail = configBase.ConfigDetailList.FirstOrDefault();
              if (detail == null) {
                detail = new ConfigDetail();
                configBase.ConfigDetailList.Add(detail);
              }
              detail.Value = Domain.Serialization.Json.DomainJsonConvert.SerializeObject(value, ConfigValueSerializerSettings.Settings);
              RepositoryFactory.Save(configBase);
              // The row is updated only after a successful save, so a failed validation or save
              // leaves the list unchanged.
              source.ConfigValue = value;
              source.MarkSaved();
            } catch (Exception ex) {
              e.Cancel = true;
              ex.Alert();
            }
          }
        };
      });
    }
    private void CategoryConfig(GlobalConfig source) {
      var key = ClientRuntime.Workbench.CreateKey(GlobalConfigViewConfig.EntityTypeConfigView, typeof(GlobalConfig), source);
      ClientRuntime.Workbench.ShowView(key, view => {
        var config = new GlobalConfig();
        var template = new DetailsUITemplate(typeof(GlobalConfig), GlobalConfigViewConfig.EntityTypeConfigView);
        // The view edits a deep clone of the row. Config, ValueType and CategoryType are then set
        // from the source explicitly.
        config.Clone(source, Domain.CloneOptions.DeepClone());
        config.Config = source.Config;
        config.ValueType = source.ValueType;
        config.CategoryType = source.CategoryType;
        var configBase = AppRuntime.Service.Resolve<ConfigController>().Get(source.Config.GetType().GetQualifiedName());
        if (configBase != null) {
          // Each stored detail becomes one GlobalConfigDetail that keeps its id and category; a
          // detail whose JSON cannot be read gets a null Value.
          foreach (ConfigDetail detail in configBase.ConfigDetailList) {
            ConfigValue value = null;
            try {
              value = DomainJsonConvert.DeserializeObject(detail.Value, source.ValueType, ConfigValueSerializerSettings.Settings, true) as ConfigValue;
            } catch { }
            config.DetailList.Add(new GlobalConfigDetail() { Id = detail.Id, CategoryKey = detail.Category, Value = value });
          }
        }
        var ui = template.CreateUI();
        ui.MainView.Data = config;
        foreach (var v in ui.MainView.ChildrenViews) {
          v.IsReadOnly = ReadOnlyStatus.Writable;
        }
        (ui.MainView.Data as IDirtyAware).MarkSaved();
        view.Title = "配置项维护".L10N();
        return ui;
      });
    }
  }
}
