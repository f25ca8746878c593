/*
 * Stores, per order type, a process-count range (minimum to maximum) and the average step count
 * that applies to it. A set of entity rules checks each create and update. One rule asks the
 * controller whether the new range overlaps a stored range of the same order type. The other rules
 * check that the minimum, the maximum and the average steps are above zero and that the maximum is
 * above the minimum. Any failing rule reports a localized message through RuleArgs.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.ComponentModel;
using System.Linq;


namespace CYVIVO.APS.AdvancePlan.AverageProcessSteps
{
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [CYVIVO.ObjectModel.Label("平均流程步")]
    public class AverageProcessStep : DataEntity
    {
        [Label("工序最小值")]
        public static readonly Property<decimal> ProcessMinValueProperty = P<AverageProcessStep>.Register(e => e.ProcessMinValue);
        public decimal ProcessMinValue
        {
            get => GetProperty(ProcessMinValueProperty);
            set => SetProperty(ProcessMinValueProperty, value);
        }

        [Label("工序最大值")]
        public static readonly Property<decimal> ProcessMaxValueProperty = P<AverageProcessStep>.Register(e => e.ProcessMaxValue);
        public decimal ProcessMaxValue
        {
            get => GetProperty(ProcessMaxValueProperty);
            set => SetProperty(ProcessMaxValueProperty, value);
        }

        /// <summary>
        /// ORDERTYPE is a plain static getter returning a fixed string, not registered through
        /// P&lt;&gt;, so it is not one of the entity's managed properties.
        /// </summary>
        public static string ORDERTYPE { get => "ORDER_TYPE"; }

        [Required]
        [Label("订单类型")]
        public static readonly Property<string> OrderTypeProperty = P<AverageProcessStep>.Register(e => e.OrderType);
        public string OrderType
        {
            get => GetProperty(OrderTypeProperty);
            set => SetProperty(OrderTypeProperty, value);
        }

        [Label("平均步数")]
        public static readonly Property<decimal> AvgStepsProperty = P<AverageProcessStep>.Register(e => e.AvgSteps);
        public decimal AvgSteps
        {
            get => GetProperty(AvgStepsProperty);
            set => SetProperty(AvgStepsProperty, value);
        }

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<AverageProcessStep>.Register(e => e.Remark);
        public string Remark
        {
            get => GetProperty(RemarkProperty);
            set => SetProperty(RemarkProperty, value);
        }
    }
    class AverageProcessStepConfig : EntityConfig<AverageProcessStep>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_AVERAGE_PROCESS_STEP").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    public class AverageProcessStepController : DomainController
    {
        /// <summary>
        /// Returns true when the range of capacity overlaps no stored range of the same order type,
        /// and false at the first overlap it finds.
        /// </summary>
        public virtual bool ValidateAverageProcessStep(AverageProcessStep capacity)
        {
            // Only rows with the same OrderType are fetched, so ranges of different order types
            // never conflict with each other.
            var all = Query<AverageProcessStep>().Where(p => p.OrderType == capacity.OrderType);
            if (capacity.Id > 0)
            {
                all.Where(p => p.Id != capacity.Id);
            }
            var data = all.ToList();
            // With no stored rows for this order type there is nothing to overlap, so the check
            // passes at once.
            if (!data.Any())
            {
                return true;
            }
            // Every fetched row already shares the OrderType, so grouping yields one group and
            // FirstOrDefault takes it; the loop then covers all fetched rows.
            var group = data.GroupBy(p => new { p.OrderType }).Select(p => new { p.Key, toList = p.ToList() }).FirstOrDefault();
            if (group != null)
            {
                foreach (var item in group.toList)
                {
                    // The comparisons are strict, so ranges that only touch are allowed. With a
                    // stored range 1–5, a new 5–10 gives 5 < 5, which is false, and is accepted. A
                    // new 3–8 gives 3 < 5 and 8 > 1, so it is rejected.
                    if (capacity.ProcessMinValue < item.ProcessMaxValue && capacity.ProcessMaxValue > item.ProcessMinValue)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public virtual EntityList<AverageProcessStep> GetAverageProcessSteps()
        {
            var query = Query<AverageProcessStep>();
            return query.ToList();
        }
    }

    [DisplayName("平均流程步验证")]
    [Description("平均流程步不能重复")]
    public class AverageProcessStepRule : EntityRule<AverageProcessStep>
    {
        public AverageProcessStepRule()
        {
            // The scope limits the rule to creates and updates, so deletes are not checked.
            this.Scope = EntityStatusScopes.Create | EntityStatusScopes.Update;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            AverageProcessStep validaEntity = entity as AverageProcessStep;
            // The controller is resolved from the service container on each validation, so the
            // overlap test runs against data already stored.
            var result = AppRuntime.Service.Resolve<AverageProcessStepController>().ValidateAverageProcessStep(validaEntity);
            if (!result)
            {
                // Setting BrokenDescription marks the rule as failed; leaving it unset lets the
                // entity pass.
                e.BrokenDescription = "此订单类型的工序数范围有交集！".L10N();
            }
        }

        [DisplayName("平均流程步最大值最小值验证")]
        [Description("平均流程步最大值不能小于或等于最小值")]
        public class AverageProcessStepMinAndMaxRule : EntityRule<AverageProcessStep>
        {
            public AverageProcessStepMinAndMaxRule()
            {
                this.Scope = EntityStatusScopes.Create | EntityStatusScopes.Update;
            }
            protected override void Validate(IEntity entity, RuleArgs e)
            {
                AverageProcessStep validaEntity = entity as AverageProcessStep;
                // Equal bounds fail as well: a range of 5–5 is rejected.
                if (validaEntity.ProcessMaxValue <= validaEntity.ProcessMinValue)
                {
                    e.BrokenDescription = "平均流程步最大值不能小于或等于最小值".L10N();
                }
            }
        }

        [DisplayName("平均流程步最小值验证")]
        [Description("平均流程步最小值不为0")]
        public class AverageProcessStepMinValueRule : EntityRule<AverageProcessStep>
        {
            public AverageProcessStepMinValueRule()
            {
                this.Scope = EntityStatusScopes.Create | EntityStatusScopes.Update;
            }
            protected override void Validate(IEntity entity, RuleArgs e)
            {
                AverageProcessStep validaEntity = entity as AverageProcessStep;
                // The test also rejects negative values, so the minimum must be above zero.
                // Together with the max-above-min rule, this forces the maximum above zero too.
                if (validaEntity.ProcessMinValue <= 0)
                {
                    e.BrokenDescription = "平均流程步最小值不为0".L10N();
                }
            }
        }

        [DisplayName("平均流程步最大值验证")]
        [Description("平均流程步最大值不为0")]
        public class AverageProcessStepMaxValueRule : EntityRule<AverageProcessStep>
        {
            public AverageProcessStepMaxValueRule()
            {
                this.Scope = EntityStatusScopes.Create | EntityStatusScopes.Update;
            }
            protected override void Validate(IEntity entity, RuleArgs e)
            {
                AverageProcessStep validaEntity = entity as AverageProcessStep;
                if (validaEntity.ProcessMaxValue <= 0)
                {
                    e.BrokenDescription = "平均流程步最大值不为0".L10N();
                }
            }
        }

        [DisplayName("平均流程步平均步数验证")]
        [Description("平均流程步平均步数值不为0")]
        public class AverageProcessStepAvgStepsRule : EntityRule<AverageProcessStep>
        {
            public AverageProcessStepAvgStepsRule()
            {
                this.Scope = EntityStatusScopes.Create | EntityStatusScopes.Update;
            }
            protected override void Validate(IEntity entity, RuleArgs e)
            {
                AverageProcessStep validaEntity = entity as AverageProcessStep;
                // Only values above zero pass, so a fractional average such as 0.5 is accepted.
                if (validaEntity.AvgSteps <= 0)
                {
                    e.BrokenDescription = "平均流程步平均步数值不为0".L10N();
                }
            }
        }
    }
}
