using CYVIVO.Domain;
using CYVIVO.Domain.ORM;

namespace CYVIVO.WMS
{
    /// <summary>
	/// 实体存储器（ReceiptService）
	/// </summary>
    [DataProvider(typeof(ReceiptEntityDataProvider))]
    public class ReceiptEntityRepository<T> : EntityRepository<T> where T : Entity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref=" ReceiptEntityRepository"/> class.
        /// </summary>
        public ReceiptEntityRepository()
        { }

    }

    /// <summary>
    /// 实体数据提供程序（Code）
    /// </summary>
    public class ReceiptEntityDataProvider : RdbDataProvider
    {
        /// <summary>
        /// Connection string settings name for this DataProvider.
        /// </summary>
        public const string ConnectionStringName = "WMS";

        /// <summary>
        /// Gets the connection string settings name for this DataProvider.
        /// </summary>
        protected override string ConnectionStringSettingName
        {
            get
            {
                // This name picks the connection string settings entry, so every entity stored
                // through this provider reads and writes the database configured under "WMS";
                // renaming it moves them all to another database.
                return ConnectionStringName;
            }
        }
    }
}
