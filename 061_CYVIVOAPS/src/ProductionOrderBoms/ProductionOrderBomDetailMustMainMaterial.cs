/*
 * Rejects a BOM detail that is marked as an alternative material but has no main material
 * assigned.
 */
using System.ComponentModel;
using CYVIVO.APS.ProductionOrderBoms;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Services;

namespace CYVIVO.APS.ProductionOrderBoms
{
    /// <summary>
    /// 生产订单BOM明细验证规则
    /// 1. 生产订单BOM明细为替代料时，主料字段必填
    /// </summary>
    [DisplayName("生产订单BOM明细验证规则")]
    [Description("生产订单BOM明细为替代料时，主料字段必填")]

    public class ProductionOrderBomDetailMustMainMaterial : EntityRule<ProductionOrderBomDetail>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var inst = entity as ProductionOrderBomDetail;
            if (inst != null)
            {
                // The check tests the stored MainMaterialId rather than the referenced entity. The
                // message formats the item code null-safely, so a detail without an item still
                // gets a message.
                if (inst.ReplateItemType == ReplateItemType.AlternativeMaterial && !inst.MainMaterialId.HasValue)
                {
                    e.BrokenDescription = "生产订单BOM明细中物料[{0}]为替代料，主物料字段必填！".L10nFormat(inst.Item?.Code);
                }
            }
        }
    }
}
