/*
 * Plain data for one command on a desktop client view: its identity, display text, icon, shortcut,
 * grouping and placement, plus the runtime type it was built from. Instances come from
 * WPFCommandNames.CreateCommand, and WPFEntityViewMeta finds, removes and replaces commands by
 * comparing RuntimeType and Name.
 */
using System;

namespace CYVIVO.MetaModel.View
{
    /// <summary>
    /// 桌面客户端视图上的一个命令（由命令类型与它的命令特性生成；094 的界面元数据可覆盖其中的设置）
    /// </summary>
    public class WPFCommand
    {
        /// <summary>命令名（权限的操作键，命令类型的完整名称）</summary>
        public string Name { get; set; }
        /// <summary>显示名</summary>
        public string Label { get; set; }
        /// <summary>提示</summary>
        public string ToolTip { get; set; }
        /// <summary>图标名</summary>
        public string ImageName { get; set; }
        /// <summary>快捷键，如 Ctrl+S</summary>
        public string Gestures { get; set; }
        /// <summary>子菜单的层级（同层级的命令放进一个下拉按钮）</summary>
        public string Hierarchy { get; set; }
        /// <summary>显示方式</summary>
        public CommandDisplayMode DisplayMode { get; set; }
        /// <summary>分组（<see cref="CYVIVO.CommandGroupType"/>），工具栏按它排放</summary>
        public int GroupType { get; set; }
        /// <summary>生成的控件的位置</summary>
        public CommandLocation Location { get; set; }
        /// <summary>是否只有管理员可用</summary>
        public bool IsOnlyAdmin { get; set; }
        /// <summary>是否显示</summary>
        public bool IsVisible { get; set; } = true;
        /// <summary>顺序号</summary>
        public decimal OrderNo { get; set; }
        /// <summary>命令的运行时类型</summary>
        public Type RuntimeType { get; set; }

        /// <summary>
        /// Falls back to Name when Label is null.
        /// </summary>
        public override string ToString() => this.Label ?? this.Name;
    }
}
