/*
 * Routes IQC entities to a relational data provider whose connection string setting is named
 * "QMS". IqcEntityRepository<T> adds nothing beyond the DataProvider attribute that points at it.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.IQC
{
    /// <summary>
    /// 手写实现 IqcBill 和 IqcBillAttachment 的 EntityRepository
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [DataProvider(typeof(IqcEntityDataProvider))]//手写代码：DataProvider改为IqcEntityDataProvider
    public class IqcEntityRepository<T> : EntityRepository<T> where T : Entity
    {
    }
    public class IqcEntityDataProvider : RdbDataProvider
    {
        //手写代码：_DataProvider改为IqcEntityDataProvider
        public readonly static string ConnectionStringName = "QMS";
        protected override string ConnectionStringSettingName
        {
            get { return ConnectionStringName; }
        }

    }
}
