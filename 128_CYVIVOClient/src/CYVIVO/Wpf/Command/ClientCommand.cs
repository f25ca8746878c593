/*
 * Base WPF command for the client's toolbar and menu buttons. CanExecute and Execute forward to
 * parameterless CanExecuteCore and ExecuteCore, which subclasses override. Label falls back to the
 * type name when no metadata is set.
 */
using System;
using System.Windows.Input;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.Command
{
    /// <summary>
    /// 桌面客户端的命令：工具栏按钮、菜单项执行它（ICommand）。视图元数据中的命令（WPFCommand）描述它，
    /// 视图生成时按元数据创建命令的实例（Meta 为它的元数据）。执行中的异常由调用者（CommandInvoker）显示给用户。
    /// </summary>
    public abstract partial class ClientCommand : ICommand
    {
        /// <summary>命令的元数据（标签、图标、分组…）</summary>
        public WPFCommand Meta { get; set; }

        /// <summary>命令的显示名</summary>
        public string Label => this.Meta?.Label ?? this.GetType().Name;

        /// <summary>
        /// Forwards to CommandManager.RequerySuggested, so WPF re-queries CanExecute on its own
        /// triggers, such as input and focus changes. The command itself never raises this event.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>是否可以执行</summary>
        public virtual bool CanExecute(object parameter) => this.CanExecuteCore();

        /// <summary>执行</summary>
        public virtual void Execute(object parameter) => this.ExecuteCore();

        /// <summary>是否可以执行（没有参数的命令）</summary>
        protected virtual bool CanExecuteCore() => true;

        /// <summary>执行（没有参数的命令）</summary>
        protected virtual void ExecuteCore() { }
    }
}
