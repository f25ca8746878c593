/*
 * Opens a dialog for editing a push plug's configuration. It finds the sender class by assembly
 * name and class name among the loaded assemblies, and takes the ConfigType from the class's
 * SenderAttribute. That type is instantiated and initialized from the stored config text, then
 * shown in its details view. When the dialog closes with Result 0, config.ToString() is written
 * back to PushPlug.Config.
 */
using System;
using System.Linq;
using System.Reflection;
using CYVIVO.Common.Sender;
using CYVIVO.View.Workbench;
using CYVIVO.Wpf.Common.Configs;

namespace CYVIVO.Wpf.Common.Sender
{
    /// <summary>
    /// 推送插件的配置信息：在推送类的配置类型（SenderAttribute.ConfigType）的明细界面中编辑，确定后写回为配置的文本
    /// </summary>
    public class PushPlugConfigValueEditor : ConfigValueEditor
    {
        protected override void PopupEdit()
        {
            var pushPlug = this.Context.CurrentObject as PushPlug;
            // Only assemblies already loaded in the AppDomain are searched. The assembly's simple
            // name must equal DllName exactly, and PushClass must be a full type name; either
            // mismatch yields null.
            var senderType = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == pushPlug.DllName)?.GetType(pushPlug.PushClass);
            var configType = senderType?.GetCustomAttribute<SenderAttribute>()?.ConfigType;
            // Stops with a message when the assembly, the class, its attribute or its ConfigType
            // is not found.
            if (configType == null)
            {
                ClientRuntime.MessageService.ShowMessage("未找到推送类：{0} 的配置类型".L10nFormat(pushPlug.PushClass));
                return;
            }
            // The config type must derive from SenderConfg, or the cast throws.
            var config = (SenderConfg)Activator.CreateInstance(configType);
            config.Initialize(pushPlug.Config);
            var ui = new DetailsUITemplate(configType, "DetailsView").CreateUI();
            ui.MainView.Data = config;
            WorkbenchExtension.ShowDialog(ClientRuntime.Workbench, ui, w =>
            {
                w.Title = Meta.Label;
                w.Width = 600;
                w.Height = DialogHelper.GetHeight(ui.MainView.Meta);
                w.Closing += (s, e) =>
                {
                    // Edits reach PushPlug.Config only on Result 0; any other close discards them.
                    if (w.Result == 0) pushPlug.Config = config.ToString();
                };
            });
        }
    }
}
