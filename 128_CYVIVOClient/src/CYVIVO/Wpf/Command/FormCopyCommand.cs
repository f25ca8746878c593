/*
 * Copies the detail view's current entity into a new instance and makes it the view's data,
 * leaving the original entity unchanged.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.Wpf.Command
{
    /// <summary>
    /// 复制明细视图的当前实体：新的实体带着当前实体的值与子列表（不带主键），成为明细视图的数据，保存时新增
    /// </summary>
    [Command(ImageName = "CopyEntity", Label = "复制", ToolTip = "复制数据", GroupType = CommandGroupType.Edit)]
    public class FormCopyCommand : DetailViewCommand
    {
        /// <summary>
        /// Disabled in read-only views and when there is no current entity.
        /// </summary>
        public override bool CanExecute(DetailLogicalView view) => view.Current != null && !view.IsReadOnlyView;

        public override void Execute(DetailLogicalView view)
        {
            // The copy has the current entity's runtime type; non-public constructors are allowed.
            var copy = (Entity)Activator.CreateInstance(view.Current.GetType(), true);
            copy.Clone(view.Current, CloneOptions.NewComposition());
            // Replacing Data shows the copy in place of the original, so a later save stores the
            // copy.
            view.Data = copy;
        }
    }
}
