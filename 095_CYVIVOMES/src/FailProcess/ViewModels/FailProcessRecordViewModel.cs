using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Query;
using CYVIVO.ManagedProperty;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Domain.Services;
using CYVIVO.Domain.EventBus.Events;
using CYVIVO.Tech.BillTypes;
using CYVIVO.Tech.Documents;
using CYVIVO.Tech.Numbering;
using CYVIVO.Items;
using CYVIVO.Core;
using CYVIVO.Defects;
using CYVIVO.Core.Users;
using CYVIVO.Warehouses;
using CYVIVO.Warehouses.Services;
using CYVIVO.DataAuth;
using CYVIVO.MES.Products;
using System.Reflection;
using CYVIVO.Core.ViewModels;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Domain.Commands;
using CYVIVO.Domain.Commands.Validators;
using CYVIVO.MES.WIP;

namespace CYVIVO.MES.FailProcess.ViewModels
{
    /// <summary>
    /// Record lookup used for failed processes, shown by its production batch; it holds only the
    /// batch, unlike the audit model, which also carries item and quantity.
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("ProductBatch")]
    public class FailProcessRecordViewModel : ViewModel
    {
        /// <summary>
        /// Parameterless constructor kept so the entity framework and serialization can create
        /// instances.
        /// </summary>
        public FailProcessRecordViewModel() { }

        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<FailProcessRecordViewModel>.Register(e => e.ProductBatch);
        public string ProductBatch
        {
            get { return this.GetProperty(ProductBatchProperty); }
            set { this.SetProperty(ProductBatchProperty, value); }
        }
    }
}
