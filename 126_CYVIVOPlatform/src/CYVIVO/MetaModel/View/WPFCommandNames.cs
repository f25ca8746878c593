/*
 * Holds the shared static command registry for the desktop client. It keeps lists of command types
 * that the client fills at startup, default command-name lists for list and detail views, and a
 * replaceable factory that turns a command type into WPFCommand metadata. View configuration
 * refers to commands by these string names. Find resolves a name against the registered types at
 * call time, so a name only takes effect once its type has been registered; names that don't
 * resolve are skipped by the entity view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.MetaModel.View;

namespace CYVIVO
{
    /// <summary>
    /// 桌面客户端的命令登记：客户端启动时把它的默认命令、查询命令的类型加入这里；
    /// 视图配置用下面的名称（命令类的名称）引用这些命令（View.UseCommands(WPFCommandNames.ListEdit)）。
    /// </summary>
    public static class WPFCommandNames
    {
        public const string ListAdd = "ListAddCommand";
        public const string ListEdit = "ListEditCommand";
        public const string ListDelete = "ListDeleteCommand";
        public const string ListSave = "ListSaveCommand";
        public const string ListCopy = "ListCopyCommand";
        public const string FormSave = "FormSaveCommand";
        public const string Export = "ExportCommand";
        public const string Undo = "UndoCommand";
        public const string Redo = "RedoCommand";
        // 界面定制命令：先是名称，元数据维护模块（116）在调试时换成它的命令类型
        public static object CustomizeUI = "CustomizeUICommand";
        public static object CustomizeQueryUI = "CustomizeQueryUICommand";
        public const string TreeInsert = "TreeInsertCommand";
        public const string TreeExpandAll = "TreeExpandAllCommand";
        public const string TreeCollapseAll = "TreeCollapseAllCommand";

        /// <summary>
        /// 全部默认命令的类型
        /// </summary>
        public static List<Type> AllDefaultCommands { get; } = new List<Type>();

        /// <summary>
        /// 查询界面的命令类型
        /// </summary>
        public static List<Type> QueryCommands { get; } = new List<Type>();

        /// <summary>
        /// 列表视图默认的命令（名称）
        /// </summary>
        public static List<string> ListViewCommands { get; } = new List<string> { ListAdd, ListEdit, ListDelete, ListSave };

        /// <summary>
        /// 明细视图默认的命令（名称）
        /// </summary>
        public static List<string> DetailsViewCommands { get; } = new List<string> { FormSave };

        /// <summary>
        /// 由命令类型生成视图上的命令元数据；客户端用它的命令特性（标签、图标、分组…）替换这个默认的
        /// </summary>
        public static Func<Type, WPFCommand> CreateCommand { get; set; } = type => new WPFCommand { Name = type.FullName, Label = type.Name, RuntimeType = type };

        /// <summary>
        /// 按名称（类名或完整类名）找登记的命令类型；没有登记时为空
        /// </summary>
        public static Type Find(string name)
        {
            // A null or empty name returns null without searching.
            if (name.IsNullOrEmpty()) return null;
            // Searches default commands before query commands and matches either the full name or
            // the short name. The first registered type with a matching short name wins, whatever
            // its namespace; e.g. "ListAddCommand" matches a type named ListAddCommand in any
            // namespace.
            return AllDefaultCommands.Concat(QueryCommands).FirstOrDefault(t => t.FullName == name || t.Name == name);
        }
    }
}
