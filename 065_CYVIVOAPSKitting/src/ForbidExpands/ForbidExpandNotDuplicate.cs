using System.ComponentModel;
using System.Linq;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Kitting.ForbidExpands.Services;

namespace CYVIVO.APS.Kitting.ForbidExpands
{
    /// <summary>
    /// 禁止展开的工厂、客户、成品、物料及物料扩展属性的组合不能重复
    /// </summary>
    [DisplayName("禁止展开的工厂、客户、成品、物料及物料扩展属性的组合不能重复")]
    [Description("禁止展开的工厂、客户、成品、物料及物料扩展属性的组合不能重复")]
    public class ForbidExpandNotDuplicate : EntityRule<ForbidExpand>
    {
        /// <summary>
        /// Checks that no other stored row has the same factory, customer, product and item ids as
        /// this forbid-expand row. For rows with an item, the extension property must also fail to
        /// match, using ForbidExpandService.GetForbidExpandList. Only the first match returned by
        /// that service is examined.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var item = entity as ForbidExpand;

            var service = AppRuntime.Service.Resolve<ForbidExpandService>();
            var forbidExpand = service.GetForbidExpandList(item.FactoryId, item.CustomerId, item.ProductId, item.ItemId, item.ItemExtProp).FirstOrDefault();

            if(forbidExpand != null)//重复按enterprise+customer+prod+item+itemext
            {
                // The match is this same entity, as when an update keeps its key fields, so
                // nothing is reported.
                if (item.Id == forbidExpand.Id)//修改
                {
                    return;
                }
                else
                {
                    // A match with a different row breaks the rule only while this entity has
                    // unsaved changes.
                    if(item.IsDirty)
                    {
                        e.BrokenDescription ="工厂、客户、成品、物料及物料扩展属性的组合不能重复".L10N();
                    }
                }
           }

        }
    }
}
