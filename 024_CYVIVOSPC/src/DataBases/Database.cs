/*
 * Declares a serializable root entity for a connection record to an external database. Each public
 * property is backed by a static Property field registered through P<Database>.Register. The
 * getter and setter read and write that field through GetProperty and SetProperty, and the
 * attributes on the field carry the label and validation rules. Name, DatabaseType, Host, Instance
 * and UserName are marked required, and Name must also be unique and at most 80 characters. Port
 * and Password are optional.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.SPC.DataBases
{
    /// <summary>
    /// 数据库（SPC取数所连接的外部数据库）
    /// </summary>
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("数据库")]
    [DisplayMember("Name")]
    public class Database : DataEntity
    {
        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        [Required]
        [NotDuplicate]
        [MaxLength(80)]
        public static readonly Property<string> NameProperty = P<Database>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 数据库类型：Oracle、SQLServer、MySql
        /// </summary>
        [Label("数据库类型")]
        [Required]
        public static readonly Property<string> DatabaseTypeProperty = P<Database>.Register(e => e.DatabaseType);
        /// <summary>
        /// The type is a free string, not an enum, so nothing here limits it to the three values
        /// the summary names.
        /// </summary>
        public string DatabaseType
        {
            get { return GetProperty(DatabaseTypeProperty); }
            set { SetProperty(DatabaseTypeProperty, value); }
        }

        /// <summary>
        /// 主机
        /// </summary>
        [Label("主机")]
        [Required]
        public static readonly Property<string> HostProperty = P<Database>.Register(e => e.Host);
        public string Host
        {
            get { return GetProperty(HostProperty); }
            set { SetProperty(HostProperty, value); }
        }

        /// <summary>
        /// 端口
        /// </summary>
        [Label("端口")]
        public static readonly Property<int?> PortProperty = P<Database>.Register(e => e.Port);
        /// <summary>
        /// Port is nullable, so a record can be saved without a port, and this class sets no
        /// default.
        /// </summary>
        public int? Port
        {
            get { return GetProperty(PortProperty); }
            set { SetProperty(PortProperty, value); }
        }

        /// <summary>
        /// 实例（Oracle 服务名，其它为库名）
        /// </summary>
        [Label("实例")]
        [Required]
        public static readonly Property<string> InstanceProperty = P<Database>.Register(e => e.Instance);
        public string Instance
        {
            get { return GetProperty(InstanceProperty); }
            set { SetProperty(InstanceProperty, value); }
        }

        /// <summary>
        /// 用户名
        /// </summary>
        [Label("用户名")]
        [Required]
        public static readonly Property<string> UserNameProperty = P<Database>.Register(e => e.UserName);
        public string UserName
        {
            get { return GetProperty(UserNameProperty); }
            set { SetProperty(UserNameProperty, value); }
        }

        /// <summary>
        /// 密码（以 spc.key 加密后保存）
        /// </summary>
        [Label("密码")]
        public static readonly Property<string> PasswordProperty = P<Database>.Register(e => e.Password);
        /// <summary>
        /// The getter and setter pass the value through unchanged, so the encryption the summary
        /// mentions happens wherever the value is set.
        /// </summary>
        public string Password
        {
            get { return GetProperty(PasswordProperty); }
            set { SetProperty(PasswordProperty, value); }
        }
    }
}
