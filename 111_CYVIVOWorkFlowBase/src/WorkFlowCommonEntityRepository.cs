/*
 * Points repositories of workflow entities at a relational data provider whose connection string
 * setting name is fixed to the constant ConnectionStringName.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.Resources;

namespace CYVIVO.WorkFlow.Base
{
    /// <summary>
    /// 通用实体仓库
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [DataProvider(typeof(WorkFlowCommonEntityDataProvider))]
    public class WorkFlowCommonEntityRepository<T> : EntityRepository<T> where T : Entity
    {
    }
    
    /// <summary>
    /// 通用数据访问提供器
    /// </summary>
    public class WorkFlowCommonEntityDataProvider : RdbDataProvider
    {
        /// <summary>
        /// 至工作流库
        /// </summary>
        public const string ConnectionStringName = "master";

        /// <summary>
        /// 连接字符名称
        /// </summary>
        protected override string ConnectionStringSettingName
        {
            get
            {
                // Returning the constant means every repository using this provider reads the same
                // named connection setting.
                return ConnectionStringName;
            }
        }
    }
}
