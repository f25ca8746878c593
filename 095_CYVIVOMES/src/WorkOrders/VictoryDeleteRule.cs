/*
 * Blocks deleting a VictoryStandard while any work-order routing process row still references it
 * as its normal or repair plan. The refusal message is localized and names the standard's Code and
 * the reference count.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.Defects;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Tech.VictoryStandards;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 胜制方案被工单工艺路线工序清单引用不能删除
    /// </summary>
    [DisplayName("胜制方案删除验证规则")]
    [Description("被工单工艺路线工序清单引用的胜制方案不允许删除")]
    public class VictoryDeleteRule : NoReferencedRule<VictoryStandard>
    {
        public VictoryDeleteRule()
        {
            Properties.Add(WorkOrderRoutingProcess.NormalVictoryIdProperty);
            Properties.Add(WorkOrderRoutingProcess.RepairVictoryIdProperty);
            // e is the reference count the base rule hands to the builder, shown as {2}.
            MessageBuilder = (IEntity o, Int32 e) =>
            {
                var entity = o as VictoryStandard;
                return "胜制方案[{0}]已经被[{1}]引用{2}次，不能删除".L10nFormat(entity.Code,
                    "工单工艺路线工序清单".L10n(), e);
            };
        }
    }
}
