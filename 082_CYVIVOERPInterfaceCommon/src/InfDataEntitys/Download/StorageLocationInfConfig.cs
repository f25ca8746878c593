/*
 * Maps the StorageLocationInf entity to INF_WH_LOCATION with every property as a column and no
 * exclusions, then enables phantoms, in the same order as the other download configs.
 */
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.Utils;
using CYVIVO.Inventory;
using CYVIVO.PO;
using CYVIVO.Warehouses;

namespace CYVIVO.ERPInterface.Common.InfDataEntitys.Download
{
    //Meta config for StorageLocationInf
    internal class StorageLocationInfConfig : EntityConfig<StorageLocationInf>
    {
        protected override void ConfigMeta()
        {
            {
                this.Meta.MapTable("INF_WH_LOCATION").MapAllProperties();
                this.Meta.EnablePhantoms();
            }
        }
    }
}
