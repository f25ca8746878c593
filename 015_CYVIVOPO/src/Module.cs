/*
 * Wires the PO module into startup. It subscribes a handler to RepositoryDataProvider.Querying and
 * registers SupplyOnwayController as the singleton ISupplyOnway service. The handler acts only
 * when the sender is a POEntityDataProvider whose repository serves PurchaseOrderDetail. In that
 * case it replaces the query's sort with ascending order by entity Id.
 */
using CYVIVO;
using CYVIVO.CSM;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.EventMessages.SupplyOnway;
using CYVIVO.ManagedProperty;
using CYVIVO.Modules;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Data;
using CYVIVO.Domain.ORM;
using CYVIVO.ObjectModel;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Resources;
using CYVIVO.Services;


namespace CYVIVO.PO
{
    internal class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            // The subscription is made on RepositoryDataProvider rather than on one provider
            // instance, so the handler must filter by sender type and entity type itself.
            RepositoryDataProvider.Querying += POEntityDataProvider_Querying;

            AppRuntime.Service.Register<ISupplyOnway, SupplyOnwayController>(ServiceLifeStyle.Singleton);
        }

        private void POEntityDataProvider_Querying(object sender, QueryingEventArgs e)
        {
            var poEntityDataProvider = sender as POEntityDataProvider;
            if (poEntityDataProvider != null &&
                poEntityDataProvider.Repository.EntityType == typeof(PurchaseOrderDetail))
            {
                IOrderBy orderBy = QueryFactory.Instance.OrderBy(e.Args.Query.MainTable.FindColumn(Entity.IdProperty),
                    ListSortDirection.Ascending);
                // Clearing before adding drops any sort columns the caller supplied, so purchase
                // order detail rows come back ordered only by Id.
                e.Args.Query.OrderBy.Clear();
                e.Args.Query.OrderBy.Add(orderBy);
            }
        }
    }
}
