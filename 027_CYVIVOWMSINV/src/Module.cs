/*
 * At startup this module registers service implementations and subscribes to the provider's
 * Querying event. The handler changes only queries that have no GROUP BY and are issued through
 * WmsInvEntityDataProvider. For four inventory detail entities (allocate detail, allocate serial
 * number, lot adjust detail and stock count detail) it replaces the query's ordering with
 * ascending Id. Rows of those entities therefore come back in Id order, whatever order the caller
 * asked for. Initialize must run before such queries for the ordering to apply.
 */
using CYVIVO.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.EventMessages;
using CYVIVO.ManagedProperty;
using CYVIVO.Modules;
using CYVIVO.WMS.INV.Allocate;
using CYVIVO.WMS.INV.Count;
using CYVIVO.WMS.INV.Interfaces;

namespace CYVIVO.WMS.INV
{
    class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            RegisterService();
            // Removing the handler before adding it keeps the subscription single if Initialize
            // runs more than once. Removing a handler that was never attached is a no-op for C#
            // events.
            RepositoryDataProvider.Querying -= WmsInvEntityDataProvider_Querying;
            RepositoryDataProvider.Querying += WmsInvEntityDataProvider_Querying;
        }

        private void RegisterService()
        {
            // Each call maps the first type argument to the second in AppRuntime.Service. Later
            // lookups of the first type resolve to the second.
            AppRuntime.Service.Register<IIqcRecheck, Inspection.InspectionController>();
            AppRuntime.Service.Register<IInventory, Allocate.InventoryController>();
            AppRuntime.Service.Register<IAllocate, IInvAllocateController>();
            AppRuntime.Service.Register<CYVIVO.EventMessages.WMS.Inv.IProcessOrderDetail, IInventoryAdjust>();
            AppRuntime.Service.Register<CYVIVO.EventMessages.WMS.Inv.IInvMove, CYVIVO.WMS.INV.Interfaces.InvMoveController>();
        }

        /// <summary>
        /// Queries that have any GROUP BY are left untouched. Only ungrouped queries reach the
        /// ordering logic.
        /// </summary>
        private void WmsInvEntityDataProvider_Querying(object sender, QueryingEventArgs e)
        {
            //Hardcode下想办法通用处理庫存共通類實體的排序問題
            //增加简单没有group的查询条件，
            if (e.Args.Query.GroupBy.Any())
            {// 有多值返回的查询条件不做处理

            }
            else
            {
                // Querying events raised by any other provider type fall out here, so repositories
                // on other connections keep their own ordering.
                WmsInvEntityDataProvider dataProvider = sender as WmsInvEntityDataProvider;
                if (dataProvider == null)
                {// 只处理指定的DataProvider
                    return;
                }

                IManagedProperty property = null;

                // These checks are separate ifs, not an else chain. Because EntityType can equal
                // only one type, at most one of them sets property.
                if (dataProvider.Repository.EntityType == typeof(InventoryAllocateDetail))
                {
                    property = InventoryAllocateDetail.IdProperty;
                }

                if (dataProvider.Repository.EntityType == typeof(InventoryAllocateSn))
                {
                    property = InventoryAllocateSn.IdProperty;
                }

                if (dataProvider.Repository.EntityType == typeof(CYVIVO.WMS.INV.Adjust.LotAdjustDetail))
                {
                    property = CYVIVO.WMS.INV.Adjust.LotAdjustDetail.IdProperty;
                }

                if (dataProvider.Repository.EntityType == typeof(StockCountDetail))
                {
                    property = StockCountDetail.IdProperty;
                }

                // For entity types outside the four listed, property stays null and the query
                // keeps whatever ordering it already had.
                if (property != null)
                {
                    IOrderBy orders = QueryFactory.Instance.OrderBy(e.Args.Query.MainTable.FindColumn(property), System.ComponentModel.ListSortDirection.Ascending);
                    // Clearing before adding makes Id the only sort key. For example, a
                    // StockCountDetail query ordered by LineNo descending is returned ordered by
                    // Id ascending instead.
                    e.Args.Query.OrderBy.Clear();
                    e.Args.Query.OrderBy.Add(orders);
                }
            }
        }
    }
}
