/*
 * A generic entity repository for the inventory module. Its DataProvider attribute gives it
 * WmsInvEntityDataProvider, which takes its database connection from the setting named "WMS".
 */
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.Items;
using CYVIVO.Resources;
using CYVIVO.WorkFlow.Base;
using CYVIVO.WMS.INV.Interfaces;
using System.Data.Common;

namespace CYVIVO.WMS
{
    /// <summary>
    /// 库存模块共用的实体仓储
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [DataProvider(typeof(WmsInvEntityDataProvider))]
    public class WmsInvEntityRepository<T> : EntityRepository<T> where T : Entity
    {

    }

    public class WmsInvEntityDataProvider : CYVIVO.Domain.ORM.RdbDataProvider
    {
        /// <summary>
        /// Public, so other code can refer to the same setting name that
        /// ConnectionStringSettingName returns.
        /// </summary>
        public const string ConnectionStringName = "WMS";

        protected override string ConnectionStringSettingName
        {
            get { return ConnectionStringName; }
        }
    }
}
