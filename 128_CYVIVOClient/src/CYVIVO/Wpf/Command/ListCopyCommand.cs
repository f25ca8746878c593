/*
 * Adds a copy of the current row as a new entity, reusing ListAddCommand's add flow.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.Command
{
    /// <summary>
    /// 复制添加：以当前行为样本复制一个新的实体（新的主键，引用与值同当前行），再像添加一样加入列表
    /// </summary>
    [Command(ImageName = "ContentCopy", Label = "复制添加", ToolTip = "复制并添加当前行数据", Gestures = "Ctrl+Shift+C", GroupType = CommandGroupType.Edit)]
    public class ListCopyCommand : ListAddCommand
    {
        /// <summary>
        /// Needs a current row to copy, as well as the base add permission.
        /// </summary>
        public override bool CanExecute(ListLogicalView view) => view.Current != null && base.CanExecute(view);

        protected override Entity CreateNewItem()
        {
            // CloneNew with NewSingleEntity copies only this entity into a new one.
            var item = this.View.Current.CloneNew(CloneOptions.NewSingleEntity());
            this.OnItemCreated(item);
            return item;
        }

        /// <summary>复制出新的实体之后</summary>
        protected virtual void OnItemCreated(Entity entity) { }
    }
}
