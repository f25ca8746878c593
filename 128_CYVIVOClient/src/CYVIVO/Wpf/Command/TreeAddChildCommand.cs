/*
 * Adds a child under the selected tree node by reusing the list add command and setting the new
 * entity's tree parent to the current node's Id.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Wpf.Command
{
    /// <summary>
    /// 添加子节点：在树形列表的当前节点下添加一个新的实体（它的 TreePId 是当前节点的主键）
    /// </summary>
    [Command(ImageName = "AddChild", Label = "添加子", ToolTip = "在当前节点下添加", GroupType = CommandGroupType.Edit)]
    public class TreeAddChildCommand : ListAddCommand
    {
        /// <summary>
        /// The command is disabled when there is no current node, because CreateNewItem reads
        /// View.Current.Id.
        /// </summary>
        public override bool CanExecute(ListLogicalView view) => view.Current != null && base.CanExecute(view);

        protected override Entity CreateNewItem()
        {
            var item = base.CreateNewItem();
            item.SetTreePId(this.View.Current.Id);
            return item;
        }
    }
}
