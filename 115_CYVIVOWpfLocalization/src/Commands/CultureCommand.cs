/*
 * Opens the culture list in the workbench under a key built from "ListView" and the Culture type.
 * The callback builds the list UI from a ListUITemplate and sets the localized tab title.
 */
using CYVIVO.Domain;
using CYVIVO.Wpf.Command;
using CYVIVO.View.Workbench;
using CYVIVO.Localization;
using CYVIVO.Services;
using CYVIVO.Wpf.Workbench;
using CYVIVO.Wpf.Controls;

namespace CYVIVO.Wpf.Localization.Commands
{
    /// <summary>
    /// 文化管理界面
    /// </summary>
    [Command(Label = "文化维护", ToolTip = "文化维护", GroupType = CommandGroupType.Menus)]
    public class CultureCommand : ClientCommand
    {
        /// <summary>
        /// 执行
        /// </summary>
        protected override void ExecuteCore()
        {
            // The key ties the shown view to the Culture list, so repeated calls with the same
            // arguments produce the same key.
            string key = ClientRuntime.Workbench.CreateKey("ListView", typeof(Culture));
            ClientRuntime.Workbench.ShowView(key, (IViewContent v) =>
            {
                // The view name "ListView" here matches the one used to build the key above.
                ListUITemplate template = new ListUITemplate(typeof(Culture), "ListView");
                ControlResult result = template.CreateUI();
                v.Title = "文化".L10N();
                return result;
            });
        }
    }
}
