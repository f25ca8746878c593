/*
 * Generic base for commands bound to a logical view. The WPF command parameter is narrowed to the
 * typed view, stored in View, and then passed to typed CanExecute and Execute overrides. The
 * derived bases fix the view kind to list, detail or query views.
 */
namespace CYVIVO.Wpf.Command
{
    /// <summary>
    /// 在视图上执行的命令：参数是视图（<typeparamref name="TView"/>），执行时它也是 <see cref="View"/>
    /// </summary>
    public abstract class ViewCommand<TView> : ClientCommand where TView : LogicalView
    {
        /// <summary>命令所在的视图（最近一次判断或执行时的视图）</summary>
        public TView View { get; set; }

        /// <summary>命令所在的视图的父视图（子列表的父视图），没有时为空</summary>
        public LogicalView Parent => this.View?.Parent;

        public sealed override bool CanExecute(object parameter)
        {
            // A null parameter, or one of the wrong type, falls back to the last stored view. A
            // command invoked without a parameter therefore still targets the view it was last
            // checked on.
            var view = parameter as TView ?? this.View;
            if (view == null) return false;
            // The view is stored before the typed check, so overrides and Parent can read
            // this.View.
            this.View = view;
            return this.CanExecute(view);
        }

        public sealed override void Execute(object parameter)
        {
            // Unlike CanExecute there is no null check here, so a null view reaches the typed
            // Execute when nothing matched and nothing was stored.
            var view = parameter as TView ?? this.View;
            this.View = view;
            this.Execute(view);
        }

        /// <summary>在视图上是否可以执行</summary>
        public virtual bool CanExecute(TView view) => true;

        /// <summary>在视图上执行</summary>
        public abstract void Execute(TView view);
    }

    /// <summary>在任意视图上执行的命令</summary>
    public abstract class ViewCommand : ViewCommand<LogicalView> { }

    /// <summary>在列表视图上执行的命令（选中的实体：view.SelectedEntities，数据：view.Data）</summary>
    public abstract class ListViewCommand : ViewCommand<ListLogicalView>
    {
        /// <summary>编辑页（<paramref name="ui"/>）关闭之前：数据有未保存的修改时询问，不放弃修改则不关闭</summary>
        protected virtual void OnEditViewClosing(object sender, System.ComponentModel.CancelEventArgs e, ControlResult ui)
        {
            // Only an Entity main view is checked. Any other data, or a missing ui, lets the close
            // go ahead.
            var data = ui?.MainView?.Data as CYVIVO.Domain.Entity;
            // The close is cancelled only when the data is dirty and the user declines to discard
            // the changes.
            if (data != null && data.IsDirty && !ClientRuntime.MessageService.AskQuestion("数据已修改，是否放弃修改并关闭？".L10N()))
                e.Cancel = true;
        }
    }

    /// <summary>在明细视图上执行的命令（当前实体：view.Current）</summary>
    public abstract class DetailViewCommand : ViewCommand<DetailLogicalView> { }

    /// <summary>在查询视图上执行的命令（查询条件：view.Current）</summary>
    public abstract class QueryViewCommand : ViewCommand<QueryLogicalView> { }
}
