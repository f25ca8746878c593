/*
 * Enables the FeiShu transfer module, whose Initialize does nothing. It also gives a generic
 * entity repository base whose DataProvider attribute ties it to TaskManagementEntityDataProvider.
 * That provider reads its connection string from the setting named by ConnectionStringName, and
 * the photo controller opens its transaction scopes with the same name.
 */
using System.Reflection;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.Modules;
using CYVIVO.MetaModel;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Data;
using CYVIVO.Data.Transaction;

namespace CYVIVO.FeiShu.Trancefer
{
    /// <summary>
    /// 模块启用类
    /// </summary>
    public class Module
     : DomainModule
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public Module()
        {
        }
        #endregion
        public override void Initialize(IApp app)
        {
        }
    }

    /// <summary>
    /// 定义并标记指定主数据库的基础仓库类
    /// </summary>
    [DataProvider(typeof(TaskManagementEntityDataProvider))]
    public class TaskManagementEntityRepository<T> : EntityRepository<T> where T : Entity
    {
    }
    /// <summary>
    /// 定义并标记指定主数据库的基础数据提供类
    /// </summary>
    public class TaskManagementEntityDataProvider : RdbDataProvider
    {
        /// <summary>
        /// 获取默认连接字符串的设置名称
        /// </summary>
        public const string ConnectionStringName = "MES";
        /// <summary>
        /// 获取数据源ConnectionString连接字符串的键名称
        /// </summary>
        protected override string ConnectionStringSettingName
        {
            get
            {
                // Returns the constant rather than a literal, so repositories and transaction
                // scopes that use ConnectionStringName point at the same setting.
                return ConnectionStringName;
            }
        }
    }
}
