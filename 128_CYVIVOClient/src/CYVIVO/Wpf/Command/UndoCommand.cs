/*
 * Undo and redo commands that pass the work to the view's MementoViewBehavior. If the view has no
 * such behavior, both commands are disabled and do nothing.
 */
using CYVIVO.MetaModel.View;
using CYVIVO.Wpf.Behaviors;

namespace CYVIVO.Wpf.Command
{
    /// <summary>
    /// 撤销：撤销视图数据的最近一步改动（视图的操作步骤记录 MementoViewBehavior 中的）
    /// </summary>
    [Command(ImageName = "Undo", Label = "撤销", ToolTip = "撤销上一步", Gestures = "Ctrl+Z", GroupType = CommandGroupType.Edit)]
    public class UndoCommand : ViewCommand
    {
        /// <summary>
        /// The null-conditional turns a missing behavior into null, and the == true comparison
        /// turns that null into false.
        /// </summary>
        public override bool CanExecute(LogicalView view) => view.FindBehavior<MementoViewBehavior>()?.CanUndo == true;

        /// <summary>
        /// The behavior is looked up again instead of cached, so the command acts on whatever
        /// behavior the view carries when it runs.
        /// </summary>
        public override void Execute(LogicalView view) => view.FindBehavior<MementoViewBehavior>()?.Undo();
    }

    /// <summary>
    /// 重做：再做最近撤销的一步
    /// </summary>
    [Command(ImageName = "Redo", Label = "重做", ToolTip = "重做撤销的一步", Gestures = "Ctrl+Y", GroupType = CommandGroupType.Edit)]
    public class RedoCommand : ViewCommand
    {
        /// <summary>
        /// As with undo, a missing behavior or CanRedo being false both disable the command.
        /// </summary>
        public override bool CanExecute(LogicalView view) => view.FindBehavior<MementoViewBehavior>()?.CanRedo == true;

        public override void Execute(LogicalView view) => view.FindBehavior<MementoViewBehavior>()?.Redo();
    }
}
