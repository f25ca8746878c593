/*
 * Registers the WMS services as singletons when the module starts. It also hooks repository
 * querying so that detail queries on the WMS core provider are always ordered by OrderIndex
 * ascending.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.EventMessages.Common.Items;
using CYVIVO.EventMessages.EMS;
using CYVIVO.Inventory.Commom;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS.Interfaces;

namespace CYVIVO.WMS
{
    class Module : CYVIVO.Modules.DomainModule
    {
        public override void Initialize(IApp app)
        {
            AppRuntime.Service.Register<IItemStockRequest, ItemStockRequestController>(ServiceLifeStyle.Singleton);
           
            // Removing the handler before adding it keeps a single subscription even if Initialize
            // runs more than once. Without this, the handler would be attached again on each run.
            RepositoryDataProvider.Querying -= wmsCoreEntityDataProvider_Querying;
            RepositoryDataProvider.Querying += wmsCoreEntityDataProvider_Querying;
           
            AppRuntime.Service.Register<IInventoryManage, InventoryManage>(ServiceLifeStyle.Singleton);
            AppRuntime.Service.Register<EventMessages.ILotLpnOnhand, IInvOnhandController>(ServiceLifeStyle.Singleton);
            
            AppRuntime.Service.Register<EventMessages.IItemStockData, ItemExtController>(ServiceLifeStyle.Singleton);
            AppRuntime.Service.Register<EventMessages.IPackingLabel, PackingLabelExController>(ServiceLifeStyle.Singleton);
        }
        private void wmsCoreEntityDataProvider_Querying(object sender, QueryingEventArgs e)    {
            // Other providers pass through unchanged, so only queries from
            // WmsCoreEntityDataProvider are affected.
            if (!(sender is WmsCoreEntityDataProvider provider))
                return;
            if (provider.Repository.EntityType == typeof(ItemBatchProgramDetail))
            {
                var orderByItems = QueryFactory.Instance.OrderBy(e.Args.Query.MainTable.FindColumn(CYVIVO.WMS.ItemBatchProgramDetail.OrderIndexProperty), System.ComponentModel.ListSortDirection.Ascending); //默认按OrderIndex排序
               
                // Clearing first discards any ordering the caller asked for, so OrderIndex becomes
                // the only sort key instead of a secondary one.
                e.Args.Query.OrderBy.Clear();
                e.Args.Query.OrderBy.Add(orderByItems);
            }
        }

    }
}
