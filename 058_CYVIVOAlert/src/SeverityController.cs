/*
 * Holds the validation rules for severities. Two of them check an Alerter's whole severity list,
 * and two check a single Severity. SeverityScopeRule compares each pair of severities with
 * IsConflictScope and reports the first overlapping pair, while SeverityCancelAlertSetRule allows
 * auto-cancel only on the lowest level. SeverityCancelAlertRule requires a CancelType when
 * auto-cancel is on, and SeverityMaxValueRule checks that MaxVal and CancelType fit the chosen
 * Operator. Each rule reports a failure by writing a localized message to
 * RuleArgs.BrokenDescription.
 */
namespace CYVIVO.Alert
{
    using System.ComponentModel;
    using System.Linq;
    using CYVIVO.Common;
    using CYVIVO.Common.Alert;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;
    using CYVIVO.Services;
    using static CYVIVO.Alert.AlertController;
    /// <summary>
    /// 严重程度的范围冲突验证规则
    /// </summary>
    [DisplayName("严重程度的范围冲突验证规则")]
    [Description("严重程度的范围不可冲突")]
    public class SeverityScopeRule : PropertyRule<Alerter>
    {
        /// <summary>
        /// 验证属性
        /// </summary>
        protected override IManagedProperty Property
        {
            // Attached to the Alerter's Severitys list, so Validate receives the Alerter and
            // checks its severities as a set.
            get { return Alerter.SeveritysProperty; }
        }

