/*
 * Runs after a ProductOrder is submitted and, for deletes only, removes the order's relations
 * through ProductOrderController and its production order BOMs through
 * ProductionOrderBomController.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CYVIVO.APS.ProductionOrders
{
    [DisplayName("删除订单时一并删除订单关联关系")]
    [Description("删除订单时一并删除订单关联关系（订单有可能被别的订单关联引用）")]
    public class UpdateProductOrderRelationProductOrderDelete : Domain.OnSubmitted<ProductOrder>
    {
        protected override void Invoke(ProductOrder entity, Domain.EntitySubmittedEventArgs e)
        {
            // Other submit actions do nothing here.
            if (e.Action==Domain.SubmitAction.Delete)
            {
                AppRuntime.Service.Resolve<ProductOrderController>().DeleteOrdersRelation(entity);
                AppRuntime.Service.Resolve<ProductionOrderBoms.ProductionOrderBomController>().DeleteProductionOrderBoms(new List<double> { entity.Id });

            }
        }
    }
}
