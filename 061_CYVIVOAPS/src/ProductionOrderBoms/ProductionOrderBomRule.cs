/*
 * Enforces at most one BOM per production order through a uniqueness rule on ProductionOrderId.
 */
using CYVIVO.APS.ProductionOrderBoms;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.MetaModel;

namespace CYVIVO.APS.ProductionOrderBoms
{
    /// <summary>
    /// 生产订单BOM验证规则
    /// 同一生产订单只能存在一个生产订单BOM
    /// </summary>
    public class ProductionOrderBomRule : NotDuplicateRule<ProductionOrderBom>
    {
        public ProductionOrderBomRule()
        {
            //唯一约束字段
            Properties.Add(ProductionOrderBom.ProductionOrderIdProperty);
            //提示信息
            MessageBuilder = (p) =>
            {
                // The message builder receives the offending entity; the null-conditional call
                // yields an empty code when no order is loaded.
                var inst = p as ProductionOrderBom;
                return "已存在生产订单编号为【{0}】的生产订单BOM！".L10nFormat(inst.ProductionOrder?.Code);
            };
        }
    }
}
