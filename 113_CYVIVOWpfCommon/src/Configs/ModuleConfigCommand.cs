/*
 * Opens a workbench list of ModuleConfig records limited to the entity type of the view the
 * command runs from.
 */
using DevExpress.Xpf.Bars;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.Module;
using CYVIVO.Wpf.Command;
using CYVIVO.View.Workbench;
using CYVIVO.ManagedProperty;
using System;

namespace CYVIVO.Wpf.Common.Configs {
  [Command(Label = "配置项", ImageName = "ListConfig", ToolTip = "配置项", GroupType = CommandGroupType.Create)]
  public class ModuleConfigCommand : Command.ViewCommand {
    public override void Execute(LogicalView view) {
      // The key includes the entity type name, so each entity type gets its own list view.
      var key = ClientRuntime.Workbench.CreateKey("ListView" + view.EntityType.Name, typeof(ModuleConfig));
      ClientRuntime.Workbench.ShowView(key, v => {
        var listUI = new ListUITemplate(typeof(ModuleConfig), "ListView").CreateUI();
        // Before each query, the data provider sets the criteria's EntityType to the source view's
        // qualified entity type name, so the list holds only that type's configs.
        listUI.MainView.QueryView.DataProvider = c => {
          (c as ModuleConfigCriteria).EntityType = view.EntityType.GetQualifiedName();
          return (c as ModuleConfigCriteria).GetList(); 
        };
        listUI.MainView.QueryView.TryExecuteQuery();
        v.Title = view.Meta.Label.L10N() + " - " + "配置项".L10N();
        return listUI;
      });
    }
  }
}
