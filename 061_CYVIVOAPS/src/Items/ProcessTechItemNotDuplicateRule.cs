/*
 * Rejects saving a node-item link, on insert or update, when another link has the same plan record
 * and process tech item. One plan record therefore cannot list a process tech item twice.
 */
using System.ComponentModel;

using CYVIVO.Core.Items;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Items
{
    /// <summary>
    /// 同一个物料绑定的同样的制程路线不能挂同样的工艺单物料验证
    /// </summary>
    [DisplayName("同一个物料绑定的同样的制程路线不能挂同样的工艺单物料验证")]
    [Description("同一个物料绑定的同样的制程路线不能挂同样的工艺单物料验证")]
    public class ProcessTechItemNotDuplicateRule : NotDuplicateRule<ProcessTechRNodeItem>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ProcessTechItemNotDuplicateRule()
        {
            Properties.Add(ProcessTechRNodeItem.ItemPlanExIdProperty);
            Properties.Add(ProcessTechRNodeItem.ProcessTechItemIdProperty);
            // 需保存状态
            Scope = MetaModel.EntityStatusScopes.Insert | MetaModel.EntityStatusScopes.Update;
            MessageBuilder = e =>
            {
                var item = e as ProcessTechRNodeItem;
                // The message shows the duplicated process tech item's Code, read through its
                // reference.
                return "同一个物料绑定的同样的制程路线，已存在工艺物料编号为{0}的物料".L10N().FormatArgs(item.ProcessTechItem.Code);
            };
        }
    }
}
