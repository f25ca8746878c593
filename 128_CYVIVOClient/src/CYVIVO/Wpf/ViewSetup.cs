/*
 * Completes logical views from metadata: behaviors and commands are created by reflection, a
 * toolbar gets one button per command routed through CommandInvoker, and child list views are fed
 * from the parent's current entity. CreateToolBar calls CreateCommands, so every toolbar build
 * also rebuilds the view's command list. CommandInvoker logs CanExecute errors and shows Execute
 * errors instead of letting them escape.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Command;

namespace CYVIVO.Wpf
{
    /// <summary>
    /// 按视图元数据完成逻辑视图：附加行为，创建命令与它们的工具栏，创建子列表的视图
    /// </summary>
    public static class ViewSetup
    {
        /// <summary>附加元数据中的行为</summary>
        public static void AttachBehaviors(LogicalView view)
        {
            // Behavior types need a parameterless constructor, public or not, and must derive from
            // ViewBehavior or the cast throws.
            foreach (var type in view.Meta.Behaviors)
                view.AttachBehavior((ViewBehavior)Activator.CreateInstance(type, true));
        }

        /// <summary>
        /// 按元数据创建视图上的命令（显示的、有运行时类型的），存入 view.Commands
        /// </summary>
        public static void CreateCommands(LogicalView view)
        {
            // Cleared first so repeated calls don't duplicate commands.
            view.Commands.Clear();
            // Only visible commands whose runtime type is a ClientCommand, sorted by group then
            // order, which the toolbar's separator logic relies on.
            foreach (var meta in view.Meta.Commands.Where(c => c.IsVisible && c.RuntimeType != null && typeof(ClientCommand).IsAssignableFrom(c.RuntimeType)).OrderBy(c => c.GroupType).ThenBy(c => c.OrderNo))
            {
                var command = (ClientCommand)Activator.CreateInstance(meta.RuntimeType, true);
                command.Meta = meta;
                view.Commands.Add(command);
            }
        }

        /// <summary>
        /// 视图的工具栏：每个命令一个按钮（按分组排放，组间加分隔），按下时在视图上执行命令；视图没有命令时为空
        /// </summary>
        public static ToolBar CreateToolBar(LogicalView view)
        {
            CreateCommands(view);
            if (view.Commands.Count == 0) return null;
            var toolBar = new ToolBar();
            // No group before the first button avoids a leading separator; groups 1, 1, 2 give
            // button, button, separator, button.
            int? group = null;
            foreach (var command in view.Commands)
            {
                if (group.HasValue && group != command.Meta.GroupType) toolBar.Items.Add(new Separator());
                group = command.Meta.GroupType;
                toolBar.Items.Add(new Button
                {
                    Content = command.Label.L10N(),
                    ToolTip = (command.Meta.ToolTip ?? command.Meta.Label).L10N(),
                    Command = new CommandInvoker(command, view),
                    Margin = new Thickness(2, 0, 2, 0)
                });
            }
            return toolBar;
        }

        /// <summary>
        /// 子列表的视图：随父视图的当前实体加载（附加的子列表用它的加载方法，列表属性取父实体上的列表）
        /// </summary>
        public static ListLogicalView CreateChildView(LogicalView parent, WPFChildrenPropertyViewMeta child)
        {
            var meta = UITemplate.CreateViewMeta(child.ChildType, child.ViewGroup ?? ViewConfig.ListViewGroup);
            // The child's label overrides the view label only when non-empty, and a read-only
            // child forbids editing.
            if (!child.Label.IsNullOrEmpty()) meta.Label = child.Label;
            if (child.IsReadonly) meta.NotAllowEdit = true;
            var view = new ListLogicalView(meta) { ModuleKey = parent.ModuleKey };
            AttachBehaviors(view);
            parent.CurrentChanged += (s, e) =>
            {
                var current = parent.Current;
                if (current == null) { view.Data = null; return; }
                if (child.DataLoader != null)
                {
                    // Arguments are built fresh on each change; paged loaders always get
                    // PagingInfo(1, 200).
                    ChildDataArgs args = child.IsPaging ? new ChildPagingDataArgs(new PagingInfo(1, 200)) : new ChildDataArgs();
                    args.Parent = current;
                    view.DataLoader.LoadDataAsync(() => child.DataLoader(args));
                }
                else if (child.PropertyMeta != null)
                {
                    // A property value that isn't an EntityList leaves the view with null data.
                    view.Data = current.GetProperty(child.PropertyMeta.ManagedProperty) as EntityList;
                }
            };
            return view;
        }
    }

    /// <summary>
    /// 按钮、菜单项与命令之间的连接：在视图上判断与执行命令；执行中的异常显示给用户
    /// </summary>
    public class CommandInvoker : ICommand
    {
        public CommandInvoker(ClientCommand command, LogicalView view)
        {
            this.Command = command;
            this.View = view;
        }

        public ClientCommand Command { get; }

        public LogicalView View { get; }

        public event EventHandler CanExecuteChanged
        {
            // Forwarded to CommandManager.RequerySuggested, so WPF re-queries CanExecute on its
            // own schedule; this class never raises it.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter)
        {
            try
            {
                // The button's parameter is ignored; the command is judged against the view.
                return this.Command.CanExecute(this.View);
            }
            catch (Exception exc)
            {
                AppRuntime.Logger.Error("判断命令 {0} 能否执行时出错".FormatArgs(this.Command.Label), exc);
                // A failing check is logged and disables the button rather than breaking the UI.
                return false;
            }
        }

        public void Execute(object parameter)
        {
            try
            {
                this.Command.Execute(this.View);
            }
            catch (Exception exc)
            {
                // Execution errors are shown to the user and not rethrown.
                ClientRuntime.MessageService.ShowException(exc);
            }
        }
    }
}
