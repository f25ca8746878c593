/*
 * Rejects saving a node-item link, on insert or update, when another link has the same plan record
 * and route node. One plan record can therefore attach each route node only once.
 */
using System.ComponentModel;

using CYVIVO.Core.Items;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Items
{
    /// <summary>
    /// 同一个物料绑定的同样的制程路线不能挂同样的制程路线节点验证
    /// </summary>
    [DisplayName("同一个物料绑定的同样的制程路线不能挂同样的制程路线节点验证")]
    [Description("同一个物料绑定的同样的制程路线不能挂同样的制程路线节点验证")]
    public class TechRouteNodeNotDuplicateRule : NotDuplicateRule<ProcessTechRNodeItem>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public TechRouteNodeNotDuplicateRule()
        {
            Properties.Add(ProcessTechRNodeItem.ItemPlanExIdProperty);
            Properties.Add(ProcessTechRNodeItem.ProcessTechRouteNodeIdProperty);
            // 需保存状态
            Scope = MetaModel.EntityStatusScopes.Insert | MetaModel.EntityStatusScopes.Update;
            MessageBuilder = e =>
            {
                var item = e as ProcessTechRNodeItem;
                // The message shows the duplicated node's Code, read through the
                // ProcessTechRouteNode reference.
                return "同一个物料绑定的同样的制程路线，已存在制程路线节点编号为{0}的节点".L10N().FormatArgs(item.ProcessTechRouteNode.Code);
            };
        }
    }
}
