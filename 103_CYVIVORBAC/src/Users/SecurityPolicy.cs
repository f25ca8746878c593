/*
 * Defines the password security policy entity, its table mapping and two rules on its numeric
 * durations. The policy holds a minimum length and flags for letters, mixed case, digits and
 * symbols. It also holds the number of allowed failed attempts, the lock time in seconds and the
 * password validity in days. PasswordIntensityEntityConfig maps every property to SYS_SEC_POLICY
 * and disables inventory-organization filtering. The two EntityRule classes reject zero or
 * negative lock times and validity periods. Null values pass, because the nullable comparisons
 * evaluate to false.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac;
using CYVIVO.Rbac.Users;

namespace CYVIVO.Rbac.Users
{
    [Serializable]
    /// <summary>
    /// 密码强度
    /// </summary>
    [RootEntity]
    [Label("密码强度")]
    public class SecurityPolicy : Entity<double>
    {
        /// <summary>
        /// 最小密码长度
        /// </summary>
        [Label("最小密码长度")]
        public static readonly Property<int?> LengthProperty = P<SecurityPolicy>.Register(e => e.Length);
        /// <summary>
        /// Nullable and not covered by either rule below, so null, zero or negative values are
        /// accepted by this class.
        /// </summary>
        public int? Length
        {
            get { return GetProperty(LengthProperty); }
            set { SetProperty(LengthProperty, value); }
        }
        /// <summary>
        /// 必须有字母
        /// </summary>
        [Label("必须有字母")]

        public static readonly Property<bool> NeetLetterProperty = P<SecurityPolicy>.Register(e => e.NeetLetter);
        /// <summary>
        /// The boolean flags are non-nullable, so each one is always either required or not.
        /// </summary>
        public bool NeetLetter
        {
            get { return GetProperty(NeetLetterProperty); }
            set { SetProperty(NeetLetterProperty, value); }
        }
        /// <summary>
        /// 必须有大小写
        /// </summary>
        [Label("必须有大小写")]

        public static readonly Property<bool> CaseSensitivityProperty = P<SecurityPolicy>.Register(e => e.CaseSensitivity);
        public bool CaseSensitivity
        {
            get { return GetProperty(CaseSensitivityProperty); }
            set { SetProperty(CaseSensitivityProperty, value); }
        }
        /// <summary>
        /// 必须有数字
        /// </summary>
        [Label("必须有数字")]

        public static readonly Property<bool> NeetNumberProperty = P<SecurityPolicy>.Register(e => e.NeetNumber);
        public bool NeetNumber
        {
            get { return GetProperty(NeetNumberProperty); }
            set { SetProperty(NeetNumberProperty, value); }
        }
        /// <summary>
        /// 必须含有特殊字符
        /// </summary>
        [Label("必须有特殊字符")]

        public static readonly Property<bool> NeetSymbolProperty = P<SecurityPolicy>.Register(e => e.NeetSymbol);
        public bool NeetSymbol
        {
            get { return GetProperty(NeetSymbolProperty); }
            set { SetProperty(NeetSymbolProperty, value); }
        }
        /// <summary>
        /// 允许错误次数
        /// </summary>
        [Label("允许错误次数")]
        public static readonly Property<int?> FailedPwdTimesProperty = P<SecurityPolicy>.Register(e => e.FailedPwdTimes);
        /// <summary>
        /// The allowed failed-attempt count is nullable and unchecked here. Unlike lock time and
        /// validity, no rule forbids zero.
        /// </summary>
        public int? FailedPwdTimes
        {
            get { return GetProperty(FailedPwdTimesProperty); }
            set { SetProperty(FailedPwdTimesProperty, value); }
        }
        /// <summary>
        /// 锁定时长(秒)
        /// </summary>
        [Label("锁定时长(秒)")]
        [MinLength(1)]
        public static readonly Property<double?> LockTimeProperty = P<SecurityPolicy>.Register(e => e.LockTime);
        public double? LockTime
        {
            get { return GetProperty(LockTimeProperty); }
            set { SetProperty(LockTimeProperty, value); }
        }
        /// <summary>
        /// 密码有效期(天)
        /// </summary>
        [Label("密码有效期(天)")]
        [MinLength(1)]
        public static readonly Property<double?> PwdValidityProperty = P<SecurityPolicy>.Register(e => e.PwdValidity);
        public double? PwdValidity
        {
            get { return GetProperty(PwdValidityProperty); }
            set { SetProperty(PwdValidityProperty, value); }
        }

    }
    /// <summary>
    /// Maps all SecurityPolicy properties to SYS_SEC_POLICY and turns off inventory-organization
    /// handling for this entity.
    /// </summary>
    internal class PasswordIntensityEntityConfig : EntityConfig<SecurityPolicy>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SYS_SEC_POLICY").MapAllProperties();
            Meta.DisableInvOrg();

        }
    }
    [DisplayName("密码锁定时长合法性验证规则")]
    [Description("密码锁定时长合法性验证规则,用于设置用户密码强度的验证")]//为元数据询问提供描述
    public class PasswordIntensityLockTimeRule : EntityRule<SecurityPolicy>
    {
        /// <summary>
        /// 锁定时长的合法性规则
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="e"></param>
        protected override void Validate(IEntity entity, CYVIVO.MetaModel.RuleArgs e)
        {
            // The rule is declared for SecurityPolicy, and the cast result is dereferenced without
            // a null check.
            var lockTime = (entity as SecurityPolicy).LockTime;
            // The lifted comparison is false for null, so a null lock time passes. For example, 0
            // or -5 break the rule, while 0.5 or 30 pass.
            if (lockTime <= 0 && lockTime != null)
            {

                // Plain assignment replaces any existing broken description with this message.
                e.BrokenDescription = "锁定时长不能小于或等于0".L10N();
            }
        }
    }
    [DisplayName("密码有效期合法性验证规则")]
    [Description("密码有效期合法性验证规则,用于设置用户密码强度的验证")]
    public class PasswordIntensityPwdValidityRule : EntityRule<SecurityPolicy>
    {
        /// <summary>
        /// 密码有效期合法性验证
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="e"></param>
        protected override void Validate(IEntity entity, CYVIVO.MetaModel.RuleArgs e)
        {
            // Same pattern as the lock-time rule, applied to the validity period in days.
            var pwdValidity = (entity as SecurityPolicy).PwdValidity;
            if (pwdValidity <= 0 && pwdValidity != null)
            {

                // Uses +=, so this message is appended to whatever description is already present
                // rather than replacing it. For example, -1 or 0 days break the rule, while null
                // passes.
                e.BrokenDescription += "密码有效期不能小于或等于0".L10N();
            }
        }
    }
}
