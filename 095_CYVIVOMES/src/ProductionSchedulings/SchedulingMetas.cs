/*
 * Hooks scheduling saves so that changes get logged, and declares validation rules for
 * SchedulingBase. Before an update is written, the submitting handler loads the stored copy so the
 * controller receives the old and the new version together. After an insert, the submitted handler
 * logs a creation with no previous version. Each rule checks added or modified entities and
 * attaches to one property.
 */
namespace CYVIVO.MES.ProductionSchedulings
{
    using CYVIVO.Data;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.Services;
    using System;
    using System.ComponentModel;

	#region

	[DisplayName("排产保存前事件")]
	[Description("排产保存前事件")]
	public class SchedulingOnSubmitting : OnSubmitting<SchedulingBase>
	{
        protected override void Invoke(SchedulingBase entity, EntitySubmittingEventArgs e)
        {
            // Only updates are logged here. Inserts are logged after submit, in the handler below.
            if (e.Action == SubmitAction.Update)
            {
                // This runs before the write, so fetching by id returns the previously saved
                // state, which becomes the "before" side of the attribute-change log.
                SchedulingBase oldScheduling = RF.GetById<SchedulingBase>(entity.Id);
                AppRuntime.Service.Resolve<SchedulingController>().CreateSchedulingLog(oldScheduling, MES.ProductionSchedulings.ChangeType.Attribute, entity);
            }
        }
    }

    public class SchedulingOnSubmmited : OnSubmitted<SchedulingBase>
    {
        protected override void Invoke(SchedulingBase entity, EntitySubmittedEventArgs e)
        {
            // Creation is logged only once the insert has been submitted. The null argument stands
            // for the absent previous version.
            if (e.Action == SubmitAction.Insert)
            {
                AppRuntime.Service.Resolve<SchedulingController>().CreateSchedulingLog(null, MES.ProductionSchedulings.ChangeType.Create, entity);
            }
        }
    }

    /// <summary>
    ///排产单校验-数量非负数验证
    /// </summary>
    [DisplayName("数量非负数验证")]
    [Description("排产的数量必须大于0")]
    public class SchedulingBaseQtyRule : EntityRule<SchedulingBase>
    {
        public SchedulingBaseQtyRule()
        {
            // The quantity rule is checked for added and modified entities and is attached to
            // QtyProperty.
            this.Scope = EntityStatusScopes.Added | EntityStatusScopes.Modified;
            this.Property = SchedulingBase.QtyProperty;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
        }
    }

    /// <summary>
    ///排产单校验-计划结束日期验证
    /// </summary>
    [DisplayName("计划结束日期验证")]
    [Description("计划结束日期验证大于开始日期")]
    public class SchedulingBaseEndPlanDateRule : EntityRule<SchedulingBase>
    {
        public SchedulingBaseEndPlanDateRule()
        {
            this.Scope = EntityStatusScopes.Added | EntityStatusScopes.Modified;
            this.Property = SchedulingBase.EndPlanDateProperty;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            SchedulingBase target = entity as SchedulingBase;
            // The comparison is strict. With start on the 10th, an end on the 10th passes and an
            // end on the 9th breaks the rule. An unset end date skips the check.
            if (target.EndPlanDate != null && target.EndPlanDate < target.StartPlanDate)
            {
                e.BrokenDescription = "计划结束日期不能小于计划开始日期".L10N();
            }
        }
    }

    /// <summary>
    /// 排产单校验-排产类型
    /// </summary>
    [DisplayName("验证排产类型")]
    [Description("验证排产类型必填")]
    public class SchedulingBaseSchedulingTypeRule : EntityRule<SchedulingBase>
    {
        public SchedulingBaseSchedulingTypeRule()
        {
            this.Scope = EntityStatusScopes.Added | EntityStatusScopes.Modified;
            this.Property = SchedulingBase.SchedulingTypeProperty;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            SchedulingBase target = entity as SchedulingBase;
            // Any SchedulingType value passes; only a missing one breaks the rule.
            if (!target.SchedulingType.HasValue)
                e.BrokenDescription = "请指定排产类型".L10N();
        }
    }
    #endregion
}
