/*
 * Rejects saving a plan record, on insert or update, when another record has the same item,
 * process route and extension property value.
 */
using System.ComponentModel;

using CYVIVO.Core.Items;
using CYVIVO.Domain.Validation;

namespace CYVIVO.APS.Items
{
    /// <summary>
    /// 计划资料的物料不允许重复
    /// </summary>
    [DisplayName("计划资料的物料不允许重复")]
    [Description("计划资料的物料不允许重复")]
    public class ItemPlanExRule : NotDuplicateRule<ItemPlanEx>
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ItemPlanExRule()
        {
            Properties.Add(ItemPlanEx.ItemIdProperty);
            Properties.Add(ItemPlanEx.ProcessTechRouteIdProperty);
            Properties.Add(ItemPlanEx.ItemExtPropNameProperty);
            // 需保存状态
            Scope = MetaModel.EntityStatusScopes.Insert | MetaModel.EntityStatusScopes.Update;
            MessageBuilder = e =>
            {
                var item = e as ItemPlanEx;
                // Placeholder {1} is the route name and {2} the extension value, shown as (空) when
                // null or empty; item A, route R and no value give 物料[A]扩展属性[(空)]、制程路线[R].
                return "物料[{0}]扩展属性[{2}]、制程路线[{1}]不能重复!".L10nFormat(item.Item.Name, item.ProcessTechRoute.Name,item.ItemExtPropName.IsNullOrEmpty() ? "(空)" : item.ItemExtPropName);
            };
        }
    }
}
