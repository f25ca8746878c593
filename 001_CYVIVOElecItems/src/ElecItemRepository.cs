/*
 * Binds a generic entity repository to a relational data provider through the DataProvider
 * attribute; that provider reads its connection settings under the name "master".
 */
using System.Data.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CYVIVO.Domain;
using CYVIVO.Domain.ORM;
using CYVIVO.Elec.Core;

namespace CYVIVO.Elec.Items
{
    [DataProvider(typeof(ElecItemDataProvider))]
    public class ElecItemRepository<T> : EntityRepository<T> where T : Entity
    {
        public ElecItemRepository() : base()
        {
        }
    }

    public class ElecItemDataProvider : RdbDataProvider
    {
        /// <summary>
        /// Public so other code can name the same connection setting without repeating the literal.
        /// </summary>
        public const string ConnectionStringName = "master";
        protected override string ConnectionStringSettingName => ConnectionStringName;

        public ElecItemDataProvider()
        {
        }
    }
}
