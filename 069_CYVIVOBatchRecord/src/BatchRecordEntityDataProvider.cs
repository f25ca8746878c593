/*
 * Binds batch record entity repositories to a relational data provider that reads the connection
 * string setting named "MES". The generic repository class points at that provider through its
 * DataProvider attribute and adds no members of its own.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.BatchRecord
{
    /// <summary>
    /// 数据访问接口
    /// </summary>
    [DataProvider(typeof(BatchRecordEntityDataProvider))]
    public class BatchRecordEntityDataProvider<T> : EntityRepository<T> where T : Entity
    {
        
    }
    
    /// <summary>
    /// RDB数据访问接口
    /// </summary>
    public class BatchRecordEntityDataProvider : RdbDataProvider
    {
        public const string ConnectionStringName = "MES";
        protected override string ConnectionStringSettingName
        {
            get
            {
                return ConnectionStringName;
            }
        }
    }
}
