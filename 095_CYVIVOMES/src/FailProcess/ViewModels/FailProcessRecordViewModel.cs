/*
 * Defines a serializable root view model that carries only a production batch string, kept as a
 * registered managed property and used as the display member.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Domain.Query;
using CYVIVO.ManagedProperty;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.Items;
using CYVIVO.Core;
using CYVIVO.Warehouses;
using CYVIVO.DataAuth;
using System.Reflection;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES.WIP;

namespace CYVIVO.MES.FailProcess.ViewModels
{
    [Serializable]
    [RootEntity]
    [DisplayMember("ProductBatch")]
    public class FailProcessRecordViewModel : ViewModel
    {
        public FailProcessRecordViewModel() { }

        [Label("生产批次")]
        public static readonly Property<string> ProductBatchProperty = P<FailProcessRecordViewModel>.Register(e => e.ProductBatch);
        public string ProductBatch
        {
            // The value lives in the managed property store under ProductBatchProperty rather than
            // in a backing field.
            get { return this.GetProperty(ProductBatchProperty); }
            set { this.SetProperty(ProductBatchProperty, value); }
        }
    }
}
