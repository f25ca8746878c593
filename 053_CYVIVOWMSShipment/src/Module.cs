/*
 * Sets up the shipment module. Initialize maps service interfaces to their controllers and hooks
 * repository querying to force sort orders for three entity types. It also defers starting three
 * event listeners until application startup completes. The querying handler acts only when the
 * sending provider is a ShipmentEntityDataProvider, so queries from other providers pass through
 * unchanged.
 */
using System;
using System.Linq;
using CYVIVO;
using CYVIVO.Logging;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.EventMessages.CallMaterials;
using CYVIVO.Domain.Query;
using CYVIVO.Modules;
using CYVIVO.EventMessages.Shipment;
using CYVIVO.EventMessages.WMS.Shipment;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WMS.Receipt;
using CYVIVO.Services;
using CYVIVO.Common;
using CYVIVO.Common.Configs;
using CYVIVO.WMS.Shipment.Configs;
using CYVIVO.WMS.Shipment.Shipment;
using CYVIVO.WMS.Shipment.Interfaces;
using CYVIVO.WMS.Shipment.OqcInspection;
using CYVIVO.WMS.Shipment.Events;

namespace CYVIVO.WMS.Shipment
{
    internal class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            // Each Register call binds a service interface to the controller type that serves it.
            AppRuntime.Service.Register<ICallMaterial, GetMaterialController>();
            AppRuntime.Service.Register<IRequireCancelEvent, IShipmentController>();
            AppRuntime.Service.Register<IShipmentService, ShipmentController>();
            AppRuntime.Service.Register<IShippingOrder, IShippingOrderDetailController>();
            AppRuntime.Service.Register<ICreateSo, ICreateSoController>();
            AppRuntime.Service.Register<IKitting, IKittingController>();
            AppRuntime.Service.Register<IShippingOqc, ShippingOqcInspectionController>();
            AppRuntime.Service.Register<IInterPackingPlan, InterPackingPlans.InterPackingPlanController>();
            AppRuntime.Service.Register<IRePackingListService, Packings.RePackingListController>();
            // Subscribed through the RepositoryDataProvider type name, so the handler can receive
            // queries from any provider and must filter them by sender.
            RepositoryDataProvider.Querying += ShipmentEntityDataProvider_Querying;
            //以下为开启监听远程SO的线程
            app.StartupCompleted += App_StartupCompleted;
        }
        private void ShipmentEntityDataProvider_Querying(object sender, QueryingEventArgs e)
        {
            var provider = sender as ShipmentEntityDataProvider;
            if (provider != null && provider.Repository.EntityType == typeof(ShippingOrderDetail))
            {
                // Grouped detail queries keep their ordering; otherwise any requested ordering is
                // discarded and rows come back by ascending Id.
                if (!e.Args.Query.GroupBy.Any())
                {
                    var newOrder = QueryFactory.Instance.OrderBy(e.Args.Query.MainTable.FindColumn(Entity.IdProperty), System.ComponentModel.ListSortDirection.Ascending);
                    e.Args.Query.OrderBy.Clear();
                    e.Args.Query.OrderBy.Add(newOrder);
                }
            }
            else if (provider != null && provider.Repository.EntityType == typeof(ShippingOrderAssign))
            {
                // Appended after any existing ordering, so ShippingOrderDetailId becomes the
                // primary sort key only when the query had no ordering of its own.
                var newOrder = QueryFactory.Instance.OrderBy(e.Args.Query.MainTable.FindColumn(ShippingOrderAssign.ShippingOrderDetailIdProperty), System.ComponentModel.ListSortDirection.Ascending);
                e.Args.Query.OrderBy.Add(newOrder);
            }
            else if (provider != null && provider.Repository.EntityType == typeof(ShippingOrderSn))
            {
                // Serial number rows are sorted by ascending Id only when the caller supplied no
                // ordering.
                if (!e.Args.Query.OrderBy.Any())
                {
                    var newOrder = QueryFactory.Instance.OrderBy(e.Args.Query.MainTable.FindColumn(Entity.IdProperty), System.ComponentModel.ListSortDirection.Ascending);
                    e.Args.Query.OrderBy.Clear();
                    e.Args.Query.OrderBy.Add(newOrder);
                }
            }  
        }
        /// <summary>
        /// Listeners start here rather than in Initialize, so they run only after the application
        /// has finished starting.
        /// </summary>
        private void App_StartupCompleted(object sender, EventArgs e)
        {
            RemoteSOEventListener.Instance.Start();
            SilkScrapToCostCenterSoEventListener.Instance.Start();
            Events.StorageInsp2DeliveryNoteEventListener.Instance.Start();
        }
    }
}
