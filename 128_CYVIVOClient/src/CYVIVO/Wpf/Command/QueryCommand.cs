/*
 * Two commands for the query group of a query view. One runs the query with the current criteria.
 * The other replaces the criteria with a new blank entity of the view's entity type and redraws
 * the form.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.Wpf.Command
{
    /// <summary>
    /// 查询：按查询视图中的条件为列表加载数据
    /// </summary>
    [Command(ImageName = "Magnify", Label = "查询", ToolTip = "按条件查询", Gestures = "F5", GroupType = CommandGroupType.QueryGroup)]
    public class QueryCommand : QueryViewCommand
    {
        public override void Execute(QueryLogicalView view) => view.TryExecuteQuery();
    }

    /// <summary>
    /// 清空查询条件
    /// </summary>
    [Command(ImageName = "Eraser", Label = "清空", ToolTip = "清空查询条件", GroupType = CommandGroupType.QueryGroup)]
    public class ClearQueryCommand : QueryViewCommand
    {
        public override void Execute(QueryLogicalView view)
        {
            // Passing true lets Activator use a non-public parameterless constructor. The cast
            // throws if the type is not an Entity.
            view.Current = (Entity)Activator.CreateInstance(view.EntityType, true);
            // Data is set to the same new object, so the view's data and its criteria stay one
            // instance.
            view.Data = view.Current;
            view.RefreshControl();
        }
    }
}
