/*
 * Staging row for one employee downloaded from an external system. Because it builds on
 * DownloadBaseEntity, it also carries ErpKey, the delete flag, the update time, the process state
 * and the manual flag. Each field is a static Property descriptor registered against EmployeeInf,
 * paired with an expression-bodied accessor that goes through GetProperty and SetProperty.
 * EmployeeInfConfig, the internal EntityConfig for this type, supplies its metadata in ConfigMeta.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    /// <summary>
    /// 人员中间表：从外部系统下载的人员
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("人员中间表")]
    public class EmployeeInf : DownloadBaseEntity
    {
        /// <summary>
        /// 工号
        /// </summary>
        [Label("工号")]
        public static readonly Property<string> CodeProperty = P<EmployeeInf>.Register(e => e.Code);
        /// <summary>
        /// Kept as a string, so codes with leading zeros or letters pass through unchanged.
        /// </summary>
        public string Code { get => GetProperty(CodeProperty); set => SetProperty(CodeProperty, value); }

        /// <summary>
        /// 姓名
        /// </summary>
        [Label("姓名")]
        public static readonly Property<string> NameProperty = P<EmployeeInf>.Register(e => e.Name);
        public string Name { get => GetProperty(NameProperty); set => SetProperty(NameProperty, value); }

        /// <summary>
        /// 邮箱
        /// </summary>
        [Label("邮箱")]
        public static readonly Property<string> EmailProperty = P<EmployeeInf>.Register(e => e.Email);
        public string Email { get => GetProperty(EmailProperty); set => SetProperty(EmailProperty, value); }

        /// <summary>
        /// 账号
        /// </summary>
        [Label("账号")]
        public static readonly Property<string> AccountCodeProperty = P<EmployeeInf>.Register(e => e.AccountCode);
        public string AccountCode { get => GetProperty(AccountCodeProperty); set => SetProperty(AccountCodeProperty, value); }

        /// <summary>
        /// 手机
        /// </summary>
        [Label("手机")]
        public static readonly Property<string> PhoneProperty = P<EmployeeInf>.Register(e => e.Phone);
        /// <summary>
        /// Stored as plain text with no format check, so any value the source sends is kept as is.
        /// </summary>
        public string Phone { get => GetProperty(PhoneProperty); set => SetProperty(PhoneProperty, value); }

        /// <summary>
        /// 性别
        /// </summary>
        [Label("性别")]
        public static readonly Property<int> SexProperty = P<EmployeeInf>.Register(e => e.Sex);
        /// <summary>
        /// Stored as an int, not a bool or enum. This class gives the numbers no meaning, so the
        /// code that fills or reads the field decides what each value stands for.
        /// </summary>
        public int Sex { get => GetProperty(SexProperty); set => SetProperty(SexProperty, value); }

        /// <summary>
        /// 是否可用
        /// </summary>
        [Label("是否可用")]
        public static readonly Property<int> IsAvailableProperty = P<EmployeeInf>.Register(e => e.IsAvailable);
        /// <summary>
        /// Also an int rather than a bool, so any integer is accepted without a range check.
        /// </summary>
        public int IsAvailable { get => GetProperty(IsAvailableProperty); set => SetProperty(IsAvailableProperty, value); }
    }

    internal class EmployeeInfConfig : EntityConfig<EmployeeInf>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties is called on the object that MapTable returns, so the two calls act
            // on the same chained metadata.
            Meta.MapTable().MapAllProperties();
            // Runs after the table mapping, on the same Meta object.
            Meta.EnablePhantoms();
        }
    }
}
