/*
 * Looks up fixture accounts, fixture encodes, warehouses and storage locations by their Code, and
 * deletes fixture accounts by Id. The import handler resolves it from the service container to
 * turn codes into Ids. Each lookup returns the first match, or null when no row has that code.
 */
using CYVIVO.Domain;
using CYVIVO.Fixtures.Models;
using FixtureEncode = CYVIVO.Fixtures.Models.FixtureEncode;
using CYVIVO.Warehouses;
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Core.FixtureAccounts;

namespace CYVIVO.Fixtures.Fixtures.Accounts
{
    #region 实体控制器
    public class FixtureAccountController : DomainController
    {

        #region HTTP
        public virtual void DeleteFixture(List<double> doubles)
        {
            // Removes every account whose Id is in the list in one delete call; an empty list
            // matches no account.
            DB.Delete<FixtureAccount>().Where(m => doubles.Contains(m.Id)).Execute();
        }

        public virtual FixtureEncode GetFixtureEncodeFromCode(string code)
        {
            var obj = Query<FixtureEncode>().Where(p => p.Code == code).FirstOrDefault();
            return obj;
        }

        public virtual Warehouse GetWarehouseFromCode(string code)
        {
            var obj = Query<Warehouse>().Where(p => p.Code == code).FirstOrDefault();
            return obj;
        }

        public virtual StorageLocation GetStorageLocationFromCode(string code)
        {
            var obj = Query<StorageLocation>().Where(p => p.Code == code).FirstOrDefault();
            return obj;
        }

        public virtual FixtureAccount GetFixtureAccount(string code)
        {
            // Materializes the matches with ToList before taking the first, while the other
            // lookups take the first match directly on the query.
            return Query<FixtureAccount>().Where(p => p.Code == code).ToList().FirstOrDefault();
        }
        #endregion
    }
    #endregion
}