        /// <summary>
        /// 验证
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            if (entity is Alerter)
            {
                Alerter alerter = entity as Alerter;

                // The list comes from AlertController.GetAllSeveritys, resolved through
                // AppRuntime.Service, and not from alerter.Severitys directly.
                EntityList<Severity> severitys = AppRuntime.Service.Resolve<AlertController>().GetAllSeveritys(alerter);

                if (severitys.IsNotEmpty())
                {
                    // Each pair is visited once because j starts at i + 1. With n severities that
                    // gives n(n-1)/2 checks; for example, 4 severities give 6. Only
                    // IsConflictScope(A, B) is called, with the earlier entry as A.
                    for (int i = 0; i < severitys.Count; i++)
                    {
                        var A = severitys[i];

                        for (int j = i + 1; j < severitys.Count; j++)
                        {
                            var B = severitys[j];

                            if (IsConflictScope(A, B))
                            {
                                e.BrokenDescription = "预警配置[{0}]的严重程度[{1}]与严重程度[{2}]的范围冲突。".L10nFormat(alerter.Code,A.SeverityLevel.ToLabel().L10N(), B.SeverityLevel.ToLabel().L10N());

                                // Stops at the first conflict, so one validation reports only one
                                // pair.
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 是否冲突
        /// </summary>
        /// <param name="severA">严重程度A</param>
        /// <param name="severB">严重程度B</param>
        /// <returns>是否冲突</returns>
        public bool IsConflictScope(Severity severA, Severity severB)
        {
            // Each Operator acts as a range on one value: Equal is MinVal, Greater is above
            // MinVal, Less is below MinVal, and Between runs from MinVal to MaxVal. The method
            // returns true when a branch finds severB's range overlapping severA's. Strict and
            // non-strict comparisons differ from branch to branch.
            switch (severA.Operator)
            {
                // Example: A Equal 5 with B Between 3..8 hits the fourth branch (3 < 5 and 8 >= 5)
                // and returns true. With B Equal 6 no branch matches, so the method falls through
                // to false.
                case Operator.Equal:
                    if (severB.Operator == Operator.Equal && severB.MinVal == severA.MinVal)
                    {
                        return true;
                    }
                    else if (severB.Operator == Operator.Greater && severB.MinVal < severA.MinVal)
                    {
                        return true;
                    }
                    else if (severB.Operator == Operator.Less && severB.MinVal >= severA.MinVal)
                    {
                        return true;
                    }
                    else if (severB.Operator == Operator.Between && severB.MinVal < severA.MinVal && severB.MaxVal >= severA.MinVal)
                    {
                        return true;
                    }
                    break;
                // Example: A Greater 10 conflicts with any B Greater whatever its value. It also
                // conflicts with B Between 0..12, because 12 > 10, but not with B Between 0..10,
                // because that check is strict.
                case Operator.Greater:
                    if (severB.Operator == Operator.Equal &&severB.MinVal>severA.MinVal)
                    {
                        return true;
                    }
                    else if (severB.Operator == Operator.Greater)
                    {
                        return true;
                    }
                    else if (severB.Operator == Operator.Less && severB.MinVal>severA.MinVal)
                    {
                        return true;
                    }
                    else if (severB.Operator == Operator.Between && severB.MaxVal>severA.MinVal)
                    {
                        return true;
                    }
                    break;
                // Example: A Less 10 with B Greater 5 returns true, since 5 < 10. With B Greater
                // 10 it does not, so the pair Less 10 and Greater 10 passes.
                case Operator.Less:
                    if (severB.Operator == Operator.Equal  && severB.MinVal<=severA.MinVal)
                    {
                        return true;
                    }
                    else if (severB.Operator == Operator.Greater && severB.MinVal<severA.MinVal)
                    {
                        return true;
                    }
                    else if (severB.Operator == Operator.Less)
                    {
                        return true;
                    }
                    else if (severB.Operator == Operator.Between && severB.MinVal<severA.MinVal)
                    {
                        return true;
                    }
                    break;
                // A MaxVal that is null makes every comparison using it false under C# lifted
                // operators, so those branches cannot fire. Example: A Between 10..20 with B
                // Between 15..30 gives 15 < 20 and 30 > 10, so the result is true.
                case Operator.Between:
                    if (severB.Operator == Operator.Equal && severB.MinVal <= severA.MaxVal&&severB.MinVal>severA.MinVal)
                    {
                        return true;
                    }
                    else if (severB.Operator == Operator.Greater && severB.MinVal < severA.MaxVal)
                    {
                        return true;
                    }
                    else if (severB.Operator == Operator.Less && severB.MinVal > severA.MinVal)
                    {
                        return true;
                    }
                    else if (severB.Operator == Operator.Between &&(severB.MinVal<severA.MaxVal && severB.MaxVal>severA.MinVal))
                    {
                        return true;
                    }
                    break;
            }

            // Operators outside the four cases, and pairs that match no branch, count as no
            // conflict.
            return false;
        }
    }

    /// <summary>
    /// 严重程度的预警自动解除验证规则
    /// </summary>
    [DisplayName("严重程度的预警自动解除验证规则")]
    [Description("严重程度的预警自动解除，只能配置在所有级别的最低级别上")]
    public class SeverityCancelAlertSetRule : PropertyRule<Alerter>
    {
        /// <summary>
        /// 验证属性
        /// </summary>
        protected override IManagedProperty Property
        {
            get { return Alerter.SeveritysProperty; }
        }

        /// <summary>
        /// 验证
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            if (entity is Alerter)
            {
                Alerter alerter = entity as Alerter;

                EntityList<Severity> severitys = AppRuntime.Service.Resolve<AlertController>().GetAllSeveritys(alerter);

                if (severitys.IsNotEmpty())
                {
                    // Only the first severity with IsAutoCancel set is checked; any later ones are
                    // not examined.
                    var cancelSever = severitys.FirstOrDefault(p => p.IsAutoCancel == true);
                    if (cancelSever != null)
                    {
                        // AlertLevel values are compared by their underlying numbers. The rule
                        // breaks if any sibling has a smaller level than the auto-cancel severity.
                        if (severitys.Any(p => p.SeverityLevel < cancelSever.SeverityLevel))
                        {
                            e.BrokenDescription = "严重程度的预警自动解除，只能配置在所有级别的最低级别上".L10N();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 严重程度的预警自动解除验证规则
    /// </summary>
    [DisplayName("严重程度的预警自动解除验证规则")]
    [Description("严重程度 勾选了预警自动解除，解除条件不能为空")]
    public class SeverityCancelAlertRule : PropertyRule<Severity>
    {
        /// <summary>
        /// 验证属性
        /// </summary>
        protected override IManagedProperty Property
        {
            // Attached to IsAutoCancel, so it checks one Severity at a time.
            get { return Severity.IsAutoCancelProperty; }
        }

        /// <summary>
        /// 验证
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            if (entity is Severity)
            {
                Severity sever = entity as Severity;

                // A missing CancelType is an error only when IsAutoCancel is true. With
                // auto-cancel off, a null CancelType passes.
                if (sever.IsAutoCancel)
                {
                    if (sever.CancelType == null)
                    {
                        e.BrokenDescription = "严重程度[{0}]勾选了预警自动解除，解除条件不能为空。".L10nFormat(sever.SeverityLevel.ToLabel().L10N());
                    }
                }
            }
        }
    }

    /// <summary>
    /// 严重程度的单边范围验证规则
    /// </summary>
    [DisplayName("严重程度的单边范围验证规则")]
    [Description("严重程度选择了大于、小于、等于，只能填最小值，不能填最大值")]
    public class SeverityMaxValueRule : PropertyRule<Severity>
    {
        /// <summary>
        /// 验证属性
        /// </summary>
        protected override IManagedProperty Property
        {
            get { return Severity.OperatorProperty; }
        }

        /// <summary>
        /// 验证
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            if (entity is Severity)
            {
                Severity sever = entity as Severity;

                // For these single-sided operators, the CancelType check runs only when MaxVal is
                // already null. An entity with both faults therefore reports only the MaxVal
                // message.
                if (sever.Operator == Operator.Greater || sever.Operator == Operator.Less || sever.Operator == Operator.Equal)
                {
                    if (sever.MaxVal != null)
                    {
                        e.BrokenDescription = "严重程度[{0}]选择了大于、小于等于、等于，只能填最小值，不能填最大值。".L10nFormat(sever.SeverityLevel.ToLabel().L10N());
                    }
                    else
                    {
                        // CancelType LargerMax and LessMax are rejected here. Null and other
                        // values pass.
                        if (sever.CancelType == CancelType.LargerMax || sever.CancelType == CancelType.LessMax)
                        {
                            e.BrokenDescription = "严重程度[{0}]选择了大于、小于、等于，解除判断条件只能选择大于最小值和小于最小值。".L10nFormat(sever.SeverityLevel.ToLabel().L10N());
                        }
                    }
                }
                else if (sever.Operator == Operator.Between)
                {
                    // The returns stop at the first failure, so a missing maximum is reported
                    // before the order check runs.
                    if (sever.MaxVal == null)
                    {
                        e.BrokenDescription = "严重程度[{0}]选择了介于，必须填入最大值。".L10nFormat(sever.SeverityLevel.ToLabel().L10N());
                        return;
                    }

                    // Example: MinVal 10 with MaxVal 10 or 5 fails, while MinVal 10 with MaxVal 11
                    // passes. Equal bounds are rejected.
                    if (sever.MinVal >= sever.MaxVal)
                    {
                        e.BrokenDescription = "严重程度[{0}]，最小值必须小于最大值。".L10nFormat(sever.SeverityLevel.ToLabel().L10N());
                        return;
                    }
                }
            }
        }
    }
}
