/*
 * Deletes the selected entities from a list view after the user confirms. The removals are saved
 * at once except in directly-edited lists.
 */
using System;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.Command
{
    /// <summary>
    /// 删除选中的实体：从列表移除（保存时删除）；不是在列表中直接编辑的视图立刻保存
    /// </summary>
    [Command(ImageName = "DeleteEntity", Label = "删除", ToolTip = "删除数据", Gestures = "Delete", GroupType = CommandGroupType.Edit)]
    public class ListDeleteCommand : ListViewCommand
    {
        /// <summary>
        /// Disabled in read-only views and when nothing is selected.
        /// </summary>
        public override bool CanExecute(ListLogicalView view) => view.Data != null && view.SelectedEntities.Count > 0 && !view.IsReadOnlyView;

        public override void Execute(ListLogicalView view)
        {
            // A snapshot is taken because removing entities changes the selection.
            var selected = view.SelectedEntities.ToList();
            if (!ClientRuntime.MessageService.AskQuestion("确定删除选中的 {0} 条数据?".L10nFormat(selected.Count))) return;
            foreach (var entity in selected) view.Data.Remove(entity);
            // In direct edit mode the removals stay pending until ListSaveCommand runs.
            if (view.Meta.EditMode != EditMode.Directly) RepositoryFactory.Save(view.Data);
            // Moves to the first remaining row, or to null when the list is now empty.
            view.Current = view.Data.OfType<Entity>().FirstOrDefault();
        }
    }
}
