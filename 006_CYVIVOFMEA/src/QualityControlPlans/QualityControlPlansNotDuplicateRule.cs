/*
 * Validation rule that rejects a QualityControlPlan when another plan already has the same element
 * code and version. It is checked for added and modified plans, and its message shows the version
 * and element code of the plan being saved.
 */
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.Common.NumberRules;

namespace CYVIVO.FMEA.QualityControlPlans
{
    [DisplayName("质量控制计划非重复验证规则")]
    [Description("聚焦元素、版本不能重复")]
    class QualityControlPlansNotDuplicateRule : NotDuplicateRule<QualityControlPlan>
    {
        public QualityControlPlansNotDuplicateRule()
        {
            this.Properties.Add(QualityControlPlan.ElementCodeProperty);
            this.Properties.Add(QualityControlPlan.VersionProperty);
            this.Scope = EntityStatusScopes.Added | EntityStatusScopes.Modified;
            this.MessageBuilder = (e => {
                QualityControlPlan code = e as QualityControlPlan;
                return string.Format("版本:[{0}]聚焦元素编码[{1}]控制计划已存在，不允许重复维护！", code.Version, code.ElementCode);
            });
        }
    }
}
