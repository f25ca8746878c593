/*
 * Describes one stored login or logout event: the operation kind, details of the client's
 * operating system, device, hardware, network address and software version, free remarks, the
 * user's numeric id and name, and the time of the event. Each value is a static managed property
 * registered through P<UserLoginLog>.Register and paired with an instance property that reads and
 * writes it through GetProperty and SetProperty, so the values live in the entity's property store
 * rather than in fields. UserLoginLogConfig maps the entity to the LOG_USER_LOGIN table, gives
 * every registered property a column, indexes the user id column and sets lengths for three text
 * columns.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Security;
using CYVIVO.Threading;

namespace CYVIVO.Rbac.Security
{
    /// <summary>
    /// Derives from Entity&lt;double&gt;, which supplies the GetProperty and SetProperty calls used
    /// by every accessor below; DisplayMember names LoginOperation as the member shown for an
    /// instance, and Label gives the entity's caption.
    /// </summary>
    [Serializable]
    [RootEntity, IgnoreEntityRule, IgnoreSubmitted, IgnoreSubmitting, CriteriaQuery, DisplayMember("LoginOperation"), Label("用户登录日志")]
    public class UserLoginLog : Entity<double>
    {
        /// <summary>
        ///  登录登出类型属性
        /// </summary>
        public static readonly Property<LoginOperation> LoginOperationProperty = P<UserLoginLog>.Register(e => e.LoginOperation);
        /// <summary>
        /// 获取或设置 登录登出类型
        /// </summary>
        public LoginOperation LoginOperation { get { return GetProperty(LoginOperationProperty); } set { SetProperty(LoginOperationProperty, value); } }

        /// <summary>
        ///  操作系统属性
        /// </summary>
        public static readonly Property<string> OperatingSystemProperty = P<UserLoginLog>.Register(e => e.OperatingSystem);
        /// <summary>
        /// 获取或设置 操作系统
        /// </summary>
        public string OperatingSystem { get { return GetProperty(OperatingSystemProperty); } set { SetProperty(OperatingSystemProperty, value); } }

        /// <summary>
        ///  操作系统版本属性
        /// </summary>
        public static readonly Property<string> SystemVersionProperty = P<UserLoginLog>.Register(e => e.SystemVersion);
        /// <summary>
        /// 获取或设置 操作系统版本
        /// </summary>
        public string SystemVersion { get { return GetProperty(SystemVersionProperty); } set { SetProperty(SystemVersionProperty, value); } }

        /// <summary>
        ///  设备名称属性
        /// </summary>
        public static readonly Property<string> DeviceNameProperty = P<UserLoginLog>.Register(e => e.DeviceName);
        /// <summary>
        /// 获取或设置 设备名称
        /// </summary>
        public string DeviceName { get { return GetProperty(DeviceNameProperty); } set { SetProperty(DeviceNameProperty, value); } }

        /// <summary>
        ///  RAM属性
        /// </summary>
        public static readonly Property<string> RamProperty = P<UserLoginLog>.Register(e => e.Ram);
        /// <summary>
        /// 获取或设置 RAM
        /// </summary>
        public string Ram { get { return GetProperty(RamProperty); } set { SetProperty(RamProperty, value); } }

        /// <summary>
        ///  IP属性
        /// </summary>
        public static readonly Property<string> IpProperty = P<UserLoginLog>.Register(e => e.Ip);
        /// <summary>
        /// 获取或设置 IP
        /// </summary>
        public string Ip { get { return GetProperty(IpProperty); } set { SetProperty(IpProperty, value); } }

        /// <summary>
        ///  Mac属性
        /// </summary>
        public static readonly Property<string> MacProperty = P<UserLoginLog>.Register(e => e.Mac);
        /// <summary>
        /// 获取或设置 Mac
        /// </summary>
        public string Mac { get { return GetProperty(MacProperty); } set { SetProperty(MacProperty, value); } }

        /// <summary>
        ///  软件版本属性
        /// </summary>
        [MaxLength(256)]
        public static readonly Property<string> SoftVersionProperty = P<UserLoginLog>.Register(e => e.SoftVersion);
        /// <summary>
        /// 获取或设置 软件版本
        /// </summary>
        public string SoftVersion { get { return GetProperty(SoftVersionProperty); } set { SetProperty(SoftVersionProperty, value); } }

        /// <summary>
        ///  Remarks属性
        /// </summary>
        public static readonly Property<string> RemarksProperty = P<UserLoginLog>.Register(e => e.Remarks);
        /// <summary>
        /// 获取或设置 Remarks
        /// </summary>
        public string Remarks { get { return GetProperty(RemarksProperty); } set { SetProperty(RemarksProperty, value); } }

        /// <summary>
        ///  CPU型号属性
        /// </summary>
        public static readonly Property<string> CpuModelProperty = P<UserLoginLog>.Register(e => e.CpuModel);
        /// <summary>
        /// 获取或设置 CPU型号
        /// </summary>
        public string CpuModel { get { return GetProperty(CpuModelProperty); } set { SetProperty(CpuModelProperty, value); } }

        /// <summary>
        ///  系统类型属性
        /// </summary>
        public static readonly Property<string> SystemTypeProperty = P<UserLoginLog>.Register(e => e.SystemType);
        /// <summary>
        /// 获取或设置 系统类型
        /// </summary>
        public string SystemType { get { return GetProperty(SystemTypeProperty); } set { SetProperty(SystemTypeProperty, value); } }

        /// <summary>
        ///  Display Metrics属性
        /// </summary>
        public static readonly Property<string> DisplayMetricsProperty = P<UserLoginLog>.Register(e => e.DisplayMetrics);
        /// <summary>
        /// 获取或设置 Display Metrics
        /// </summary>
        public string DisplayMetrics { get { return GetProperty(DisplayMetricsProperty); } set { SetProperty(DisplayMetricsProperty, value); } }

        /// <summary>
        ///  型号属性
        /// </summary>
        public static readonly Property<string> ModelProperty = P<UserLoginLog>.Register(e => e.Model);
        /// <summary>
        /// 获取或设置 型号
        /// </summary>
        public string Model { get { return GetProperty(ModelProperty); } set { SetProperty(ModelProperty, value); } }

        /// <summary>
        ///  操作人登入名属性
        /// </summary>
        public static readonly Property<double> LoginIdProperty = P<UserLoginLog>.Register(e => e.LoginId);
        /// <summary>
        /// 获取或设置 操作人登入名
        /// </summary>
        public double LoginId { get { return GetProperty(LoginIdProperty); } set { SetProperty(LoginIdProperty, value); } }

        /// <summary>
        ///  操作人姓名属性
        /// </summary>
        public static readonly Property<string> LoginNameProperty = P<UserLoginLog>.Register(e => e.LoginName);
        /// <summary>
        /// 获取或设置 操作人姓名
        /// </summary>
        public string LoginName { get { return GetProperty(LoginNameProperty); } set { SetProperty(LoginNameProperty, value); } }

        /// <summary>
        ///  操作时间属性
        /// </summary>
        public static readonly Property<DateTime> LoginDateProperty = P<UserLoginLog>.Register(e => e.LoginDate);
        /// <summary>
        /// 获取或设置 操作时间
        /// </summary>
        public DateTime LoginDate { get { return GetProperty(LoginDateProperty); } set { SetProperty(LoginDateProperty, value); } }

    }

    /// <summary>
    /// Holds the storage mapping for UserLoginLog; all of it is declared in ConfigMeta, and the
    /// class keeps no state of its own.
    /// </summary>
    internal class UserLoginLogConfig : EntityConfig<UserLoginLog>
    {
        /// <summary>
        /// Runs the mapping in order: inherited configuration, table and column mapping, per-column
        /// adjustments, then feature switches.
        /// </summary>
        protected override void ConfigMeta()
        {
            // Calling the base first keeps whatever metadata the parent configuration sets before
            // this class adds its own.
            base.ConfigMeta();
            // MapAllProperties gives each registered property its own column, so adding a new
            // Property to UserLoginLog is enough for it to be stored; the calls after this one
            // only adjust columns created here.
            Meta.MapTable("LOG_USER_LOGIN").MapAllProperties();
            // LoginId gets an index so lookups of one user's entries by id can use it instead of
            // scanning the whole log table.
            Meta.Property(UserLoginLog.LoginIdProperty).ColumnMeta.HasIndex();
            // Lengths set here apply to the database columns; system version is capped at 240
            // characters.
            Meta.Property(UserLoginLog.SystemVersionProperty).ColumnMeta.HasLength(240);
            // Remarks get the widest column of the three, 4000 characters.
            Meta.Property(UserLoginLog.RemarksProperty).ColumnMeta.HasLength(4000);
            // Software version gets a 1000-character column; this is set separately from the
            // MaxLength(256) attribute on its property declaration.
            Meta.Property(UserLoginLog.SoftVersionProperty).ColumnMeta.HasLength(1000);
            // InvOrg and data sync are both switched off for this entity through its metadata.
            Meta.DisableInvOrg();
            Meta.DisableDataSync();
        }
    }
}
