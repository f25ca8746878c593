/*
 * Describes a command class through an attribute and turns that description into the WPFCommand
 * that view metadata uses. CreateCommand reads the attribute, including one inherited from a base
 * class, and fills each WPFCommand field from it. When a field has no value it falls back to the
 * type's name, null or a fixed default.
 */
using System;
using CYVIVO.MetaModel.View;

namespace CYVIVO
{
    /// <summary>
    /// 桌面客户端命令的说明：标签、图标、提示、分组、快捷键与位置。
    /// 视图用命令类型加入命令时（View.UseCommands(typeof(XxxCommand))），视图元数据中的命令（WPFCommand）取这里的设置。
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class CommandAttribute : Attribute
    {
        /// <summary>显示名</summary>
        public string Label { get; set; }

        /// <summary>图标名</summary>
        public string ImageName { get; set; }

        /// <summary>提示</summary>
        public string ToolTip { get; set; }

        /// <summary>分组（<see cref="CommandGroupType"/>），工具栏按它从小到大排放</summary>
        public int GroupType { get; set; }

        /// <summary>快捷键，如 Ctrl+S</summary>
        public string Gestures { get; set; }

        /// <summary>生成的控件的位置</summary>
        public CommandLocation Location { get; set; }

        /// <summary>子菜单的层级（同层级的命令放进一个下拉按钮）</summary>
        public string Hierarchy { get; set; }

        /// <summary>显示方式</summary>
        public CommandDisplayMode DisplayMode { get; set; }

        /// <summary>是否只有管理员可用</summary>
        public bool IsOnlyAdmin { get; set; }

        /// <summary>
        /// 命令类型在视图元数据中的命令：名称为类型的完整名称，其余取类型上的本特性（没有时标签为类名）
        /// </summary>
        public static WPFCommand CreateCommand(Type commandType)
        {
            // The inherit flag lets a subclass with no attribute of its own pick up its base
            // class's attribute.
            var attribute = (CommandAttribute)GetCustomAttribute(commandType, typeof(CommandAttribute), true);
            // Example: [Command(Label = "保存")] on SaveCommand gives label and tooltip 保存. With no
            // attribute at all, the label is "SaveCommand", the tooltip is null, GroupType is 0
            // and Location is Toolbar. The ?? fallbacks for enums apply only when the attribute is
            // missing, not when it omits a property.
            return new WPFCommand
            {
                Name = commandType.FullName,
                RuntimeType = commandType,
                Label = attribute?.Label ?? commandType.Name,
                ImageName = attribute?.ImageName,
                ToolTip = attribute?.ToolTip ?? attribute?.Label,
                GroupType = attribute?.GroupType ?? 0,
                Gestures = attribute?.Gestures,
                Location = attribute?.Location ?? CommandLocation.Toolbar,
                Hierarchy = attribute?.Hierarchy,
                DisplayMode = attribute?.DisplayMode ?? CommandDisplayMode.Default,
                IsOnlyAdmin = attribute?.IsOnlyAdmin ?? false
            };
        }
    }
}
