/*
 * Builds a details UI for an entity, binds the entity to it and shows it in a workbench dialog.
 * The dialog is sized from the view's detail width and height metadata.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;
using CYVIVO.View.Workbench;

namespace CYVIVO.Wpf.Command
{
    /// <summary>
    /// 在对话框的明细视图中编辑一个实体（列表的添加、编辑命令用）
    /// </summary>
    public static class FormDialog
    {
        /// <summary>编辑实体；按下“确定”时为真</summary>
        public static bool Edit(Entity entity, LogicalView listView, string title)
        {
            // Uses the list view's module key so the details UI is built in the same module
            // context.
            var ui = new DetailsUITemplate(entity.GetType(), ViewConfig.DetailsViewGroup, listView.ModuleKey).CreateUI();
            // The entity is bound directly, so edits change it even when the dialog is cancelled.
            ui.MainView.Data = entity;
            var meta = listView.Meta;
            // True only when the dialog returns 0, the first button.
            return ClientRuntime.Workbench.ShowDialog(ui.Control, w =>
            {
                w.Title = title.L10N() + " " + ui.MainView.Title.L10N();
                w.Width = ui.MainView.Meta.DetailWidth ?? 600;
                // With no DetailHeight and a DetailMaxHeight of 380, the height is min(420, 380) =
                // 380.
                w.Height = Math.Min(ui.MainView.Meta.DetailHeight ?? 420, ui.MainView.Meta.DetailMaxHeight ?? double.MaxValue);
            }) == 0;
        }
    }
}
