/*
 * Entity rules that check a WorkOrder. They require order and plan quantities above zero, a plan
 * end not earlier than the plan begin, and a package rule whenever the routing includes a packing
 * process. The first three skip entities that are not WorkOrder instances.
 */
using System.Linq;
using System.Data.Common;
using System.Linq.Expressions;
using System.ComponentModel;
using CYVIVO.ObjectModel;
using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.Diagnostics;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Tech.Processs;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单订单数量验证规则
    /// </summary>
    [DisplayName("工单订单数量验证规则")]
    [Description("工单订单数量必须大于0")]
    public class WorkOrderOrderQtyRule : EntityRule<WorkOrder>
    {
        #region Overrides

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            WorkOrder thisEntity = entity as WorkOrder;
            if (thisEntity != null )
            {
                // Zero is rejected, so an OrderQty of 0 breaks the rule just as -1 does.
                if( thisEntity.OrderQty <= 0 ) e.BrokenDescription = "工单订单数量必须大于0".L10N();

                
            }
        }

        #endregion
    }

    /// <summary>
    /// 工单计划数量验证规则
    /// </summary>
    [DisplayName("工单计划数量验证规则")]
    [Description("工单计划数量必须大于0")]
    public class WorkOrderRule : EntityRule<WorkOrder>
    {
        #region Overrides

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            WorkOrder thisEntity = entity as WorkOrder;
            if (thisEntity != null)
            {
                // PlanQty is checked separately from OrderQty, so each can break the rules alone.
                if (thisEntity.PlanQty <= 0) e.BrokenDescription = "工单计划数量必须大于0".L10N();


            }
        }

        #endregion
    }

    /// <summary>
    /// 工单的计划时间验证规则
    /// </summary>
    [DisplayName("工单计划时间验证规则")]
    [Description("工单计划完成时间必须大于计划开始时间")]
    public class WorkOrderPlanDateRule : EntityRule<WorkOrder>
    {
        #region Overrides

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            WorkOrder thisEntity = entity as WorkOrder;
            if (thisEntity != null)
            {
                // Only an end strictly before the begin breaks the rule; equal begin and end dates
                // pass.
                if( thisEntity.PlanEndDate < thisEntity.PlanBeginDate)  
                    e.BrokenDescription = "计划完成时间必须大于计划开始时间".L10N();


            }
        }
        #endregion
    }

    /// <summary>
    /// 工单验证规则
    /// </summary>
    [DisplayName("工单包装规则必须维护验证规则")]
    [Description("工单工艺路线存在包装工序，则必须维护包装规则")]
    public class WoPackUnitRequire : EntityRule<WorkOrder>
    {
        #region Overrides

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            WorkOrder thisEntity = entity as WorkOrder;
            // A null or empty routing list skips the check, so work orders without routing need no
            // package rule.
            if (thisEntity.RoutingProcessList != null && thisEntity.RoutingProcessList.Count > 0)
            {
                // One PACK or INT_PACK process among the routing processes is enough. The rule
                // then breaks only when PackageRuleDetailList has no rows.
                if (thisEntity.RoutingProcessList.Any(p => p.ProcessType == ProcessType.PACK
                    || p.ProcessType == ProcessType.INT_PACK) && thisEntity.PackageRuleDetailList.Count == 0)
                {
                    e.BrokenDescription = "工单工艺路线存在包装工序，必须维护包装规则".L10N();
                }
            }
        }
        #endregion
    }
}
