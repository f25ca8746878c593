/*
 * Declares two method attributes nested in an abstract base so business controllers can name them
 * through using static; neither carries logic, only the mark and, for transactions, a connection
 * name.
 */
using System;

namespace CYVIVO.Services
{
    /// <summary>
    /// 服务方法的标记（业务控制器以 using static 引用其中的特性）
    /// </summary>
    public abstract class ServiceBase
    {
        /// <summary>
        /// 标明方法在一个数据库事务内执行（方法体以 DbAccesserFactory.TransactionScope(DbName) 开启）
        /// </summary>
        [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
        public class DbTransactionAttribute : Attribute
        {
            /// <summary>
            /// Leaves DbName null, the case the property treats as the business database.
            /// </summary>
            public DbTransactionAttribute() { }

            public DbTransactionAttribute(string dbName)
            {
                DbName = dbName;
            }

            /// <summary>
            /// 事务所在的库（连接名）；为空时用业务库
            /// </summary>
            public string DbName { get; set; }
        }

        /// <summary>
        /// 标明方法生成的上传参数体可按配置编辑（方法返回的参数体原样使用）
        /// </summary>
        [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
        public class EditConfigServiceAttribute : Attribute
        {
        }
    }
}
