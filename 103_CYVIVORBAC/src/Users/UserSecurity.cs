/*
 * Holds per-user security state in SYS_USER_SEC, one row per user through a unique index on
 * UserId. The state covers login counters, the password and signing password with their due times,
 * lockout time and policy flags. The constructor turns on the password-policy, expiration and
 * change-next-login flags. UserSecurityConfig marks those flags, LoginCount and ModifyPwdTimeStamp
 * NoUpdate, and LastLoginTime is taken from database time and skipped on insert. User is reached
 * through the UserId reference property.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Rbac.Users
{
    /// <summary>
    /// 用户安全信息
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("用户安全信息")]
    public class UserSecurity : Entity<double>
    {
        /// <summary>
        /// Every new instance starts with password policy and expiration enforced and a password
        /// change required at next login. ChangeSignPwdNextTime is not set here. Because these flag
        /// columns are NoUpdate, the values present when the row is inserted are the ones the
        /// mapping writes.
        /// </summary>
        public UserSecurity()
        {
            this.EnforcePwdPolicy = true;
            this.EnforcePwdExpiration = true;
            this.ChangePwdNextTime = true;
        }
        #region 公共属性

        /// <summary>
        /// 最后登录时间属性
        /// </summary>
        [Label("最后登录时间")]
        public static readonly Property<DateTime?> LastLoginTimeProperty = P<UserSecurity>.Register(e => e.LastLoginTime);
        /// <summary>
        /// 获取或设置 LastLoginTime 属性值。
        /// </summary>
        /// <value>The LastLoginTime属性值.</value>
        public DateTime? LastLoginTime
        {
            get { return GetProperty<DateTime?>(LastLoginTimeProperty); }
            set { SetProperty(LastLoginTimeProperty, value); }
        }
        /// <summary>
        /// 登录次数属性
        /// </summary>
        [Label("登录次数")]
        public static readonly Property<int> LoginCountProperty = P<UserSecurity>.Register(e => e.LoginCount);
        /// <summary>
        /// 获取或设置 LoginCount 属性值。
        /// </summary>
        /// <value>The LoginCount property value.</value>
        public int LoginCount
        {
            // LoginCount is NoUpdate in the mapping. Incrementing it on a loaded entity is not
            // written back through an ordinary update.
            get { return GetProperty<int>(LoginCountProperty); }
            set { SetProperty(LoginCountProperty, value); }
        }
        /// <summary>
        /// 允许登录次数属性
        /// </summary>
        [Label("允许登录次数")]
        public static readonly Property<int> MaxLoginCountProperty = P<UserSecurity>.Register(e => e.MaxLoginCount);
        /// <summary>
        /// 获取或设置 MaxLoginCount 属性值。
        /// </summary>
        /// <value>The MaxLoginCount property value.</value>
        public int MaxLoginCount
        {
            get { return GetProperty<int>(MaxLoginCountProperty); }
            set { SetProperty(MaxLoginCountProperty, value); }
        }
        /// <summary>
        /// 登录密码属性
        /// </summary>
        [Label("登录密码")]
        [MaxLength(240)]
        public static readonly Property<string> PasswordProperty = P<UserSecurity>.Register(e => e.Password);
        /// <summary>
        /// 获取或设置 Password 属性值。
        /// </summary>
        /// <value>The Password property value.</value>
        public string Password
        {
            // The property allows 240 characters, but the mapped column length is set to 48 in
            // UserSecurityConfig.
            get { return GetProperty<string>(PasswordProperty); }
            set { SetProperty(PasswordProperty, value); }
        }
        /// <summary>
        /// 密码错误次数属性
        /// </summary>
        [Label("密码错误次数")]
        public static readonly Property<int> FailedPwdTimesProperty = P<UserSecurity>.Register(e => e.FailedPwdTimes);
        /// <summary>
        /// 获取或设置 FailedPwdTimes 属性值。
        /// </summary>
        /// <value>The FailedPwdTimes property value.</value>
        public int FailedPwdTimes
        {
            get { return GetProperty<int>(FailedPwdTimesProperty); }
            set { SetProperty(FailedPwdTimesProperty, value); }
        }
        /// <summary>
        /// 解锁时间
        /// </summary>
        [Label("解锁时间")]
        public static readonly Property<DateTime?> UnlockTimeProperty = P<UserSecurity>.Register(e => e.UnlockTime);
        /// <summary>
        /// 获取或设置 UnlockTime 属性值。
        /// </summary>
        /// <value>The UnlockTime property value.</value>
        public DateTime? UnlockTime
        {
            get { return GetProperty<DateTime?>(UnlockTimeProperty); }
            set { SetProperty(UnlockTimeProperty, value); }
        }
        /// <summary>
        /// 密码过期时间属性
        /// </summary>
        [Label("密码过期时间")]
        public static readonly Property<DateTime?> PwdDueTimeProperty = P<UserSecurity>.Register(e => e.PwdDueTime);
        /// <summary>
        /// 获取或设置 PwdDueTime 属性值。
        /// </summary>
        /// <value>The PwdDueTime property value.</value>
        public DateTime? PwdDueTime
        {
            get { return GetProperty<DateTime?>(PwdDueTimeProperty); }
            set { SetProperty(PwdDueTimeProperty, value); }
        }
        /// <summary>
        /// 强制密码格式
        /// </summary>
        [Label("强制密码格式")]
        public static readonly Property<bool> EnforcePwdPolicyProperty = P<UserSecurity>.Register(e => e.EnforcePwdPolicy);
        /// <summary>
        /// 获取或设置 EnforcePwdPolicy 属性值。
        /// </summary>
        /// <value>The EnforcePwdPolicy property value.</value>
        public bool EnforcePwdPolicy
        {
            get { return GetProperty<bool>(EnforcePwdPolicyProperty); }
            set { SetProperty(EnforcePwdPolicyProperty, value); }
        }
        /// <summary>
        /// 强制密码过期
        /// </summary>
        [Label("强制密码过期")]
        public static readonly Property<bool> EnforcePwdExpirationProperty = P<UserSecurity>.Register(e => e.EnforcePwdExpiration);
        /// <summary>
        /// 获取或设置 EnforcePwdExpiration 属性值。
        /// </summary>
        /// <value>The EnforcePwdExpiration property value.</value>
        public bool EnforcePwdExpiration
        {
            get { return GetProperty<bool>(EnforcePwdExpirationProperty); }
            set { SetProperty(EnforcePwdExpirationProperty, value); }
        }
        /// <summary>
        /// 下次登录修改密码
        /// </summary>
        [Label("下次登录修改密码")]
        public static readonly Property<bool> ChangePwdNextTimeProperty = P<UserSecurity>.Register(e => e.ChangePwdNextTime);
        /// <summary>
        /// 获取或设置 ChangePwdNextTime 属性值。
        /// </summary>
        /// <value>The ChangePwdNextTime property value.</value>
        public bool ChangePwdNextTime
        {
            get { return GetProperty<bool>(ChangePwdNextTimeProperty); }
            set { SetProperty(ChangePwdNextTimeProperty, value); }
        }
        /// <summary>
        /// 密码修改时间戳
        /// </summary>
        [Label("密码修改时间戳")]
        public static readonly Property<DateTime> ModifyPwdTimeStampProperty = P<UserSecurity>.Register(e => e.ModifyPwdTimeStamp);
        /// <summary>
        /// 获取或设置 ModifyPwdTimeStamp 属性值。
        /// </summary>
        /// <value>The ModifyPwdTimeStamp property value.</value>
        public DateTime ModifyPwdTimeStamp
        {
            get { return GetProperty<DateTime>(ModifyPwdTimeStampProperty); }
            set { SetProperty(ModifyPwdTimeStampProperty, value); }
        }

        /// <summary>
        /// 签名密码属性
        /// </summary>
        [Label("签名密码")]
        [MaxLength(240)]
        public static readonly Property<string> SignPasswordProperty = P<UserSecurity>.Register(e => e.SignPassword);
        /// <summary>
        /// 获取或设置 SignPassword 属性值。
        /// </summary>
        /// <value>The SignPassword property value.</value>
        public string SignPassword
        {
            get { return GetProperty<string>(SignPasswordProperty); }
            set { SetProperty(SignPasswordProperty, value); }
        }

        /// <summary>
        /// 签名密码过期时间属性
        /// </summary>
        [Label("签名密码过期时间")]
        public static readonly Property<DateTime?> SignPwdDueTimeProperty = P<UserSecurity>.Register(e => e.SignPwdDueTime);
        /// <summary>
        /// 获取或设置 SignPwdDueTime 属性值。
        /// </summary>
        /// <value>The SignPwdDueTime property value.</value>
        public DateTime? SignPwdDueTime
        {
            get { return GetProperty<DateTime?>(SignPwdDueTimeProperty); }
            set { SetProperty(SignPwdDueTimeProperty, value); }
        }

        /// <summary>
        /// 下次登录修改签名密码
        /// </summary>
        [Label("下次登录修改签名密码")]
        public static readonly Property<bool> ChangeSignPwdNextTimeProperty = P<UserSecurity>.Register(e => e.ChangeSignPwdNextTime);
        /// <summary>
        /// 获取或设置 ChangeSignPwdNextTime 属性值。
        /// </summary>
        /// <value>The ChangeSignPwdNextTime property value.</value>
        public bool ChangeSignPwdNextTime
        {
            get { return GetProperty<bool>(ChangeSignPwdNextTimeProperty); }
            set { SetProperty(ChangeSignPwdNextTimeProperty, value); }
        }

        /// <summary>
        /// The foreign-key half of the User reference. ReferenceType.Normal is passed when
        /// registering it, and UserProperty below is registered against this same id property.
        /// </summary>
        public static readonly IRefIdProperty UserIdProperty = P<UserSecurity>.RegisterRefId<double>(e => e.UserId, ReferenceType.Normal);
        /// <summary>
        /// 获取或设置 用户 属性值。
        /// </summary>
        public double UserId
        {
            // GetRefId returns an untyped id, which is cast to double to match the Entity<double>
            // key type.
            get { return (double)GetRefId(UserIdProperty); }
            set { SetRefId(UserIdProperty, value); }
        }

        /// <summary>
        /// Registered against UserIdProperty, so setting User and setting UserId work on the same
        /// stored reference.
        /// </summary>
        public static readonly RefEntityProperty<User> UserProperty = P<UserSecurity>.RegisterRef(e => e.User, UserIdProperty);
        /// <summary>
        /// 获取或设置 用户 属性。
        /// </summary>
        public User User
        {
            get { return GetRefEntity<User>(UserProperty); }
            set { SetRefEntity(UserProperty, value); }
        }
        #endregion
    }

    internal class UserSecurityConfig : EntityConfig<UserSecurity>
    {
        protected override void ConfigMeta()
        {
            // All properties are mapped first, and the per-property calls below then refine
            // individual columns.
            Meta.MapTable("SYS_USER_SEC").MapAllProperties();
            // A unique descending index on UserId, so the table can hold at most one security row
            // per user id.
            Meta.Property(UserSecurity.UserIdProperty).ColumnMeta.HasIndex(IndexTypeMeta.DescUnique);
            // LastLoginTime uses database time and is left out of inserts, so a new row does not
            // take the value from the entity.
            Meta.Property(UserSecurity.LastLoginTimeProperty).MapColumn().UseDbTime().NoInsert();
            // Password and SignPassword columns are limited to 48 characters.
            Meta.Property(UserSecurity.PasswordProperty).ColumnMeta.HasLength(48);
            Meta.Property(UserSecurity.SignPasswordProperty).ColumnMeta.HasLength(48);
            // These columns are written on insert and excluded from updates: LoginCount, the three
            // policy flags, ChangeSignPwdNextTime and ModifyPwdTimeStamp.
            Meta.Property(UserSecurity.LoginCountProperty).MapColumn().NoUpdate();
            Meta.Property(UserSecurity.EnforcePwdPolicyProperty).MapColumn().NoUpdate();
            Meta.Property(UserSecurity.EnforcePwdExpirationProperty).MapColumn().NoUpdate();
            Meta.Property(UserSecurity.ChangePwdNextTimeProperty).MapColumn().NoUpdate();
            Meta.Property(UserSecurity.ChangeSignPwdNextTimeProperty).MapColumn().NoUpdate();
            Meta.Property(UserSecurity.ModifyPwdTimeStampProperty).MapColumn().NoUpdate();
            Meta.DisableInvOrg();
        }
    }
}
