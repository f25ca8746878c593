/*
 * Wires the receipt module into the application. Initialize registers interface implementations
 * with the service container, subscribes to the global repository query event, and defers listener
 * startup until the application reports that startup is complete. The query handler forces
 * ascending Id order on AsnDetail and VirtualWhAsnDetail queries that have no grouping. For AsnSn
 * queries it supplies Id order only when none is given.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Modules;
using CYVIVO.PO;
using CYVIVO;
using System;
using System.Linq;
using CYVIVO.Services;
using System.Transactions;
using CYVIVO.EventMessages;
using CYVIVO.EventMessages.WMS.Labels;
using CYVIVO.Common;
using CYVIVO.WMS.Receipt.Events;
using CYVIVO.Inventory;
using System.Xml.Serialization;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.Packages;
using CYVIVO.ShipPlan;
using CYVIVO.WMS.Receipt.Interfaces;
using CYVIVO.WMS.Receipt.Labels;
using CYVIVO.Warehouses;
using CYVIVO.EventMessages.WMS.IqcPick;
using CYVIVO.EventMessages.WMS.Inventory;
using CYVIVO.WMS.Receipt.Receipt;
using CYVIVO.Domain.Query;

namespace CYVIVO.WMS.Receipt
{
    class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            AppRuntime.Service.Register<IReceipt, IReceiptAnalysOnhandController>();
            AppRuntime.Service.Register<IIqcPickService, IqcPickServiceController>();
            AppRuntime.Service.Register<ICollectedListener, AsnCollectedListener>();
            AppRuntime.Service.Register<IMesReturnItem, IReceiptController>();            
            AppRuntime.Service.Register<ILabel, LabelController>();

            // The event is static, so the handler sees queries from every provider and must filter
            // by sender itself.
            RepositoryDataProvider.Querying += ReceiptEntityDataProvider_Querying;

            // Listeners start only after startup completes, so the services registered above can
            // be resolved when they begin.
            app.StartupCompleted += App_StartupCompleted;
        }

        /// <summary>
        /// 默认按照ID正序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReceiptEntityDataProvider_Querying(object sender, QueryingEventArgs e)
        {
            // Queries from other provider types, or with a null sender cast, pass through
            // unchanged.
            ReceiptEntityDataProvider provider = sender as ReceiptEntityDataProvider;
            if (provider != null
                && (provider.Repository.EntityType == typeof(AsnDetail)
                    || provider.Repository.EntityType == typeof(VirtualWhAsnDetail)))
            {
                // Any order the caller set is discarded here, so detail rows come back by Id.
                // Grouped queries are left untouched.
                if (!e.Args.Query.GroupBy.Any())
                {
                    //如果没有分组则进行排序 相同时间条件解析的不同排序字段
                    var orderBy = QueryFactory.Instance.OrderBy(e.Args.Query.MainTable.FindColumn(Entity.IdProperty), System.ComponentModel.ListSortDirection.Ascending);
                    e.Args.Query.OrderBy.Clear();
                    e.Args.Query.OrderBy.Add(orderBy);
                }
            }
            else if(provider != null
                && provider.Repository.EntityType == typeof(AsnSn))
            {
                // Unlike the detail case, an existing caller order is kept here, and Id order is
                // only a default.
                if (!e.Args.Query.OrderBy.Any())
                {
                    //如果没有排序则按ID正序排序
                    var orderBy = QueryFactory.Instance.OrderBy(e.Args.Query.MainTable.FindColumn(Entity.IdProperty), System.ComponentModel.ListSortDirection.Ascending);
                    e.Args.Query.OrderBy.Clear();
                    e.Args.Query.OrderBy.Add(orderBy);
                }
            }
        }

        private void App_StartupCompleted(object sender, EventArgs e)
        {
            AsnIqcEventListener.Instance.Start();
            RemoteAsnEventListener.Instance.Start();
            SilkScrapToCostCenterAsnEventListener.Instance.Start();
            SaleOutToOtherInEventListener.Instance.Start();
            AppRuntime.Service.Resolve<ICollectedListener>().Start();
        }

    }
}
