/*
 * Validates a BOM detail in two independent checks: the quantity must be positive, and the
 * controller must count no matching existing detail.
 */
using System.ComponentModel;
using CYVIVO.APS.ProductionOrderBoms;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.ProductionOrderBoms
{
    /// <summary>
    /// 生产订单BOM明细验证规则
    /// 1. 生产订单BOM明细需求量必须大于0
    /// 2. 生产订单存在生产订单BOM明细时，不允许编辑
    /// </summary>
    [DisplayName("生产订单BOM明细验证规则")]
    [Description("生产订单BOM明细需求量必须大于0")]
    public class ProductionOrderBomDetailUnitQtyRule : EntityRule<ProductionOrderBomDetail>
    {
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var inst = entity as ProductionOrderBomDetail;
            //需求数量
            if (inst != null)
            {
                // The quantity check is skipped when no item is set, and zero counts as broken.
                if (inst.Item != null && inst.DemandQty <= 0)
                {
                    e.BrokenDescription = "物料[{0}]需求量必须大于0".L10nFormat(inst.Item.Name);
                }

                //判断生产订单是否存在生产订单BOM
                if (AppRuntime.Service.Resolve<ProductionOrderBomController>().CountProductionOrderBomDetail(inst) > 0)
                {
                    e.BrokenDescription = "存在工段[{0}]物料[{1}]的生产订单BOM明细".L10nFormat(inst.ProcessSegment?.Code, inst.Item?.Name);
                }
            }
        }
    }
}
